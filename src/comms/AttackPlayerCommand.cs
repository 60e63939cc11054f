/*
 * Runs the shared client flow for starting a battle against another player; subclasses supply the
 * request, the cost, the reading of the response and the failure handling. GetAndFightCoroutine
 * shows a troop selector and throttles repeated searches. It then starts the request, charges any
 * battle-stone cost and shows a loading transition while it waits. Last, it builds a world setup
 * from the response and changes scene, or it reports failure. CreateDebugBattleSetup builds a
 * local battle, used here when comms are mocked and the result came back offline.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
    abstract class AttackPlayerCommand : WolfServiceCommand
    {
        /// <summary>
        /// Being static, it is shared by every subclass, so a search of one kind blocks a search of
        /// any other kind for two seconds.
        /// </summary>
        private static float lastSearchTime;

        protected abstract Resource BattleStoneCost();

        protected AttackPlayerCommand()
        {
        }

        protected IEnumerator GetAndFightCoroutine()
        {
            // Show may return null, and then the flow goes on without waiting for a confirmation.
            BattleSetupTroopSelector selector = BattleSetupTroopSelector.Show(null, null, BattleStoneCost(), RecommendedPower());
            if (selector != null)
            {
                while (selector != null && !selector.IsClosed)
                {
                    yield return null;
                }

                // A selector closed without confirmation ends the flow before any request is sent
                // or any cost is charged.
                if (!selector.Confirmed)
                {
                    yield break;
                }
            }

            // Example: a search at time 10.0 blocks others until 12.0, so a call at 11.5 logs a
            // warning and stops. While the value is still 0, nothing is blocked.
            if (lastSearchTime > 0 && Time.time - lastSearchTime < 2f)
            {
                Logger.WarnCh("UI", "Ignored FindPlayerToAttackPvPCommand.StartCoroutine because it was too soon.");
                yield break;
            }

            lastSearchTime = Time.time;

            var result = new WolfServiceResult();
            // The request runs in its own coroutine while the cost and dialogs are handled, and
            // result is polled further down.
            Session.Instance.StartCoroutine(Execute(result));

            BattleStoneUsedDialog stoneDialog = null;
            var battleStoneCost = BattleStoneCost();
            
            // A null or zero cost, as AttackWarNodeCommand returns, skips the charge and the stone
            // dialog.
            if (battleStoneCost != null && battleStoneCost.amount > 0)
            {
                // DontCare means the Requirements.Act callback has not answered yet, and the loop
                // below waits frame by frame until it has.
                BooleanOrDontCare resp = BooleanOrDontCare.DontCare;
                Requirements.Act(battleStoneCost, requirementResult =>
                {
                    if (requirementResult.Success)
                    {
                        Sound.PostEvent("button_battle");
                        resp = BooleanOrDontCare.True;
                    }
                    else
                    {
                        resp = BooleanOrDontCare.False;
                    }
                });

                while (resp == BooleanOrDontCare.DontCare)
                {
                    yield return null;
                }

                if (resp == BooleanOrDontCare.False)
                {
                    yield break;
                }

                stoneDialog = BattleStoneUsedDialog.Show();
                while (stoneDialog != null && !stoneDialog.HasFinished)
                {
                    yield return null;
                }
            }

            Transition.Lock transition = Transition.Show(TransitionType.Battle);
            PreBattleScreen.Show(null);

            // After three seconds of waiting, the transition shows a search message and a progress
            // bar that repeats every three seconds. For example, at 4.5 seconds the progress is
            // (1.5 % 3) / 3 = 0.5.
            float waitedSeconds = 0f;
            while (result.Finished == false && result.Offline == false)
            {
                waitedSeconds += Time.deltaTime;
                if (waitedSeconds > 3f)
                {
                    Transition.SetText(Lang.Tran("loading-findbattle", "Looking for players..."));
                    Transition.SetProgress((waitedSeconds - 3f) % 3f / 3f);
                }
                yield return null;
            }

            Transition.SetProgress(-1);
            Transition.SetText(string.Empty);

            BattleWorldSetup setup = null;

            // A null battle from GetPlayerToAttack leaves setup null, and that leads to OnFailed
            // below.
            if (result.Offline == false)
            {
                var battle = GetPlayerToAttack(result);
                if (battle != null)
                {
                    Logger.LogCh("comms", "AttackPlayerCommand - " + result.Response.status);

                    UserProfile myProfile = Session.Instance.Profile;

                    PVPWorldSetup pvpSetup = PVPWorldSetup.Create(battle);
                    setup = pvpSetup;
                    // The subclass marks the setup, for example with war flags and rewards, before
                    // the analytics event and the scene change.
                    PrepareWorldSetup(pvpSetup);

                    WorldPlayerInfo defender = pvpSetup.Defender;
                    Analytics.TrackEvent("pvp.start", new Dictionary<string, string>
                    {
                        {"transaction_id", battle.battleId},
                        {"pv_node", myProfile.Records.BattleStreak.ToString()},
                        {"pv_battlezone", GetBattleZoneId()},
                        {"pv_defender_id", defender.Clide},
                        {"defender_troops", Analytics.GetDefenderTroopsStringFromPlayerTO(battle.player)},
                        {
                            "pv_defender_alliance_id",
                            defender.Alliance == null ? null : defender.Alliance.Id
                        },
                        {"ig_currency_type_spend", ResourceType.Stones.ToString()},
                        {"ig_currency_quantity_spend", Config.Shared.battleConfig.battleCost.amount.ToString()},
                        {"ig_item_group", "battle"}
                    });
                }
            }
            else if (DeviceSettings.MockedComms)
            {
                // With mocked comms, an offline result still gives a local battle against the
                // player's own profile, so the flow can run without a server.
                setup = CreateDebugBattleSetup(Session.Instance.Profile, true);
                PrepareWorldSetup(setup as PVPWorldSetup);
            }

            // Waiting until the fade-in ends keeps the scene change or the failure handling from
            // starting in the middle of the transition.
            while (Transition.State == TranstionState.FadingIn)
            {
                yield return null;
            }

            if (setup != null)
            {
                yield return Session.Instance.Scenes.GoToWorldSetup(setup, null);
            }
            else
            {
                // On failure, the stone dialog, if one was shown, is closed before the offline or
                // failure handler runs.
                if (stoneDialog != null) stoneDialog.Close();
                if (result.Offline) OnFailedDueToOffline();
                else OnFailed(result);
            }

            transition.Release();
        }

        protected virtual void OnFailedDueToOffline()
        {
            OfflineUtils.ShowOfflineDialog();
        }

        protected abstract int RecommendedPower();

        protected abstract string GetBattleZoneId();

        protected abstract void PrepareWorldSetup(PVPWorldSetup setup);

        protected abstract PlayerToAttackTO GetPlayerToAttack(WolfServiceResult result);

        protected abstract void OnFailed(WolfServiceResult result);

        /// <summary>
        /// Builds a battle setup without a server. The level id comes from the argument or from the
        /// saved village name. When no campaign level matches, the layout comes from the player's
        /// own world factory. Player info index 0 is the defender and index 1 is the local player.
        /// </summary>
        public static BattleWorldSetup CreateDebugBattleSetup(PlayerProfile defenderProfile, bool pvp = false, string level = null)
        {
            var config = Config.Shared;
            string findVillageId = (level == null) ? DeviceSettings.SavedVillageName : level;
            CampaignLevel campaignLevel = config.GetCampaignLevelById(findVillageId);
            
            VillageLayout layoutTO = campaignLevel == null ? 
                Session.Instance.Profile.World.Factory.PopulateLayoutTO() : campaignLevel.layout;

            UserProfile player = Session.Instance.Profile;

            if (string.IsNullOrEmpty(defenderProfile.Name))
            {
                defenderProfile.Name = NameGen.MakeName(false);
            }
            var playerInfos = new List<WorldPlayerInfo>
            {
                new WorldPlayerInfo(0, defenderProfile, null),
                new WorldPlayerInfo(1, player, null)
            };

            if (string.IsNullOrEmpty(playerInfos[1].Name))
            {
                playerInfos[1].Name = Lang.Tran("myname-placeholder", "You");
            }

            BattleWorldSetup worldSetup;

            if (pvp)
            {
                worldSetup = new PVPWorldSetup(string.Empty, layoutTO, 0, playerInfos);
            }
            else
            {
                worldSetup = new BattleWorldSetup(layoutTO, playerInfos);
            }

            foreach (var shuttle in worldSetup.Shuttles)
            {
                shuttle.UpdateTroops(player);
            }

            worldSetup.CanUseDonatedTroops = true;
            player.Troops.PopulateToBattleSetup(worldSetup);
            // Loot for each resource type is either the campaign level's summed amounts of that
            // type or the defender's stock. For example, level loot entries of 100 and 50 gold
            // give a total of 150.
            foreach (ResourceTemplate resourceTemplate in config.resourceTemplates)
            {
                var resourceType = resourceTemplate.type;
                int totalShare = 0;
                if (campaignLevel != null)
                {
                    totalShare = campaignLevel.loot.Sum(r => r.type == resourceType ? r.amount : 0);
                    Logger.InfoCh("tileworld", "Loot (" + resourceType + ") in village: " + totalShare);
                }
                else
                {
                    totalShare = defenderProfile.Resources.Get(resourceType);
                }

                worldSetup.Raidable = ResourceDistributionUtils.CreateDistributedRaidable(
                    worldSetup.Layout, resourceType, totalShare);
            }

            if (campaignLevel != null)
            {
                // Campaign triggers are added to any triggers the setup already holds.
                ArrayUtils.AddToArray(ref worldSetup.Triggers, campaignLevel.triggers);
            }

            return worldSetup;
        }
    }
}
