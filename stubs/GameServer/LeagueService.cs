// Stand-in for the game's server (outside code): the kingdom leagues, their fixtures and their standings.
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace GameServerStandIn
{
    /// <summary>
    /// The alliances that enter a kingdom league while it waits play in it together: one league is
    /// one contest state, shared by every member of its alliances (a player with no alliance plays
    /// a league of no one). When the league starts its fixtures are drawn: every alliance meets
    /// every other once, one day of pairings after another (a round robin; with an odd number one
    /// alliance rests each day). The war that two alliances paired on the league's current day
    /// fight settles their fixture when its fighting ends: each side's war points are its score, a
    /// win earns the league points of a win and a draw those of a draw, and the standings are
    /// ordered by league points, then by raid points. Once each fixture of the day is settled and
    /// its war's cooldown (post stage) is over, the league moves on to the next day, and past the
    /// last it is over, whatever time its stage had left.
    /// </summary>
    public class LeagueService
    {
        private const int WinPoints = 3;
        private const int DrawPoints = 1;

        private readonly AllianceService alliances;
        private readonly Func<string, ServerAccount> accountOf;
        private readonly List<ContestTO> waiting = new List<ContestTO>();
        private readonly List<ContestTO> running = new List<ContestTO>();
        private readonly HashSet<FixtureTO> settled = new HashSet<FixtureTO>();
        private readonly Dictionary<ContestTO, ContestTO> cooling = new Dictionary<ContestTO, ContestTO>();

        public LeagueService(AllianceService alliances, Func<string, ServerAccount> accountOf)
        {
            this.alliances = alliances;
            this.accountOf = accountOf;
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// The league the account's alliance enters: the one of the contest that waits for
        /// alliances, or the new contest, which then waits for others. The alliance's other
        /// members are in it too.
        /// </summary>
        public ContestTO Enrol(ServerAccount account, ContestTO contest)
        {
            var members = new List<string[]>();
            AllianceTO alliance = alliances.WarSide(account.Clide, members);
            if (alliance == null)
            {
                return contest;
            }
            ContestTO league = contest.stage != ContestStageType.ContestStageWaiting ? contest
                : waiting.Find(l => l.contestId == contest.contestId && l.stage == ContestStageType.ContestStageWaiting);
            if (league == null)
            {
                league = contest;
                waiting.Add(league);
            }
            if (!league.klProgress.Any(p => p.alliance.id == alliance.id))
            {
                league.klProgress = league.klProgress.Concat(new[] { new KLProgressItemTO { alliance = alliance } }).ToArray();
            }
            foreach (string[] member in members)
            {
                ServerAccount mate = accountOf(member[0]);
                if (mate != null && mate != account)
                {
                    mate.Contests.RemoveAll(c => c.type == ContestType.KingdomLeague);
                    mate.Contests.Add(league);
                }
            }
            Start(league);
            return league;
        }

        /// <summary>
        /// Moves the contest on with moveOn, and follows what the move means to the leagues: a
        /// league that starts has its fixtures drawn, a war whose fighting ends settles its fixture,
        /// and a war that is over may end its league's day.
        /// </summary>
        public void MoveOn(ContestTO contest, Action<ContestTO> moveOn)
        {
            ContestStageType before = contest.stage;
            moveOn(contest);
            if (contest.stage == before)
            {
                return;
            }
            if (contest.type == ContestType.KingdomLeague)
            {
                waiting.Remove(contest);
                running.Remove(contest);
                Start(contest);
            }
            else if (contest.type == ContestType.War)
            {
                if (before == ContestStageType.ContestStageInProgress)
                {
                    Settle(contest);
                }
                ContestTO league;
                if (contest.stage != ContestStageType.ContestStagePost && cooling.TryGetValue(contest, out league))
                {
                    cooling.Remove(contest);
                    EndDay(league, moveOn);
                }
            }
        }

        /// <summary>
        /// Draws the fixtures of a league in progress that has none, by the circle method: the
        /// first alliance stays put and the others turn one place a day.
        /// </summary>
        private void Start(ContestTO league)
        {
            if (league.stage != ContestStageType.ContestStageInProgress || league.fixtures.Length > 0)
            {
                return;
            }
            var ids = league.klProgress.Select(p => p.alliance.id).ToList();
            if (ids.Count % 2 == 1)
            {
                ids.Add(null); // the alliance paired with no one rests
            }
            var days = new List<FixtureListTO>();
            for (int day = 0; day < ids.Count - 1; day++)
            {
                var pairs = new List<FixtureTO>();
                for (int i = 0; i < ids.Count / 2; i++)
                {
                    if (ids[i] != null && ids[ids.Count - 1 - i] != null)
                    {
                        pairs.Add(new FixtureTO { participantId1 = ids[i], participantId2 = ids[ids.Count - 1 - i] });
                    }
                }
                days.Add(new FixtureListTO { fixtures = pairs.ToArray() });
                ids.Insert(1, ids[ids.Count - 1]);
                ids.RemoveAt(ids.Count - 1);
            }
            league.fixtures = days.Where(d => d.fixtures.Length > 0).ToArray();
            league.round = 0;
            running.Add(league);
        }

        /// <summary>
        /// A war's fighting has ended: the unsettled fixture of its two alliances on a league's
        /// current day takes its points as the score, and the standings follow.
        /// </summary>
        private void Settle(ContestTO war)
        {
            if (war.warProgress.Length != 2)
            {
                return;
            }
            foreach (ContestTO league in running)
            {
                if (league.round >= league.fixtures.Length)
                {
                    continue;
                }
                FixtureTO[] today = league.fixtures[league.round].fixtures;
                FixtureTO fixture = today.FirstOrDefault(f => !settled.Contains(f)
                    && war.warProgress.All(s => s.alliance.id == f.participantId1 || s.alliance.id == f.participantId2));
                if (fixture == null)
                {
                    continue;
                }
                fixture.score1 = war.warProgress.First(s => s.alliance.id == fixture.participantId1).points;
                fixture.score2 = war.warProgress.First(s => s.alliance.id == fixture.participantId2).points;
                settled.Add(fixture);
                Score(league, fixture.participantId1, fixture.score1, fixture.score2);
                Score(league, fixture.participantId2, fixture.score2, fixture.score1);
                league.klProgress = league.klProgress.OrderByDescending(p => p.points).ThenByDescending(p => p.totalRaidPoints).ToArray();
                cooling[war] = league;
            }
        }

        /// <summary>
        /// A war of the league's day is over: once every fixture of the day is settled and no war of
        /// it cools down, the next day begins, or after the last the league is over.
        /// </summary>
        private void EndDay(ContestTO league, Action<ContestTO> moveOn)
        {
            if (!running.Contains(league) || !league.fixtures[league.round].fixtures.All(settled.Contains) || cooling.ContainsValue(league))
            {
                return;
            }
            if (++league.round == league.fixtures.Length)
            {
                league.stageEndTime = Now();
                MoveOn(league, moveOn);
            }
        }

        private static void Score(ContestTO league, string allianceId, int score, int rivalScore)
        {
            KLProgressItemTO progress = league.klProgress.First(p => p.alliance.id == allianceId);
            progress.totalRaidPoints += score;
            if (score > rivalScore)
            {
                progress.wins++;
                progress.points += WinPoints;
            }
            else if (score == rivalScore)
            {
                progress.points += DrawPoints;
            }
        }
    }
}
