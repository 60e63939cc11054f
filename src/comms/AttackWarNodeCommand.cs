/*
 * Attacks a war contest node through the shared player-attack flow, with no battle-stone cost and
 * no recommended power. StartCoroutine stores the node and runs the flow. Execute reports the
 * attack to a war in progress and requests the node. The player in the response becomes the
 * opponent, and the setup is marked as a war battle with node points as the reward for winning.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
    class AttackWarNodeCommand : AttackPlayerCommand
    {
        private WarNodeTO node;
        /// <summary>
        /// Set only when the server answers with a non-OK status. OnFailed builds its text keys
        /// from it, so other failures use the enum's default value.
        /// </summary>
        private RespAttackContestNode.AttackContestNodeStatus respStatus;

        public static Coroutine StartCoroutine(WarNodeTO node)
        {
            var command = new AttackWarNodeCommand();
            command.node = node;
            return Session.Instance.StartCoroutine(command.GetAndFightCoroutine());
        }

        protected override void Execute(WolfServiceReq req)
        {
            if (Session.Instance.Contests.War is WarStageInProgress)
            {
                Session.Instance.Contests.War.OnPlayerStartAttackNode(Session.Instance.Profile, node.nodeId);
            }

            req.attackContestNode = new ReqAttackContestNode
            {
                contestNodeId = node.nodeId
            };
        }

        protected override void PrepareWorldSetup(PVPWorldSetup setup)
        {
            setup.IsWar = true;
            setup.ContestNodeId = node.nodeId;
            var rewards = new BattleSetupRewards();
            setup.Rewards = rewards;
            setup.CanHaveUpgradingState = false;
            // Points are granted only while a war is in progress, unless the feature flag forces
            // them. The reward uses the contest's currency and the node's rewardPoints.
            if (Session.Instance.Contests.War is WarStageInProgress
                || ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.AlwaysRewardNodePoints))
            {
                var resourceType = Session.Instance.Contests.War.ContestTemplate.currency;

                rewards.WinningResources.Add(ConfigUtils.CreateResource(resourceType, node.rewardPoints));
            }
        }

        protected override PlayerToAttackTO GetPlayerToAttack(WolfServiceResult result)
        {
            var resp = result.Response;
            if (resp != null && resp.attackContestNode != null &&
               resp.attackContestNode.status != RespAttackContestNode.AttackContestNodeStatus.OkAttackContestNodeStatus)
            {
                respStatus = resp.attackContestNode.status;
                return null;
            }

            // A missing response or a missing attack part gives null, which sends the flow to
            // OnFailed.
            return resp == null || resp.attackContestNode == null ? null : resp.attackContestNode.playerToAttack;
        }

        protected override void OnFailed(WolfServiceResult result)
        {
            var data = new BasicDialog.DialogData("title-headline-2");
            // The status is added to the end of each translation key, so each status can have its
            // own title, headline and body.
            data.Title = Lang.Tran("attackcontestnode-fail-title-" + respStatus, "Could not attack player");
            data.Headline = Lang.Tran("attackcontestnode-fail-headline-" + respStatus, "Sorry!");
            data.Body = Lang.Tran("attackcontestnode-fail-" + respStatus, "A problem has occurred.");
            BasicDialog.Show(data);
        }

        protected override Resource BattleStoneCost()
        {
            return null;
        }

        protected override int RecommendedPower()
        {
            return 0;
        }

        protected override string GetBattleZoneId()
        {
            return "NA";
        }
    }
}
