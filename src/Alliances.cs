using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

/// <summary>
/// Every alliance the client has heard of, by id, so all screens share one Alliance object per
/// alliance and see the same updates.
/// </summary>
public class Alliances
{
	readonly Dictionary<string, Alliance> byId = new Dictionary<string, Alliance>();

	public Alliance Get(string id)
	{
		Alliance alliance;
		return id != null && byId.TryGetValue(id, out alliance) ? alliance : null;
	}

	public Alliance GetOrCreate(string id, string name)
	{
		var alliance = Get(id);
		if (alliance == null) {
			alliance = new Alliance(id, name);
			if (!string.IsNullOrEmpty(id)) {
				byId[id] = alliance;
			}
		} else if (!string.IsNullOrEmpty(name)) {
			alliance.Name = name;
		}
		return alliance;
	}

	/// <summary>
	/// Updates the known alliance from the transfer object; an alliance not known yet is added
	/// when addIfNotExist, otherwise a fresh Alliance is returned without being kept.
	/// </summary>
	public Alliance PopulateFromTO(AllianceTO to, bool addIfNotExist = false)
	{
		if (to == null) {
			return null;
		}
		var alliance = Get(to.id);
		if (alliance == null) {
			alliance = new Alliance(to.id);
			if (addIfNotExist && !string.IsNullOrEmpty(to.id)) {
				byId[to.id] = alliance;
			}
		}
		alliance.PopulateFromTO(to);
		return alliance;
	}
}
