/*
 * Fills one conflict entry with a profile's data fetched from the server. Setup sends a player
 * request for the conflict's id and shows a loading indicator. The response callback fills in the
 * name, castle level and portrait, the resource amounts and the icon for the conflict's login
 * method, or else a failure text, and then hides the indicator.
 */
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using UnityEngine;
using System;

public class ProfileConflictProfile : MonoBehaviour
{
    [SerializeField]
    UILabel Name;
    [SerializeField]
    UILabel CastleLevel;
    [SerializeField]
    PortraitPanelSymbol castlePortrait;
    [SerializeField]
    ResourceAmountSymbol[] Resources;
    [SerializeField]
    ConflictTypeIcon[] Icons;
    [SerializeField]
    GameObject loading;

    /// <summary>
    /// Public so the conflict dialogs can attach their click handlers to each entry.
    /// </summary>
    public ButtonSymbol Button;

    /// <summary>
    /// Pairs a login method with the icon shown when the conflict uses that method.
    /// </summary>
    [System.Serializable]
    internal class ConflictTypeIcon
    {
        [SerializeField]
        internal LoginBy Type;
        [SerializeField]
        internal GameObject Icon;
    }

    public void Setup(LoginConflict conflict)
    {
        var pl = new comms.GetPlayerCommand() { clide = conflict.clide };

        if (loading) loading.SetActive(true);
        Logger.WarnCh("comms", "Loading conflicted player " + pl.clide);

        pl.Execute(resp =>
        {
            // Every link down to the profile must be present; if any is missing, the response is
            // handled like an error.
            if (resp.status == RespStatus.OK && resp.visitPlayer != null && resp.visitPlayer.player != null && resp.visitPlayer.player.profile != null)
            {
                var player = resp.visitPlayer.player;
                var profile = player.profile;
                Logger.WarnCh("comms", "Got conflicted player " + pl.clide + ": " + profile.name);
                PopulateUtil.Populate(Name, profile.name);

                // Stays 0 when the layout is absent or holds no castle.
                int castleLevel = 0;

                if (player.villageLayout != null)
                {
                    foreach (var en in player.villageLayout.entities)
                    {
                        var e = Config.Shared.GetBuildingById(en.entityId);
                        // The first castle building in the layout supplies both the level and the
                        // portrait, and the search then stops.
                        if (e != null && e.type == BuildingType.Castle)
                        {
                            castleLevel = e.level;
                            if (castlePortrait)
                            {
                                castlePortrait.SetTemplate(e, 1, false, false);
                            }
                            break;
                        }
                    }
                }

                PopulateUtil.Populate(CastleLevel, Lang.Tran("castle-level-n", "CastleLevel", castleLevel.ToString(), "Castle Level: [CastleLevel]"));

                if (Resources != null)
                {
                    foreach (ResourceAmountSymbol resUI in Resources)
                    {
                        if (resUI != null && player.profile.resources != null)
                        {
                            var res = ArrayUtils.Find(player.profile.resources, r => r.type == resUI.Type);
                            // A resource type absent from the fetched profile shows 0, and amounts
                            // are set without animation.
                            resUI.SetAmount(res == null ? 0 : res.amount, animated: false);
                        }
                    }
                }

                if (Icons != null)
                {
                    foreach (var icon in Icons)
                    {
                        if (icon != null && icon.Icon != null)
                        {
                            // Only the icon whose type matches the conflict's login method is
                            // shown; all the others are turned off.
                            icon.Icon.SetActive(icon.Type == conflict.type);
                        }
                    }
                }
            }
            else
            {
                Logger.WarnCh("comms", "Failed to get player " + pl.clide + ": " + resp.status + " " + resp.errorMessage);
                PopulateUtil.Populate(Name, Lang.Tran("failed-to-load-player", "Failed to load player"));
            }

            if (loading) loading.SetActive(false);
        }, () =>
        {
            // The offline callback only logs an error; it does not touch the loading indicator or
            // the name.
            Logger.ErrorCh("comms", -1, "Failed to get player " + pl.clide + ": OFFLINE");
        });
    }
}
