using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// A player as the game works with one: the player's own profile (see UserProfile) or another
/// player's, met in battle or on a visit. It is filled from the player's transfer object; each part
/// (troops, and the user's inventory, campaign ...) fills itself, and every part is told when all
/// have been filled.
/// </summary>
public class PlayerProfile
{
	public string Clide;
	public string Name;

	public readonly PlayerInfo Info = new PlayerInfo();
	public readonly PlayerFaction Faction = new PlayerFaction();
	public readonly StoredResources Resources = new StoredResources();
	public readonly PlayerTroops Troops = new PlayerTroops();

	public Alliance Alliance;

	/// <summary>
	/// The perks the player holds, as the server last named them.
	/// </summary>
	public PerksCollection Perks = new PerksCollection(null);

	/// <summary>
	/// The player as a member of the alliance, with the role held; null outside an alliance.
	/// </summary>
	public AllianceMember AllianceMembership;

	/// <summary>
	/// Raised when the player joins or leaves an alliance.
	/// </summary>
	public event Action AllianceMembershipChanged;

	/// <summary>
	/// The player's home base as it was loaded; once made, the running World holds it as it is now.
	/// </summary>
	public VillageLayout Layout;

	/// <summary>
	/// The running world of the player's home base, when one has been made.
	/// </summary>
	public TileWorld World;

	public ProfileExtraTO profileExtraTo = new ProfileExtraTO();

	protected readonly List<PlayerComponent> components = new List<PlayerComponent>();

	public PlayerProfile()
	{
		AddComponent(Troops);
	}

	protected void AddComponent(PlayerComponent component)
	{
		component.Attach(this);
		components.Add(component);
	}

	/// <summary>
	/// Fills the profile from the player's transfer object. With createWorld, the home base is made
	/// into a running world. A readOnly profile is someone else's: it is taken as it comes, while
	/// the player's own gets its default troops and loses troops of the rival faction.
	/// </summary>
	public virtual void PopulateFromTO(PlayerTO to, bool createWorld = true, bool readOnly = false)
	{
		if (to == null) {
			return;
		}
		var profile = to.profile ?? new ProfileTO();
		Clide = profile.clide;
		Name = string.IsNullOrEmpty(profile.name) && !string.IsNullOrEmpty(profile.nameId) ? Lang.Tran(profile.nameId) : profile.name;
		Info.PopulateFromTO(profile);
		Faction.SetFaction(string.IsNullOrEmpty(profile.faction) ? null : Config.Shared.GetFactionConfigById(profile.faction));
		Resources.SetFrom(profile.resources);
		profileExtraTo = to.profileExtra ?? new ProfileExtraTO();
		Layout = to.villageLayout ?? new VillageLayout(Config.Root);
		Perks = new PerksCollection(to.perkIds);
		PopulateAllianceFromTO(to);

		foreach (var component in components) {
			component.PopulateFromTO(to);
		}

		if (!readOnly) {
			Troops.PruneInvalidTroops();
			Troops.EnsureDefaultTroops();
		}

		if (createWorld) {
			CreateWorld();
		}

		foreach (var component in components) {
			component.FinishedPopulatingFromTo();
		}
	}

	/// <summary>
	/// Makes the running world of the home base; the player owns it as its defender.
	/// </summary>
	public virtual void CreateWorld()
	{
		var players = new List<WorldPlayerInfo> {
			new WorldPlayerInfo(WorldSetup.DEFENDER_IDX, this),
			new WorldPlayerInfo(WorldSetup.ATTACKER_IDX, null),
		};
		World = new TileWorld(new CanvasWorldSetup(Layout, players));
	}

	public virtual PlayerTO PopulateToTO()
	{
		var to = new PlayerTO();
		to.profile = new ProfileTO {
			clide = Clide,
			name = Name,
			faction = Faction.Faction != null ? Faction.Faction.id : string.Empty,
			resources = Resources.CreateTos(),
		};
		Info.PopulateToTO(to.profile);
		to.villageLayout = World != null ? World.Factory.PopulateLayoutTO() : Layout;
		to.profileExtra = profileExtraTo;
		to.perkIds = new List<PerkTemplate>(Perks.Perks).ConvertAll(perk => perk.id).ToArray();
		if (Alliance != null) {
			to.alliance = Alliance.PopulateToTO();
			to.allianceRole = AllianceUtils.GetRoleId(AllianceMembership == null ? null : AllianceMembership.Role);
		}
		foreach (var component in components) {
			component.PopulateToTO(to);
		}
		return to;
	}

	/// <summary>
	/// Keeps the squad last taken into battle (profileExtraTo.previousBattleSetup) with the profile.
	/// </summary>
	public virtual void SendPreviousBattleSetup()
	{
		Logger.InfoCh("troops", "Previous battle setup of ", Clide, " kept");
	}

	/// <summary>
	/// The level of the player's castle: the castle of the running home base, or else the highest
	/// castle building in the home base's layout.
	/// </summary>
	public int CastleLevel
	{
		get {
			if (World != null) {
				return World.DefensiveOwner.CastleLevel;
			}
			int level = 0;
			if (Layout != null && Layout.entities != null) {
				foreach (var entity in Layout.entities) {
					if (entity == null || entity.type != LayoutEntityType.Building) continue;
					var building = Config.Shared.GetBuildingById(entity.entityId);
					if (building != null && building.type == BuildingType.Castle && building.level > level) {
						level = building.level;
					}
				}
			}
			return level;
		}
	}

	public FactionConfig GetFactionConfig()
	{
		return Faction.Faction;
	}

	public FactionConfig GetOppositeFactionConfig()
	{
		return Faction.Faction != null ? Faction.Faction.rivalFaction : null;
	}

	public bool InAlliance
	{
		get { return Alliance != null; }
	}

	/// <summary>
	/// The alliance the transfer object names, shared through Session.Alliances, with the player
	/// in it in the role named; or no alliance.
	/// </summary>
	void PopulateAllianceFromTO(PlayerTO to)
	{
		if (to.alliance == null || string.IsNullOrEmpty(to.alliance.id)) {
			SetAllianceMembership(null, null);
			return;
		}
		Alliance alliance = Session.Instance.Alliances.PopulateFromTO(to.alliance, true);
		AllianceRole role = string.IsNullOrEmpty(to.allianceRole) ? null : Config.Shared.GetAllianceRoleConfigById(to.allianceRole);
		alliance.Members.Add(this, role ?? AllianceUtils.GetDefaultRole());
	}

	/// <summary>
	/// Puts the player in the alliance as the member given, or out of any (nulls). A membership of
	/// another alliance ends: the player leaves that alliance's member list.
	/// </summary>
	public void SetAllianceMembership(Alliance alliance, AllianceMember membership)
	{
		AllianceMember previous = AllianceMembership;
		if (previous != null && previous != membership && previous.Members != null) {
			previous.Members.Remove(previous);
		}
		bool changed = Alliance != alliance || previous != membership;
		Alliance = alliance;
		AllianceMembership = membership;
		if (changed && AllianceMembershipChanged != null) {
			AllianceMembershipChanged();
		}
	}
}
