// Stand-in for the game's server (outside code): finds bases to raid, keeps the battles fought and their replays.
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace GameServerStandIn
{
    /// <summary>
    /// Raids between the accounts it knows. A search finds the base of another account that has a
    /// player (the one raided least lately), as it is at that moment. A finished raid goes into
    /// the battle log of both sides, attacker and defender, newest last, with the base and the
    /// attacker's troop levels kept for its replay. A war battle is kept so too, and its end then
    /// goes on to the war. The next sync hands each player its log.
    /// </summary>
    public class BattleService
    {
        class Battle
        {
            public string Attacker;
            public string Defender;
            public VillageLayout Layout;
            public TroopLevelsTO Troops;
            public BattleResultTO Result;
        }

        readonly Dictionary<string, Battle> battles = new Dictionary<string, Battle>();
        readonly Dictionary<string, long> lastRaided = new Dictionary<string, long>();
        int nextBattleId;

        /// <summary>
        /// Answers the battle requests; false for any other.
        /// </summary>
        public bool Handle(ServerAccount account, ReqRepType type, WolfServiceReq req, WolfServiceResp resp, IEnumerable<ServerAccount> accounts)
        {
            switch (type)
            {
                case ReqRepType.FindPlayerToAttack:
                    FindPlayerToAttack(account, accounts, resp.findPlayerToAttack);
                    return true;
                case ReqRepType.FinishBattle:
                    // A battle it does not keep is not its to finish.
                    Battle battle;
                    if (req.finishBattle == null || req.finishBattle.result == null || !battles.TryGetValue(req.finishBattle.battleId, out battle))
                    {
                        return false;
                    }
                    if (battle.Attacker != account.Clide || battle.Result != null)
                    {
                        resp.status = RespStatus.ERROR;
                        resp.errorMessage = "No raid to finish";
                        return true;
                    }
                    battle.Result = req.finishBattle.result;
                    battle.Result.battleId = req.finishBattle.battleId;
                    battle.Result.raided = Raided(battle.Result.raidable);
                    // A war battle's end goes on to its war.
                    return string.IsNullOrEmpty(battle.Result.contestNodeId);
                case ReqRepType.ReplayAttack:
                    Battle replayed;
                    if (req.replayAttack != null && battles.TryGetValue(req.replayAttack.replayId, out replayed) && replayed.Result != null
                        && replayed.Attacker == req.replayAttack.attackerClide)
                    {
                        resp.replayAttack.status = RespReplayAttack.ReplayAttackStatus.OkReplayAttackStatus;
                        resp.replayAttack.battleResult = replayed.Result;
                        resp.replayAttack.villageLayout = replayed.Layout;
                        resp.replayAttack.troops = replayed.Troops;
                    }
                    else
                    {
                        resp.replayAttack.status = RespReplayAttack.ReplayAttackStatus.NotFoundReplayAttackStatus;
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The battles the account fought, as defender and as attacker, for its sync.
        /// </summary>
        public void FillSync(ServerAccount account, RespSync sync)
        {
            var finished = battles.Values.Where(b => b.Result != null).ToList();
            sync.recentDefences = finished.Where(b => b.Defender == account.Clide).Select(b => b.Result).ToArray();
            sync.recentAttacks = finished.Where(b => b.Attacker == account.Clide).Select(b => b.Result).ToArray();
        }

        /// <summary>
        /// Keeps a war battle begun on a base, as a raid is kept: the base as it is now and the
        /// attacker's troop levels, for its replay.
        /// </summary>
        public void KeepWarBattle(ServerAccount attacker, PlayerToAttackTO toAttack)
        {
            if (toAttack == null || toAttack.player == null || attacker.Player == null)
            {
                return;
            }
            battles[toAttack.battleId] = new Battle
            {
                Attacker = attacker.Clide,
                Defender = toAttack.player.profile.clide,
                Layout = toAttack.player.villageLayout,
                Troops = attacker.Player.troopLevels
            };
        }

        /// <summary>
        /// What a raid may take of the base: the defender's stock of each raidable resource,
        /// spread over the layout's storages (or mines, or the castle).
        /// </summary>
        static RaidableTO Raidable(PlayerTO defender)
        {
            var raidable = new RaidableTO();
            foreach (ResourceTemplate resource in Config.Shared.resourceTemplates.Where(r => r.raidable))
            {
                Resource stock = defender.profile.resources.FirstOrDefault(r => r != null && r.type == resource.type);
                if (stock != null)
                {
                    raidable.buildings = raidable.buildings.Concat(ResourceDistributionUtils.CreateDistributedRaidable(defender.villageLayout, resource.type, stock.amount).buildings).ToArray();
                }
            }
            return raidable;
        }

        /// <summary>
        /// What a finished battle took, by resource, from the buildings the result says it raided:
        /// the mines' share and the storages'.
        /// </summary>
        static RaidedTO Raided(RaidableTO taken)
        {
            var raided = new RaidedTO();
            if (taken == null)
            {
                return raided;
            }
            foreach (RaidableBuildingTO building in taken.buildings)
            {
                foreach (Resource resource in building.resource)
                {
                    RaidedResourceTO sum = raided.resources.FirstOrDefault(r => r.type == resource.type);
                    if (sum == null)
                    {
                        sum = new RaidedResourceTO { type = resource.type };
                        raided.resources = raided.resources.Concat(new[] { sum }).ToArray();
                    }
                    if (building.type == RaidableBuildingTO.RaidableBuildingType.Mine)
                    {
                        sum.mineAmount += resource.amount;
                    }
                    else
                    {
                        sum.storageAmount += resource.amount;
                    }
                }
            }
            return raided;
        }

        void FindPlayerToAttack(ServerAccount account, IEnumerable<ServerAccount> accounts, RespFindPlayerToAttack resp)
        {
            ServerAccount defender = accounts
                .Where(a => a != account && a.Player != null && a.Player.villageLayout != null)
                .OrderBy(a => lastRaided.TryGetValue(a.Clide, out long raided) ? raided : 0)
                .FirstOrDefault();
            if (defender == null || account.Player == null)
            {
                resp.status = RespFindPlayerToAttack.FindPlayerToAttackStatus.NoPlayerFoundFindPlayerToAttackStatus;
                return;
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            lastRaided[defender.Clide] = now;
            string battleId = "raid-" + (++nextBattleId);
            battles[battleId] = new Battle
            {
                Attacker = account.Clide,
                Defender = defender.Clide,
                Layout = defender.Player.villageLayout,
                Troops = account.Player.troopLevels
            };
            resp.status = RespFindPlayerToAttack.FindPlayerToAttackStatus.OkFindPlayerToAttackStatus;
            resp.playerToAttack = new PlayerToAttackTO
            {
                battleId = battleId,
                player = defender.Player,
                villageSnapshotTimestamp = now,
                battleType = BattleType.BTPvP,
                raidable = Raidable(defender.Player)
            };
            GameServer.Log(account.Clide + " raids " + defender.Clide + " in " + battleId);
        }
    }
}
