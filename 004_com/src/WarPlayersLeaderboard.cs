using System.Collections.Generic;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// Dialog listing both alliances' war players side by side, each side sorted by score.
/// </summary>
public class WarPlayersLeaderboard : BaseDialog
{
	[SerializeField]
	private WarPlayersLeaderboardItem ItemPrefab;

	[SerializeField]
	private SAPooledUITable Table;
	private Alliance alliance;
	private WarContestStage War;
	private List<WarPlayerProgressTO> ourPlayers;
	private List<WarPlayerProgressTO> theirPlayers;

	protected override void Start()
	{
		base.Start();
		alliance = Session.Instance.MyAlliance;
		// Uses the war passed to Show if one was set; otherwise it falls back to the session's
		// war.
		if (War == null)
		{
			War = Session.Instance.Contests.War;
		}
		Table.Populate(PopulateCellHandle);
		if (War != null)
		{
			War.ProgressUpdated += Refresh;
			Refresh();
		}
	}

	private void OnDestroy()
	{
		if (War != null)
		{
			War.ProgressUpdated -= Refresh;
		}
	}

	private void Refresh()
	{
		WarProgressItemTO progressOfAlliance = War.GetProgressOfAlliance(alliance.Id);
		Alliance rivalAlliance = War.GetRivalAlliance();
		// A missing rival or missing progress becomes an empty progress item, so that side is
		// listed with no rows.
		WarProgressItemTO warProgressItemTO = ((rivalAlliance == null) ? new WarProgressItemTO() : War.GetProgressOfAlliance(rivalAlliance.Id));
		if (progressOfAlliance == null)
		{
			progressOfAlliance = new WarProgressItemTO();
		}
		if (warProgressItemTO == null)
		{
			warProgressItemTO = new WarProgressItemTO();
		}
		ourPlayers = CreateSortedPlayers(progressOfAlliance.playerProgress);
		theirPlayers = CreateSortedPlayers(warProgressItemTO.playerProgress);
		Table.NumberOfCells = GetTotalCount();
		Table.Refresh();
	}

	private List<WarPlayerProgressTO> CreateSortedPlayers(WarPlayerProgressTO[] list)
	{
		List<WarPlayerProgressTO> list2 = new List<WarPlayerProgressTO>(list);
		list2.Sort(delegate(WarPlayerProgressTO a, WarPlayerProgressTO b)
		{
			// Sorts by points, highest first, then by clide in descending order. Subtracting the
			// points could overflow on extreme values.
			int num = b.points - a.points;
			return (num != 0) ? num : b.clide.CompareTo(a.clide);
		});
		return list2;
	}

	private GameObject PopulateCellHandle(SAPooledUITable table, int cellIndex)
	{
		if (cellIndex < GetTotalCount())
		{
			WarPlayerProgressTO left = ((cellIndex >= ourPlayers.Count) ? null : ourPlayers[cellIndex]);
			WarPlayerProgressTO right = ((cellIndex >= theirPlayers.Count) ? null : theirPlayers[cellIndex]);
			WarPlayersLeaderboardItem pooledInstance = table.GetPooledInstance<WarPlayersLeaderboardItem>(ItemPrefab);
			pooledInstance.Repopulate(left, right);
			return pooledInstance.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Row count is the longer side; the shorter side leaves empty cells in the extra rows.
	/// </summary>
	private int GetTotalCount()
	{
		return Mathf.Max(ourPlayers.Count, theirPlayers.Count);
	}

	public static WarPlayersLeaderboard Show(WarContestStage war = null)
	{
		Object original = ResourceLoader.Instance.Load(Config.UIConfig.warLeaderboard);
		if (!original)
		{
			return null;
		}
		WarPlayersLeaderboard result = RootUI.AddDialogPrefab<WarPlayersLeaderboard>(original);
		result.War = war;
		return result;
	}
}
