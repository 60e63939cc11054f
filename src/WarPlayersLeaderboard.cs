/*
 * Shows a dialog that lists both alliances' war players side by side in a pooled table. Row i
 * pairs the player's alliance's i-th player with the rival's i-th, and each side is sorted by
 * points. Refresh rebuilds both lists and the row count on every ProgressUpdated event. Show loads
 * the prefab and sets an optional stage before Start runs; Start falls back to the session's war
 * when none was given.
 */
using System.Collections.Generic;
using com.torvinex.wolf.model;
using UnityEngine;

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
		if (War == null)
		{
			War = Session.Instance.Contests.War;
		}
		// The cell callback is registered before Refresh sets the cell count.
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
		// A missing rival, or missing progress for either side, becomes an empty progress item.
		WarProgressItemTO rivalProgress = ((rivalAlliance == null) ? new WarProgressItemTO() : War.GetProgressOfAlliance(rivalAlliance.Id));
		if (progressOfAlliance == null)
		{
			progressOfAlliance = new WarProgressItemTO();
		}
		if (rivalProgress == null)
		{
			rivalProgress = new WarProgressItemTO();
		}
		ourPlayers = CreateSortedPlayers(progressOfAlliance.playerProgress);
		theirPlayers = CreateSortedPlayers(rivalProgress.playerProgress);
		Table.NumberOfCells = GetTotalCount();
		Table.Refresh();
	}

	private List<WarPlayerProgressTO> CreateSortedPlayers(WarPlayerProgressTO[] players)
	{
		List<WarPlayerProgressTO> sortedPlayers = new List<WarPlayerProgressTO>(players);
		sortedPlayers.Sort(delegate(WarPlayerProgressTO a, WarPlayerProgressTO b)
		{
			// Sorts descending by points, with ties broken by clide descending. For example, a
			// with 100 and b with 250 gives 150, which puts b first.
			int pointsDiff = b.points - a.points;
			return (pointsDiff != 0) ? pointsDiff : b.clide.CompareTo(a.clide);
		});
		return sortedPlayers;
	}

	private GameObject PopulateCellHandle(SAPooledUITable table, int cellIndex)
	{
		if (cellIndex < GetTotalCount())
		{
			// The shorter side gets null cells. With 5 of ours and 3 of theirs there are 5 rows,
			// and rows 3 and 4 have a null right side.
			WarPlayerProgressTO left = ((cellIndex >= ourPlayers.Count) ? null : ourPlayers[cellIndex]);
			WarPlayerProgressTO right = ((cellIndex >= theirPlayers.Count) ? null : theirPlayers[cellIndex]);
			WarPlayersLeaderboardItem pooledInstance = table.GetPooledInstance<WarPlayersLeaderboardItem>(ItemPrefab);
			pooledInstance.Repopulate(left, right);
			return pooledInstance.gameObject;
		}
		return null;
	}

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
		// Assigned after the dialog is added but before Unity calls its Start, so Start sees it;
		// null means use the session's war.
		result.War = war;
		return result;
	}
}
