// Stand-in for the game's server (outside code): the alliance wars, declared, matched and fought node by node.
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace GameServerStandIn
{
    /// <summary>
    /// An alliance that declares war waits for a rival; the next alliance to declare is matched
    /// with it and the war is on at once (the stand-in has no preparation time). Each side's track
    /// is the other alliance's members' bases, its king's last; each of its players starts with the
    /// config's morale and no wins. One war is one contest state, shared by every member of both
    /// alliances. An attack spends one morale and may only be made on the base the player has
    /// reached; a won battle on it moves the player on and gives the base's points to the player
    /// and the side, and the other players of both alliances hear of it live, with the answer to
    /// their next request. A battle fought on a base, won or lost, is listed on it for a replay.
    /// </summary>
    public class WarService
    {
        private readonly AllianceService alliances;
        private readonly Func<string, ServerAccount> accountOf;
        private readonly Func<long> stageEnd;
        private readonly List<ContestTO> waiting = new List<ContestTO>();
        private int nextWar;
        private int nextBattle;
        // The war battles begun: by battle id, the attacker and the base attacked.
        private readonly Dictionary<string, string[]> begun = new Dictionary<string, string[]>();

        public WarService(AllianceService alliances, Func<string, ServerAccount> accountOf, Func<long> stageEnd)
        {
            this.alliances = alliances;
            this.accountOf = accountOf;
            this.stageEnd = stageEnd;
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        private static ContestTO WarOf(ServerAccount account)
        {
            return account.Contests.Find(c => c.type == ContestType.War && c.stage != ContestStageType.ContestStageNone && !string.IsNullOrEmpty(c.contestId));
        }

        private static WarProgressItemTO SideOf(ContestTO war, string clide)
        {
            return war == null ? null : Array.Find(war.warProgress, s => s.playerProgress.Any(p => p.clide == clide));
        }

        public void Declare(ServerAccount account, ContestTemplate template, RespEnrollContest resp)
        {
            var members = new List<string[]>();
            AllianceTO mine = alliances.WarSide(account.Clide, members);
            if (mine == null)
            {
                resp.status = RespEnrollContest.EnrollContestStatus.NotAvailableEnrollContestStatus;
                return;
            }
            if (members.Any(m => accountOf(m[0]) != null && WarOf(accountOf(m[0])) != null))
            {
                resp.status = RespEnrollContest.EnrollContestStatus.AlreadyEnrolledEnrollContestStatus;
                return;
            }

            var initialMorale = template.contestConfig is AllianceWarConfig ? (int)((AllianceWarConfig)template.contestConfig).initialMorale : 0;
            var side = new WarProgressItemTO
            {
                alliance = mine,
                playerProgress = members.Select(m => new WarPlayerProgressTO { clide = m[0], name = m[1], role = m[2], morale = initialMorale }).ToArray(),
            };
            ContestTO war = waiting.Find(w => w.contestId == template.id);
            if (war == null)
            {
                war = new ContestTO { contestId = template.id, type = ContestType.War, stage = ContestStageType.ContestStageWaiting, stageStartTime = Now(), warProgress = new[] { side } };
                waiting.Add(war);
            }
            else
            {
                waiting.Remove(war);
                WarProgressItemTO rival = war.warProgress[0];
                string id = "war-" + (++nextWar);
                rival.nodes = Track(id, rival.alliance.id, side.playerProgress);
                side.nodes = Track(id, mine.id, rival.playerProgress);
                war.warProgress = new[] { rival, side };
                war.stage = ContestStageType.ContestStageInProgress;
                war.stageStartTime = Now();
                war.stageEndTime = stageEnd();
            }
            foreach (WarPlayerProgressTO player in war.warProgress.SelectMany(s => s.playerProgress))
            {
                ServerAccount member = accountOf(player.clide);
                if (member != null)
                {
                    member.Contests.RemoveAll(c => c.type == ContestType.War);
                    member.Contests.Add(war);
                }
            }
            resp.status = RespEnrollContest.EnrollContestStatus.OkEnrollContestStatus;
            resp.contest = war;
        }

        /// <summary>
        /// The bases a side attacks in turn: the rival's members by the war relevance of their
        /// roles, the king last; a later base is worth more points.
        /// </summary>
        private static WarNodeTO[] Track(string warId, string allianceId, WarPlayerProgressTO[] rivals)
        {
            var ordered = rivals.OrderBy(p =>
            {
                AllianceRole role = Config.Shared.GetAllianceRoleConfigById(p.role);
                return role == null ? 0 : role.warRelevance;
            }).ToArray();
            return ordered.Select((p, i) => new WarNodeTO
            {
                nodeId = warId + "-" + allianceId + "-" + (i + 1),
                clide = p.clide,
                playerName = p.name,
                role = p.role,
                castleLevel = 1,
                rewardPoints = 10 * (i + 1),
            }).ToArray();
        }

        public void Attack(ServerAccount account, ReqAttackContestNode req, RespAttackContestNode resp)
        {
            ContestTO war = WarOf(account);
            WarProgressItemTO side = SideOf(war, account.Clide);
            if (war == null || war.stage != ContestStageType.ContestStageInProgress || side == null)
            {
                resp.status = RespAttackContestNode.AttackContestNodeStatus.NoWarInProgressAttackContestNodeStatus;
                return;
            }
            WarPlayerProgressTO player = side.playerProgress.First(p => p.clide == account.Clide);
            int index = Array.FindIndex(side.nodes, n => n.nodeId == req.contestNodeId);
            ServerAccount defender = index < 0 ? null : accountOf(side.nodes[index].clide);
            if (index != player.wins || player.morale <= 0 || defender == null || defender.Player == null)
            {
                resp.status = RespAttackContestNode.AttackContestNodeStatus.UnknownAttackContestNodeStatus;
                return;
            }
            player.morale--;
            alliances.FillAlliance(defender.Clide, defender.Player);
            string battleId = "war-battle-" + (++nextBattle);
            begun[battleId] = new[] { account.Clide, req.contestNodeId };
            resp.status = RespAttackContestNode.AttackContestNodeStatus.OkAttackContestNodeStatus;
            resp.playerToAttack = new PlayerToAttackTO
            {
                battleId = battleId,
                player = defender.Player,
                battleType = BattleType.BTWar,
                villageSnapshotTimestamp = Now(),
            };
        }

        /// <summary>
        /// A battle won on the base the player has reached moves the player on, with its points; the
        /// other players of the war are told live of the player's progress and the side's points.
        /// </summary>
        public void Finished(ServerAccount account, BattleResultTO result)
        {
            ContestTO war = WarOf(account);
            WarProgressItemTO side = SideOf(war, account.Clide);
            if (result == null || string.IsNullOrEmpty(result.contestNodeId) || side == null || war.stage != ContestStageType.ContestStageInProgress)
            {
                return;
            }
            WarPlayerProgressTO player = side.playerProgress.First(p => p.clide == account.Clide);
            int index = Array.FindIndex(side.nodes, n => n.nodeId == result.contestNodeId);
            KeepReplay(account, result, index < 0 ? null : side.nodes[index]);
            if (result.attackerWon && index >= 0 && index == player.wins)
            {
                player.wins++;
                player.points += side.nodes[index].rewardPoints;
                side.points += side.nodes[index].rewardPoints;
                foreach (WarPlayerProgressTO other in war.warProgress.SelectMany(s => s.playerProgress).Where(p => p.clide != account.Clide))
                {
                    alliances.SendLive(other.clide, new NotificationTO
                    {
                        type = NotificationTO.NotificationType.WarProgressUpdate,
                        warProgressUpdate = new WarPlayerProgressUpdateTO { contestId = war.contestId, allianceId = side.alliance.id, playerProgress = (WarPlayerProgressTO)player.DeepCopy(), alliancePoints = side.points },
                    });
                }
            }
        }

        /// <summary>
        /// A battle the player was given on the base, won or lost, is the base's to replay, once.
        /// </summary>
        private void KeepReplay(ServerAccount account, BattleResultTO result, WarNodeTO node)
        {
            string[] battle;
            if (node == null || !begun.TryGetValue(result.battleId ?? string.Empty, out battle) || battle[0] != account.Clide || battle[1] != node.nodeId)
            {
                return;
            }
            begun.Remove(result.battleId);
            node.replays = node.replays.Concat(new[] { new WarReplayTO { attackerClide = account.Clide, battleId = result.battleId } }).ToArray();
        }
    }
}
