// Stand-in for the game's server (outside code): keeps the alliances, their members, join requests and projects.
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace GameServerStandIn
{
    /// <summary>
    /// The alliances of every account, kept in memory, and the answers to the alliance requests.
    /// The roles' rules are the game config's: a member may kick, or move to another role, only
    /// members whose role is among its role's changeRoles, and give only those roles, within the
    /// seats the alliance has; approving a request needs approveJoiner. An open alliance approves
    /// a request at once and the player joins by claiming the membership; one by request waits
    /// for a member who may approve, whose approval makes the player a member; a closed one
    /// declines. A player whose membership
    /// another member changed (approved, declined, kicked, given a role) hears of it at the next
    /// sync, as a missed notification. A change to the alliance's flag or settings reaches the
    /// other members live, with the answer to their next request.
    /// </summary>
    public class AllianceService
    {
        class Member
        {
            public string Clide;
            public string Name;
            public string Role;
        }

        class Donation
        {
            public string Clide;
            public int Donated;
            public long Last;
            public long Cooldown;
        }

        class Alliance
        {
            public AllianceTO Info;
            public readonly List<Member> Members = new List<Member>();
            public readonly Dictionary<string, List<Donation>> Projects = new Dictionary<string, List<Donation>>();
        }

        readonly object state = new object();
        readonly Dictionary<string, Alliance> alliances = new Dictionary<string, Alliance>();
        readonly Dictionary<string, AllianceMembershipRequestTO> requests = new Dictionary<string, AllianceMembershipRequestTO>();
        readonly Dictionary<string, List<NotificationTO>> missed = new Dictionary<string, List<NotificationTO>>();
        readonly Dictionary<string, List<NotificationTO>> live = new Dictionary<string, List<NotificationTO>>();
        readonly Dictionary<string, string> requesterNames = new Dictionary<string, string>();
        int nextAllianceId;
        int nextNotificationId;
        int nextRewardId;

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        static string NameOf(ServerAccount account)
        {
            var profile = account.Player == null ? null : account.Player.profile;
            return profile == null || string.IsNullOrEmpty(profile.name) ? account.Clide : profile.name;
        }

        Alliance AllianceOf(string clide)
        {
            return alliances.Values.FirstOrDefault(a => a.Members.Any(m => m.Clide == clide));
        }

        static Member MemberOf(Alliance alliance, string clide)
        {
            return alliance == null ? null : alliance.Members.FirstOrDefault(m => m.Clide == clide);
        }

        static AllianceRole Role(string id)
        {
            return Config.Shared.GetAllianceRoleConfigById(id);
        }

        static bool MayChange(Member actor, string role)
        {
            AllianceRole actorRole = actor == null ? null : Role(actor.Role);
            return actorRole != null && actorRole.changeRoles_id.Contains(role);
        }

        /// <summary>
        /// Perks of the alliance's completed project levels.
        /// </summary>
        List<PerkTemplate> Perks(Alliance alliance)
        {
            var perks = new List<PerkTemplate>();
            foreach (AllianceProjectTemplate project in Config.Shared.allianceProjects)
            {
                if (project != null && Completed(alliance, project))
                {
                    perks.AddRange(project.perks);
                }
            }
            return perks;
        }

        static bool Completed(Alliance alliance, AllianceProjectTemplate project)
        {
            List<Donation> donations;
            int required = project.resourceRequired == null ? 0 : project.resourceRequired.amount;
            return alliance.Projects.TryGetValue(project.id, out donations) && donations.Sum(d => d.Donated) >= required;
        }

        uint Seats(Alliance alliance, AllianceRole role)
        {
            float extra = Perks(alliance).OfType<ValueModifierPerk>().Where(p => role.perkModifierType != PerkModifierType.Unassigned && p.perkType == role.perkModifierType).Sum(p => p.value);
            return role.maxLimit + (uint)Math.Max(0, (int)Math.Round(extra));
        }

        AllianceTO ToTO(Alliance alliance)
        {
            AllianceTO to = (AllianceTO)alliance.Info.DeepCopy();
            to.membersCount = alliance.Members.Count;
            to.perkIds = Perks(alliance).Select(p => p.id).ToArray();
            return to;
        }

        /// <summary>
        /// The account's alliance, role and request, as its sync carries them, and the membership
        /// changes it missed, which are then delivered.
        /// </summary>
        public void FillSync(ServerAccount account, RespSync sync)
        {
            lock (state)
            {
                PlayerTO player = sync.player;
                FillAlliance(account.Clide, player);
                AllianceMembershipRequestTO request;
                player.membershipRequest = requests.TryGetValue(account.Clide, out request) ? request : null;
                List<NotificationTO> notifications;
                if (missed.TryGetValue(account.Clide, out notifications))
                {
                    sync.missedNotifications = sync.missedNotifications.Concat(notifications).ToArray();
                    missed.Remove(account.Clide);
                }
            }
        }

        /// <summary>
        /// Tells the player of a change to the membership, made by another member.
        /// </summary>
        void Notify(AllianceMembershipRequestTO membership)
        {
            List<NotificationTO> notifications;
            if (!missed.TryGetValue(membership.clide, out notifications))
            {
                missed[membership.clide] = notifications = new List<NotificationTO>();
            }
            notifications.Add(new NotificationTO
            {
                id = "alliance-" + (++nextNotificationId), type = NotificationTO.NotificationType.AllianceMembership,
                timestamp = Now(), allianceMembership = (AllianceMembershipRequestTO)membership.DeepCopy(),
            });
        }

        static AllianceMembershipRequestTO Change(Alliance alliance, Member target, Member actor, string previousRole)
        {
            return new AllianceMembershipRequestTO
            {
                clide = target.Clide, allianceId = alliance.Info.id, allianceName = alliance.Info.name, role = target.Role,
                previousRole = previousRole, alliancePlayerName = actor.Name, alliancePlayerRole = actor.Role, timestamp = Now(),
            };
        }

        public bool Handle(ServerAccount account, ReqRepType type, WolfServiceReq req, WolfServiceResp resp)
        {
            lock (state)
            {
                switch (type)
                {
                    case ReqRepType.CreateAlliance: resp.createAlliance = Create(account, req.createAlliance); return true;
                    case ReqRepType.RequestMembership: resp.requestMembership = RequestMembership(account, req.requestMembership); return true;
                    case ReqRepType.ApproveMembership: Approve(account, req.approveMembership); return true;
                    case ReqRepType.CancelMembership: requests.Remove(account.Clide); return true;
                    case ReqRepType.ClaimMembership: resp.claimMembership = Claim(account, req.claimMembership); return true;
                    case ReqRepType.LeaveAlliance: Leave(account.Clide); return true;
                    case ReqRepType.KickMember: Kick(account, req.kickMember, resp); return true;
                    case ReqRepType.ChangeRole: resp.changeRole = ChangeRole(account, req.changeRole); return true;
                    case ReqRepType.Abdicate: resp.abdicate = Abdicate(account, req.abdicate); return true;
                    case ReqRepType.FindAlliance: resp.findAlliance = Find(req.findAlliance); return true;
                    case ReqRepType.GetAllianceRecommendations: resp.getAllianceRecommendations = Recommend(account); return true;
                    case ReqRepType.GetAllianceMembers: resp.getAllianceMembers = Members(account, req.getAllianceMembers); return true;
                    case ReqRepType.GetAllianceProjects: resp.getAllianceProjects = Projects(req.getAllianceProjects); return true;
                    case ReqRepType.ContributeToAllianceProject: Contribute(account, req.contributeToAllianceProject, resp); return true;
                    case ReqRepType.PayToSkipAllianceProjectCooldown: SkipCooldown(account, req.payToSkipAllianceProjectCooldown); return true;
                    case ReqRepType.SetAllianceFlag: Settings(account, resp, a => a.Info.flag = req.setAllianceFlag.flag, r => r.canChangeFlag); return true;
                    case ReqRepType.UpdateAllianceSettings:
                        Settings(account, resp, a =>
                        {
                            a.Info.type = req.updateAllianceSettings.type;
                            a.Info.motto = req.updateAllianceSettings.motto;
                            a.Info.motd = req.updateAllianceSettings.motd;
                            a.Info.motdDate = req.updateAllianceSettings.motdDate;
                        }, r => r.canChangeSettings);
                        return true;
                    case ReqRepType.Leaderboard when IsAllianceBoard(req.leaderboard.type): resp.leaderboard = Leaderboard(req.leaderboard); return true;
                }
                return false;
            }
        }

        RespCreateAlliance Create(ServerAccount account, ReqCreateAlliance req)
        {
            Leave(account.Clide);
            requests.Remove(account.Clide);
            string id = "alliance-" + (++nextAllianceId);
            var alliance = new Alliance
            {
                Info = new AllianceTO
                {
                    id = id, nameId = id, name = req.name, level = 1,
                    faction = account.Player == null ? string.Empty : account.Player.profile.faction,
                },
            };
            alliance.Members.Add(new Member { Clide = account.Clide, Name = NameOf(account), Role = Config.Shared.globals.allianceCreatorRole_id });
            alliances[id] = alliance;
            return new RespCreateAlliance { allianceId = id, alliance = ToTO(alliance) };
        }

        RespRequestMembership RequestMembership(ServerAccount account, ReqRequestMembership req)
        {
            Alliance alliance;
            var request = new AllianceMembershipRequestTO
            {
                clide = account.Clide, allianceId = req.allianceId, timestamp = Now(),
                status = AllianceMembershipRequestTO.AllianceMembershipStatus.Declined,
            };
            if (alliances.TryGetValue(req.allianceId, out alliance))
            {
                request.allianceName = alliance.Info.name;
                string faction = account.Player == null ? string.Empty : account.Player.profile.faction;
                bool full = alliance.Members.Count >= Seats(alliance, Role(Config.Shared.globals.allianceDefaultRole_id));
                bool sameFaction = string.IsNullOrEmpty(alliance.Info.faction) || alliance.Info.faction == faction;
                if (!full && sameFaction && alliance.Info.type != AllianceTO.AllianceType.Closed)
                {
                    request.status = alliance.Info.type == AllianceTO.AllianceType.Open
                        ? AllianceMembershipRequestTO.AllianceMembershipStatus.Approved
                        : AllianceMembershipRequestTO.AllianceMembershipStatus.Requested;
                }
            }
            requests[account.Clide] = request;
            requesterNames[account.Clide] = NameOf(account);
            return new RespRequestMembership { membershipRequest = request };
        }

        void Approve(ServerAccount account, ReqApproveMembership req)
        {
            Alliance alliance = AllianceOf(account.Clide);
            Member actor = MemberOf(alliance, account.Clide);
            AllianceRole actorRole = actor == null ? null : Role(actor.Role);
            AllianceMembershipRequestTO request;
            if (actorRole == null || !actorRole.approveJoiner || !requests.TryGetValue(req.clide, out request)
                || request.allianceId != alliance.Info.id || request.status != AllianceMembershipRequestTO.AllianceMembershipStatus.Requested)
            {
                return;
            }
            request.status = req.approved ? AllianceMembershipRequestTO.AllianceMembershipStatus.Approved : AllianceMembershipRequestTO.AllianceMembershipStatus.Declined;
            if (req.approved)
            {
                Leave(req.clide);
                string name;
                alliance.Members.Add(new Member { Clide = req.clide, Name = requesterNames.TryGetValue(req.clide, out name) ? name : req.clide, Role = Config.Shared.globals.allianceDefaultRole_id });
                request.role = Config.Shared.globals.allianceDefaultRole_id;
            }
            request.alliancePlayerName = actor.Name;
            request.alliancePlayerRole = actor.Role;
            request.comment = req.comment ?? string.Empty;
            request.timestamp = Now();
            Notify(request);
        }

        /// <summary>
        /// The alliance of an approved request; a player it already counts as a member gets it too.
        /// </summary>
        RespClaimMembership Claim(ServerAccount account, ReqClaimMembership req)
        {
            AllianceMembershipRequestTO request;
            Alliance alliance;
            Alliance current = AllianceOf(account.Clide);
            if (current != null && current.Info.id == req.allianceId)
            {
                return new RespClaimMembership { alliance = ToTO(current), contests = account.Contests.ToArray() };
            }
            if (!requests.TryGetValue(account.Clide, out request) || request.allianceId != req.allianceId
                || request.status != AllianceMembershipRequestTO.AllianceMembershipStatus.Approved || !alliances.TryGetValue(req.allianceId, out alliance))
            {
                return new RespClaimMembership();
            }
            Leave(account.Clide);
            requests.Remove(account.Clide);
            alliance.Members.Add(new Member { Clide = account.Clide, Name = NameOf(account), Role = Config.Shared.globals.allianceDefaultRole_id });
            return new RespClaimMembership { alliance = ToTO(alliance), contests = account.Contests.ToArray() };
        }

        /// <summary>
        /// The member leaves; an alliance left without members ends, and one whose creator left
        /// passes the creator's role to the member who joined first.
        /// </summary>
        void Leave(string clide)
        {
            Alliance alliance = AllianceOf(clide);
            Member member = MemberOf(alliance, clide);
            if (member == null)
            {
                return;
            }
            alliance.Members.Remove(member);
            if (alliance.Members.Count == 0)
            {
                alliances.Remove(alliance.Info.id);
            }
            else if (member.Role == Config.Shared.globals.allianceCreatorRole_id)
            {
                alliance.Members[0].Role = member.Role;
            }
        }

        void Kick(ServerAccount account, ReqKickMember req, WolfServiceResp resp)
        {
            Alliance alliance = AllianceOf(account.Clide);
            Member actor = MemberOf(alliance, account.Clide);
            Member target = MemberOf(alliance, req.clide);
            if (target == null || target == actor || !MayChange(actor, target.Role))
            {
                resp.status = RespStatus.ERROR;
                resp.errorMessage = "Not allowed to kick " + req.clide;
                return;
            }
            alliance.Members.Remove(target);
            AllianceMembershipRequestTO kicked = Change(alliance, target, actor, target.Role);
            kicked.status = AllianceMembershipRequestTO.AllianceMembershipStatus.Kicked;
            kicked.comment = req.comment ?? string.Empty;
            requests[target.Clide] = kicked;
            Notify(kicked);
        }

        RespChangeRole ChangeRole(ServerAccount account, ReqChangeRole req)
        {
            Alliance alliance = AllianceOf(account.Clide);
            Member actor = MemberOf(alliance, account.Clide);
            Member target = MemberOf(alliance, req.clide);
            AllianceRole newRole = Role(req.newRole);
            bool allowed = target != null && target != actor && newRole != null && MayChange(actor, target.Role) && MayChange(actor, newRole.id);
            if (allowed && newRole.id != target.Role && newRole.id != Config.Shared.globals.allianceDefaultRole_id)
            {
                allowed = alliance.Members.Count(m => m.Role == newRole.id) < Seats(alliance, newRole);
            }
            if (!allowed)
            {
                return new RespChangeRole { status = RespChangeRole.ChangeRoleStatus.NotAllowed };
            }
            string previous = target.Role;
            target.Role = newRole.id;
            if (previous != target.Role)
            {
                Notify(Change(alliance, target, actor, previous));
            }
            return new RespChangeRole { status = RespChangeRole.ChangeRoleStatus.Ok };
        }

        RespAbdicate Abdicate(ServerAccount account, ReqAbdicate req)
        {
            Alliance alliance = AllianceOf(account.Clide);
            Member actor = MemberOf(alliance, account.Clide);
            Member heir = MemberOf(alliance, req.newKingClide);
            string creator = Config.Shared.globals.allianceCreatorRole_id;
            if (actor == null || heir == null || heir == actor || actor.Role != creator)
            {
                return new RespAbdicate { status = AbdicateStatus.NotAllowedAbdicateStatus };
            }
            string previous = heir.Role;
            heir.Role = creator;
            actor.Role = Config.Shared.globals.allianceDefaultRole_id;
            Notify(Change(alliance, heir, actor, previous));
            return new RespAbdicate { status = AbdicateStatus.OkAbdicateStatus };
        }

        RespFindAlliance Find(ReqFindAlliance req)
        {
            string text = (req.name ?? string.Empty).ToLowerInvariant();
            return new RespFindAlliance
            {
                allianceSearch = alliances.Values
                    .Where(a => a.Info.name.ToLowerInvariant().Contains(text) && (string.IsNullOrEmpty(req.faction) || a.Info.faction == req.faction))
                    .Select(a => new AllianceSearchTO { alliance = ToTO(a) }).ToArray(),
            };
        }

        /// <summary>
        /// Alliances of the account's faction that would take it: not closed and not full.
        /// </summary>
        RespGetAllianceRecommendations Recommend(ServerAccount account)
        {
            string faction = account.Player == null ? string.Empty : account.Player.profile.faction;
            AllianceRole member = Role(Config.Shared.globals.allianceDefaultRole_id);
            return new RespGetAllianceRecommendations
            {
                alliances = alliances.Values
                    .Where(a => a.Info.type != AllianceTO.AllianceType.Closed && a.Info.faction == faction && MemberOf(a, account.Clide) == null && a.Members.Count < Seats(a, member))
                    .Select(ToTO).ToArray(),
            };
        }

        /// <summary>
        /// The alliance's members, and to a member whose role may approve them the requests that
        /// wait for an answer.
        /// </summary>
        RespGetAllianceMembers Members(ServerAccount account, ReqGetAllianceMembers req)
        {
            Alliance alliance;
            if (!alliances.TryGetValue(req.allianceId, out alliance))
            {
                return new RespGetAllianceMembers();
            }
            Member asker = MemberOf(alliance, account.Clide);
            bool approver = asker != null && Role(asker.Role).approveJoiner;
            IEnumerable<Member> members = alliance.Members;
            if (req.count > 0)
            {
                members = members.Take(req.count);
            }
            return new RespGetAllianceMembers
            {
                members = members.Select(m => new AllianceMemberTO { clide = m.Clide, name = m.Name, role = m.Role, lastActivity = Now() }).ToArray(),
                requests = requests.Values.Where(r => approver && r.allianceId == alliance.Info.id && r.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Requested)
                    .Select(r => new AllianceMemberTO { clide = r.clide, name = requesterNames[r.clide] }).ToArray(),
            };
        }

        RespGetAllianceProjects Projects(ReqGetAllianceProjects req)
        {
            Alliance alliance;
            if (!alliances.TryGetValue(req.allianceId, out alliance))
            {
                return new RespGetAllianceProjects();
            }
            var projects = new List<AllianceProjectStatusTO>();
            foreach (AllianceProjectTemplate project in Config.Shared.allianceProjects)
            {
                List<Donation> donations;
                alliance.Projects.TryGetValue(project.id, out donations);
                var to = new AllianceProjectStatusTO
                {
                    projectTemplateId = project.id, totalDonated = donations == null ? 0 : donations.Sum(d => d.Donated),
                    completed = Completed(alliance, project),
                };
                if (donations != null && (string.IsNullOrEmpty(req.projectTemplateId) || req.projectTemplateId == project.id))
                {
                    to.donations = donations.Select(d => new AllianceProjectDonationTO { clide = d.Clide, donated = d.Donated, lastDonationTimestamp = d.Last, cooldownTimestamp = d.Cooldown }).ToArray();
                }
                projects.Add(to);
            }
            return new RespGetAllianceProjects { projects = projects.ToArray() };
        }

        /// <summary>
        /// Records the donation against the project level, within what it still requires, and gives
        /// the donor the level's donation rewards.
        /// </summary>
        void Contribute(ServerAccount account, ReqContributeToAllianceProject req, WolfServiceResp resp)
        {
            Alliance alliance = AllianceOf(account.Clide);
            AllianceProjectTemplate project = Config.Shared.GetAllianceProjectById(req.projectTemplateId);
            if (alliance == null || project == null || req.amount < 0)
            {
                resp.status = RespStatus.ERROR;
                resp.errorMessage = "No project " + req.projectTemplateId + " to donate to";
                return;
            }
            List<Donation> donations;
            if (!alliance.Projects.TryGetValue(project.id, out donations))
            {
                alliance.Projects[project.id] = donations = new List<Donation>();
            }
            Donation donation = donations.FirstOrDefault(d => d.Clide == account.Clide);
            if (donation == null)
            {
                donations.Add(donation = new Donation { Clide = account.Clide });
            }
            long now = req.contributionTime != 0 ? req.contributionTime : Now();
            donation.Donated += req.amount;
            donation.Last = now;
            donation.Cooldown = now;
            GrantDonationRewards(account, project, req.amount, resp);
        }

        /// <summary>
        /// The project level's donation rewards: each reward of a RewardsPerResource, once for every
        /// whole donationFraction of the project's resource in the amount donated (a currency's
        /// amount multiplied, anything else given that many times). Each goes to the donor with
        /// this answer, as a reward from the donation, to be claimed.
        /// </summary>
        void GrantDonationRewards(ServerAccount account, AllianceProjectTemplate project, int amount, WolfServiceResp resp)
        {
            var given = new List<NotificationTO>();
            foreach (RewardsPerResource perResource in project.donationRewards)
            {
                Resource fraction = perResource.donationFraction;
                if (fraction == null || fraction.amount <= 0 || project.resourceRequired == null || fraction.type != project.resourceRequired.type)
                {
                    continue;
                }
                int times = amount / fraction.amount;
                foreach (BaseReward template in perResource.rewardsPerFraction)
                {
                    var currency = template as CurrencyReward;
                    for (int i = 0; i < (currency != null && times > 0 ? 1 : times); i++)
                    {
                        var reward = (BaseReward)template.DeepCopy();
                        if (currency != null)
                        {
                            ((CurrencyReward)reward).resource = new Resource { type = currency.resource.type, amount = currency.resource.amount * times };
                        }
                        reward.sourceType = RewardSourceType.AllianceProjectDonation;
                        reward.sourceId = project.id;
                        var to = new RewardTO { id = "donation-reward-" + (++nextRewardId), rewardTemplate = reward };
                        account.PendingRewards[to.id] = to;
                        given.Add(new NotificationTO { id = to.id, type = NotificationTO.NotificationType.Reward, timestamp = Now(), reward = to });
                    }
                }
            }
            if (given.Count > 0)
            {
                resp.notifications = (resp.notifications ?? new NotificationTO[0]).Concat(given).ToArray();
            }
        }

        void SkipCooldown(ServerAccount account, ReqPayToSkipAllianceProjectCooldown req)
        {
            Alliance alliance = AllianceOf(account.Clide);
            List<Donation> donations;
            if (alliance != null && alliance.Projects.TryGetValue(req.projectTemplateId, out donations))
            {
                Donation donation = donations.FirstOrDefault(d => d.Clide == account.Clide);
                if (donation != null)
                {
                    donation.Cooldown -= req.cooldownSeconds * 1000L;
                }
            }
        }

        void Settings(ServerAccount account, WolfServiceResp resp, Action<Alliance> change, Func<AllianceRole, bool> allowed)
        {
            Alliance alliance = AllianceOf(account.Clide);
            Member actor = MemberOf(alliance, account.Clide);
            AllianceRole role = actor == null ? null : Role(actor.Role);
            if (role == null || !allowed(role))
            {
                resp.status = RespStatus.ERROR;
                resp.errorMessage = "Not allowed to change the alliance";
                return;
            }
            change(alliance);
            foreach (Member member in alliance.Members.Where(m => m.Clide != account.Clide))
            {
                SendLive(member.Clide, new NotificationTO { type = NotificationTO.NotificationType.AllianceInfoUpdated, allianceInfoUpdated = ToTO(alliance) });
            }
        }

        /// <summary>
        /// Queues a live notification for the player, delivered with the answer to its next request.
        /// </summary>
        public void SendLive(string clide, NotificationTO notification)
        {
            lock (state)
            {
                List<NotificationTO> notifications;
                if (!live.TryGetValue(clide, out notifications))
                {
                    live[clide] = notifications = new List<NotificationTO>();
                }
                notification.id = "alliance-" + (++nextNotificationId);
                notification.timestamp = Now();
                notifications.Add(notification);
            }
        }

        /// <summary>
        /// The live notifications for the player since its last request, which are then delivered.
        /// </summary>
        public NotificationTO[] TakeLive(string clide)
        {
            lock (state)
            {
                List<NotificationTO> notifications;
                if (!live.TryGetValue(clide, out notifications))
                {
                    return new NotificationTO[0];
                }
                live.Remove(clide);
                return notifications.ToArray();
            }
        }

        /// <summary>The boards that rank alliances; the others rank players (WolfService answers them).</summary>
        static bool IsAllianceBoard(LeaderboardType type)
        {
            return type == LeaderboardType.AllianceRank || type == LeaderboardType.AllianceWarsWon;
        }

        RespLeaderboard Leaderboard(ReqLeaderboard req)
        {
            var board = new LeaderboardTO { type = req.type, offset = req.offset };
            if (IsAllianceBoard(req.type))
            {
                board.allianceItems = alliances.Values
                    .OrderByDescending(a => req.type == LeaderboardType.AllianceWarsWon ? a.Info.warsWon : a.Info.honor).ThenBy(a => a.Info.id)
                    .Skip(Math.Max(0, req.offset)).Take(Math.Max(0, req.count))
                    .Select(a => new AllianceSearchTO { alliance = ToTO(a) }).ToArray();
            }
            return new RespLeaderboard { leaderboard = board };
        }

        /// <summary>
        /// The player's alliance and its members (clide, name, role), for a war; null when the
        /// player is in none.
        /// </summary>
        /// <summary>The player's alliance and role, as a sync or a base to attack carries them.</summary>
        public void FillAlliance(string clide, PlayerTO player)
        {
            lock (state)
            {
                Alliance alliance = AllianceOf(clide);
                player.alliance = alliance == null ? null : ToTO(alliance);
                player.allianceRole = alliance == null ? string.Empty : MemberOf(alliance, clide).Role;
            }
        }

        public AllianceTO WarSide(string clide, List<string[]> members)
        {
            lock (state)
            {
                Alliance alliance = AllianceOf(clide);
                if (alliance == null)
                {
                    return null;
                }
                members.AddRange(alliance.Members.Select(m => new[] { m.Clide, m.Name, m.Role }));
                return ToTO(alliance);
            }
        }
    }
}
