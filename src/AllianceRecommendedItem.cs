/*
 * Fills one row in a list of recommended alliances from an AllianceTO: name, verified icon,
 * background in the flag colour, honour, member count against the perk-based maximum, and emblem.
 * Every widget is optional and is skipped when it is not assigned. Set keeps the TO so that a
 * click on the row's child button can build an Alliance model from it and open its info dialog.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections.Generic;
using UnityEngine;

public sealed class AllianceRecommendedItem : MonoBehaviour
{
    [SerializeField]
    private UILabel allianceNameLabel;

    [SerializeField]
    private UISprite verifiedIcon;

    [SerializeField]
    private UILabel membersCountLabel;

    [SerializeField]
    private UIWidget background;

    [SerializeField]
    private EmblemSymbol emblem;

    [SerializeField]
    private ResourceAmountSymbol honour;

    /// <summary>
    /// The TO from the last Set call, read when the row is clicked.
    /// </summary>
    private AllianceTO trackedAlliance;

    /// <summary>
    /// Perks built from the same TO supply the maximum member count shown as the total.
    /// </summary>
    private AlliancePerks trackedPerks;

    private void Start()
    {
        // Only the first ButtonSymbol among the children is wired up; with none, clicking the row
        // does nothing.
        ButtonSymbol componentInChildren = base.GetComponentInChildren<ButtonSymbol>();
        if (componentInChildren != null)
        {
            componentInChildren.OnClick += delegate (ButtonSymbol b)
            {
                this.AllianceClicked();
            };
        }
    }

    public void Set(AllianceTO alliance)
    {
        this.trackedAlliance = alliance;
        this.trackedPerks = new AlliancePerks();
        this.trackedPerks.PopulateFromTO(alliance);
        if (this.allianceNameLabel != null)
        {
            this.allianceNameLabel.text = alliance.name;
        }
        if (this.verifiedIcon)
        {
            // The icon shows only when verification is nonzero and the config provides an icon.
            // Otherwise it is disabled, so a reused row does not keep the icon from an earlier
            // alliance.
            if (alliance.verification != 0 && Config.UIConfig.verifiedAllianceIcon != null)
            {
                ResourceLoader.Instance.LoadInto(this.verifiedIcon, Config.UIConfig.verifiedAllianceIcon, true);
                this.verifiedIcon.enabled = true;
            }
            else
            {
                this.verifiedIcon.enabled = false;
            }
        }
        if (this.background != null && alliance.flag != null)
        {
            // The colour is looked up by the flag's background_id; an unknown id leaves the
            // current background colour unchanged.
            com.torvinex.wolf.config.FlagColour flagColourById = Config.Shared.GetFlagColourById(alliance.flag.background_id);
            if (flagColourById != null)
            {
                this.background.color = StringUtils.GetColorFromHexString(flagColourById.colour);
            }
        }
        if (this.honour != null)
        {
            this.honour.Set(ResourceType.Honour, alliance.honor, false);
        }
        if (this.membersCountLabel != null)
        {
            // With 12 members and a perk maximum of 30, the fallback text reads "12/30 Members".
            PopulateUtil.Populate(this.membersCountLabel, Lang.Tran("alliance-members-count-total-short", new Dictionary<string, string>
            {
                {
                    "count",
                    alliance.membersCount.ToString()
                },
                {
                    "total",
                    this.trackedPerks.GetMaxMembers().ToString()
                }
            }, "[count]/[total] Members"));
        }
        if (this.emblem != null)
        {
            this.emblem.Setup(alliance);
        }
    }

    private void AllianceClicked()
    {
        // Builds a model Alliance from the tracked TO, using nameId as a string for its id,
        // because the info dialog takes a model rather than a TO.
        Alliance alliance = new Alliance(this.trackedAlliance.nameId.ToString(), this.trackedAlliance.name, true);
        alliance.PopulateFromTO(this.trackedAlliance);
        AllianceInfoDialog.Show(alliance, AllianceInfoDialog.AllianceInfoTab.Info);
    }
}
