using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The members of one alliance and the seats its roles have. The list is loaded from the server
/// when a screen needs it (Load); until then it holds only the members the client has met, such as
/// the player. Listeners hear of every change through Changed.
/// </summary>
public class AllianceMembers
{
	/// <summary>
	/// How long the members' last activity counts as recent, before LoadOnlineStatus asks again.
	/// </summary>
	public static readonly TimeSpan OnlineStatusLifetime = TimeSpan.FromMinutes(1);

	public readonly List<AllianceMember> Members = new List<AllianceMember>();

	/// <summary>
	/// The players who asked to join and wait for an answer, as the last load brought them (only
	/// to a member whose role may approve them).
	/// </summary>
	public AllianceMemberTO[] Requests = new AllianceMemberTO[0];

	DateTime onlineStatusTime = DateTime.MinValue;
	bool loadingOnlineStatus;

	public event Action Changed;

	public AllianceMembers(Alliance alliance)
	{
		Alliance = alliance;
	}

	public Alliance Alliance { get; private set; }

	/// <summary>
	/// True once the whole list has come from the server.
	/// </summary>
	public bool Loaded { get; private set; }

	public List<AllianceMember> AllMembers
	{
		get { return Members; }
	}

	public int Count
	{
		get { return Members.Count; }
	}

	public void OnChanged()
	{
		if (Changed != null) {
			Changed();
		}
	}

	/// <summary>
	/// Asks the server for the members, at most count of them (-1 for all); onLoaded is called once
	/// they are in, onOffline if the server could not be reached. With mocked comms there is no
	/// server: the members known are all there are.
	/// </summary>
	public void Load(Action onLoaded = null, Action onOffline = null, int count = -1)
	{
		if (DeviceSettings.MockedComms) {
			Loaded = true;
			onlineStatusTime = ServerTime.Instance.GetCurrentTime();
			OnChanged();
			if (onLoaded != null) {
				onLoaded();
			}
			return;
		}
		comms.GetAllianceMembersCommand.Request(Alliance, resp => {
			if (onLoaded != null) {
				onLoaded();
			}
		}, onOffline, count);
	}

	/// <summary>
	/// Whether the members' last activity was fetched lately enough to show who is online.
	/// </summary>
	public bool HasRecentOnlineStatus()
	{
		return loadingOnlineStatus || ServerTime.Instance.GetCurrentTime() - onlineStatusTime < OnlineStatusLifetime;
	}

	/// <summary>
	/// Fetches the members again for their last activity; calls made while a fetch is on its way
	/// wait for that one.
	/// </summary>
	public void LoadOnlineStatus(Action onLoaded = null, Action onOffline = null)
	{
		loadingOnlineStatus = true;
		Load(() => {
			loadingOnlineStatus = false;
			if (onLoaded != null) {
				onLoaded();
			}
		}, () => {
			loadingOnlineStatus = false;
			if (onOffline != null) {
				onOffline();
			}
		});
	}

	/// <summary>
	/// Replaces the list with the server's. Members already known keep their objects (the player's
	/// own membership among them), so whoever holds one sees the update.
	/// </summary>
	public void PopulateFromTOs(AllianceMemberTO[] tos, bool complete)
	{
		var members = new List<AllianceMember>();
		if (tos != null) {
			foreach (AllianceMemberTO to in tos) {
				if (to == null || string.IsNullOrEmpty(to.clide)) {
					continue;
				}
				AllianceMember member = Find(to.clide) ?? new AllianceMember(this, to.clide);
				member.PopulateFromTO(to);
				members.Add(member);
			}
		}
		if (!complete) {
			// A partial list (the top members of another alliance) keeps the members it left out.
			foreach (AllianceMember member in Members) {
				if (!members.Contains(member)) {
					members.Add(member);
				}
			}
		}
		Members.Clear();
		Members.AddRange(members);
		Loaded = Loaded || complete;
		onlineStatusTime = ServerTime.Instance.GetCurrentTime();
		if (Alliance != null) {
			Alliance.Info.MemberCount = Math.Max(Alliance.Info.MemberCount, Members.Count);
		}
		OnChanged();
	}

	public AllianceMember Find(string clide)
	{
		return clide == null ? null : Members.Find(m => m.Clide == clide);
	}

	/// <summary>
	/// The members holding the role, in list order.
	/// </summary>
	public List<AllianceMember> FindByRole(AllianceRole role)
	{
		return Members.FindAll(m => m.Role != null && role != null && m.Role.id == role.id);
	}

	public int GetRoleCount(AllianceRole role)
	{
		return FindByRole(role).Count;
	}

	/// <summary>
	/// Seats of the role in this alliance; 0 while no project has unlocked it.
	/// </summary>
	public uint GetMaxRoleCount(AllianceRole role)
	{
		return Alliance.Perks.GetMaxRoleCount(role);
	}

	public uint GetMaxMemberCount()
	{
		return Alliance.Perks.GetMaxMembers();
	}

	/// <summary>
	/// Whether moving the member to the role would take a seat it does not have: every seat of the
	/// role is held by others. The default role has a seat for every member.
	/// </summary>
	public bool IsRoleFullForMember(AllianceMember member, AllianceRole role)
	{
		if (role == null || role == AllianceUtils.GetDefaultRole()) {
			return false;
		}
		int others = Members.FindAll(m => m != member && m.Role != null && m.Role.id == role.id).Count;
		return others >= GetMaxRoleCount(role);
	}

	/// <summary>
	/// Puts the player in this alliance with the role: the player's membership joins the list and
	/// the profile points at the alliance.
	/// </summary>
	public AllianceMember Add(PlayerProfile profile, AllianceRole role)
	{
		AllianceMember member = Find(profile.Clide);
		if (member == null) {
			member = new AllianceMember(this, profile.Clide);
			Members.Add(member);
			// The server's count already holds the player; the list may hold only the player yet.
			Alliance.Info.MemberCount = Math.Max(Alliance.Info.MemberCount, Members.Count);
		}
		member.Name = profile.Name;
		member.Role = role;
		member.Flag = profile.Info.Flag;
		member.LastActivity = ServerTime.Instance.GetCurrentTime();
		UserProfile user = profile as UserProfile;
		if (user != null) {
			member.IsFemale = user.IsFemale;
		}
		profile.SetAllianceMembership(Alliance, member);
		member.OnChanged();
		return member;
	}

	/// <summary>
	/// Takes the member out of the list; a player who leaves or is kicked.
	/// </summary>
	public void Remove(AllianceMember member)
	{
		if (member != null && Members.Remove(member)) {
			Alliance.Info.MemberCount = Math.Max(0, Alliance.Info.MemberCount - 1);
			OnChanged();
		}
	}
}
