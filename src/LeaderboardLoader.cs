using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A leaderboard tab that loads its rows a page at a time: the first page when the tab is first
/// shown, the next one when a row near the end of those loaded is built. An empty page marks the
/// end. Subclasses ask the server for a page (SendNextRequest), hand the rows back
/// (RecieveNextRequest) and build a row (PopulateTableCell).
/// </summary>
public abstract class LeaderboardLoader<T> : MonoBehaviour
{
	public LeaderboardType Type;
	public SAPooledUITable Table;
	public LeaderboardItem Prefab;
	public UILabel screenMessage;

	/// <summary>
	/// Rows asked for at a time.
	/// </summary>
	public int RequestCount = 30;

	/// <summary>
	/// How near the end of the rows loaded a row must be, when built, to ask for the next page.
	/// </summary>
	public int NextRequestOffset = 5;

	/// <summary>
	/// The rows loaded so far; null until the tab is first shown.
	/// </summary>
	public List<T> list;

	private bool requesting;
	private bool reachedEnd;
	private bool firstLoad;

	/// <summary>
	/// Names the tab in the app funnel analytics.
	/// </summary>
	public abstract string trackingTag { get; }

	public virtual bool HasSearchFeature()
	{
		return false;
	}

	public virtual void OnSearchClicked()
	{
	}

	protected abstract void SendNextRequest(int offset);

	protected abstract GameObject PopulateTableCell(SAPooledUITable table, T data, int cellIndex);

	/// <summary>
	/// Whether the first page has come in (or the server could not be reached for it).
	/// </summary>
	public bool HasFirstLoad()
	{
		return firstLoad;
	}

	protected virtual void OnEnable()
	{
		if (list == null) {
			list = new List<T>();
			Analytics.TrackEvent("app.funnel", new Dictionary<string, string> { { Analytics.Params.APP_FUNNEL_PAGE, trackingTag } });
			Table.Populate(PopulateTableCell, list);
			RequestNext();
		}
	}

	private void RequestNext()
	{
		if (requesting || reachedEnd) {
			return;
		}
		requesting = true;
		SendNextRequest(list.Count);
	}

	/// <summary>
	/// Adds a page of rows; the rows may arrive after the tab was destroyed.
	/// </summary>
	protected void RecieveNextRequest(T[] items)
	{
		if (!this) {
			return;
		}
		requesting = false;
		firstLoad = true;
		GameObjectUtils.SetActiveIfExists(screenMessage, false);
		if (items == null || items.Length == 0) {
			reachedEnd = true;
			return;
		}
		// The table watches the list, so the new rows show as they are added.
		list.AddRange(items);
	}

	/// <summary>
	/// Called by PopulateTableCell with the index of each row built.
	/// </summary>
	protected void OnPopulatedCellIndex(int cellIndex)
	{
		if (cellIndex >= list.Count - NextRequestOffset) {
			RequestNext();
		}
	}

	/// <summary>
	/// The server could not be reached: the table is cleared and no more pages are asked for.
	/// </summary>
	protected void OnOffline()
	{
		if (!this) {
			return;
		}
		firstLoad = true;
		reachedEnd = true;
		Table.RemoveAll();
		if (screenMessage != null) {
			screenMessage.gameObject.SetActive(true);
			screenMessage.text = Lang.Tran("offline");
		}
	}
}
