using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// An alliance as the client knows it: its id and name, what it says of itself (Info), its members
/// and its projects, kept up to date from the server's alliance transfer objects.
/// Session.Alliances holds one instance per alliance id.
/// </summary>
public class Alliance
{
	/// <summary>
	/// The join policies, as AllianceInfo.Type holds them.
	/// </summary>
	public static class EAllianceType
	{
		public const AllianceTO.AllianceType Open = AllianceTO.AllianceType.Open;
		public const AllianceTO.AllianceType ByRequest = AllianceTO.AllianceType.ByRequest;
		public const AllianceTO.AllianceType Closed = AllianceTO.AllianceType.Closed;
	}

	public string Id { get; private set; }
	public string Name { get; set; }

	public readonly AllianceInfo Info;
	public readonly AllianceMembers Members;
	public readonly AllianceProjects Projects;
	public readonly AlliancePerks Perks = new AlliancePerks();

	/// <summary>
	/// A temporary alliance is one a screen builds for itself (a recommended alliance shown before
	/// the player joins), not the one Session.Alliances shares.
	/// </summary>
	public bool IsTemporary { get; private set; }

	AllianceTO to;

	public Alliance(string id, string name = null, bool temporary = false)
	{
		Id = id;
		Name = name ?? string.Empty;
		IsTemporary = temporary;
		Info = new AllianceInfo(this);
		Members = new AllianceMembers(this);
		Projects = new AllianceProjects(this);
	}

	public int Level
	{
		get { return Info.Level; }
	}

	public FactionConfig GetFactionConfig()
	{
		return string.IsNullOrEmpty(Info.FactionId) ? null : Config.Shared.GetFactionConfigById(Info.FactionId);
	}

	public void PopulateFromTO(AllianceTO allianceTo)
	{
		if (allianceTo == null) {
			return;
		}
		to = allianceTo;
		if (!string.IsNullOrEmpty(allianceTo.id)) {
			Id = allianceTo.id;
		}
		Name = allianceTo.name;
		Info.PopulateFromTO(allianceTo);
		Perks.PopulateFromTO(allianceTo);
	}

	/// <summary>
	/// The transfer object last received, with the client's view of the alliance written over it.
	/// </summary>
	public AllianceTO PopulateToTO()
	{
		var result = to ?? new AllianceTO();
		result.id = Id;
		result.name = Name;
		Info.PopulateToTO(result);
		return result;
	}
}
