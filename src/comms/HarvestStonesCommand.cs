using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    /// <summary>
    /// Battle stones (the resource a battle costs) come back one per recharge period
    /// (Globals.stoneRechargeTimeSeconds) after the last harvest, up to their cap. The session
    /// checks on every fixed step; once a period has passed the command adds the stones that came
    /// back, moves the harvest time on by the periods used, and tells the server.
    /// </summary>
    public class HarvestStonesCommand : WolfServiceCommand
    {
        /// <summary>
        /// The command enqueued last; no other is made until the queue has built its request (so
        /// the stones it harvests are counted once).
        /// </summary>
        private static HarvestStonesCommand waiting;

        public static void TryCreateAndEnqueue()
        {
            if (waiting != null && waiting.Request == null)
            {
                return;
            }
            if (!Session.HasProfile || Harvest(Session.Instance.Profile, false) == null)
            {
                return;
            }
            waiting = new HarvestStonesCommand();
            Session.Instance.Network.Enqueue(waiting);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.harvestStones = Harvest(Session.Instance.Profile, true) ?? new ReqHarvestStones();
            req.type = ReqRepType.HarvestStones;
        }

        /// <summary>
        /// The stones due now, as a request, or null when none is due. Apply adds them to the
        /// profile and moves the harvest time on. While the stones are at their cap none recharge,
        /// so the harvest time follows the clock and the next stone comes a full period after one
        /// is spent.
        /// </summary>
        private static ReqHarvestStones Harvest(UserProfile profile, bool apply)
        {
            Resource stone = Config.Shared.battleConfig.battleCost;
            uint rechargeSeconds = Config.Globals.stoneRechargeTimeSeconds;
            if (stone == null || stone.amount <= 0 || rechargeSeconds == 0)
            {
                return null;
            }

            DateTime now = ServerTime.Instance.GetCurrentTime();
            int current = profile.Resources.Get(stone.type);
            int cap = profile.Resources.GetCap(stone.type, true);
            if (current >= cap || profile.Records.stonesHarvestTime.Ticks == 0 || profile.Records.stonesHarvestTime > now)
            {
                profile.Records.stonesHarvestTime = now;
                return null;
            }

            TimeSpan recharge = TimeSpan.FromSeconds(rechargeSeconds);
            int periods = (int)Math.Min(int.MaxValue, (now - profile.Records.stonesHarvestTime).Ticks / recharge.Ticks);
            if (periods < 1)
            {
                return null;
            }

            int amount = Math.Min(periods, cap - current);
            DateTime harvestTime = amount < periods ? now : profile.Records.stonesHarvestTime.AddTicks(recharge.Ticks * periods);
            if (apply)
            {
                profile.Resources.Add(stone.type, amount);
                profile.Records.stonesHarvestTime = harvestTime;
            }
            return new ReqHarvestStones
            {
                amount = amount,
                harvestTime = DateUtils.DateTimeToUnixMSTimestamp(harvestTime)
            };
        }
    }
}
