using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

/// <summary>
/// An alliance as the client knows it: its id and name, kept up to date from the server's
/// alliance transfer objects. Session.Alliances holds one instance per alliance id.
/// </summary>
public class Alliance
{
	public string Id { get; private set; }
	public string Name { get; set; }
	public int Level { get; private set; }

	AllianceTO to;

	public Alliance(string id, string name = null)
	{
		Id = id;
		Name = name ?? string.Empty;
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
		Level = allianceTo.level;
	}

	/// <summary>
	/// The transfer object last received, with the client's name for the alliance.
	/// </summary>
	public AllianceTO PopulateToTO()
	{
		var result = to ?? new AllianceTO();
		result.id = Id;
		result.name = Name;
		return result;
	}
}
