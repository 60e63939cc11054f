/*
 * Searches alliances by name and lists the results in a pooled leaderboard table. Start limits and
 * validates the input, and Update enables the search button only for terms of at least three
 * characters. OnSearchClicked clears and hides the table and shows a loading display while the
 * request runs. The loaded or offline callback then restores the table.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

public class SearchAllianceUI : MonoBehaviour
{
	[SerializeField]
	UIInput input;
	[SerializeField]
	ButtonSymbol searchButton;
	[SerializeField]
	private SAPooledUITable table;
	[SerializeField]
	private LeaderboardItem itemPrefab;
	[SerializeField]
	private GameObject loadingDisplay;

	void Start()
	{
		GameObjectUtils.SetActiveIfExists( loadingDisplay, false );

		if( input )
		{
			// The input is capped at the configured maximum alliance-name length and uses the same
			// name validation.
			input.characterLimit = (int)Config.Shared.globals.maxAllianceName;
			input.onValidate = CharUtils.ValidateNameInput;
		}
	}
	
	void Update ()
	{
		if( searchButton ) searchButton.Enabled = CanSearch();
	}

	bool CanSearch()
	{
		// Requires at least 3 characters. OnSearchClicked checks this again, so calling it
		// directly cannot send a shorter query.
		return (input != null && input.value.Length >= 3);
	}

	public void OnSearchClicked()
	{
		if( !CanSearch() ) return;

		string search = input.value;
		if( table ) table.RemoveAll();

		GameObjectUtils.SetActiveIfExists( table, false );
		GameObjectUtils.SetActiveIfExists( loadingDisplay, true );

		comms.SearchAllianceCommand.Request( search, HandleSearchLoaded, HandleSearchOffline, Session.Instance.Profile.GetFactionConfig() );
	}

	void HandleSearchOffline()
	{
		// The response can arrive after this component is destroyed, and Unity's bool overload
		// catches that case.
		if( !this ) return;

		GameObjectUtils.SetActiveIfExists( table, true );
		GameObjectUtils.SetActiveIfExists( loadingDisplay, false );
		OfflineUtils.ShowOfflineDialog();
	}
	
	void HandleSearchLoaded( WolfServiceResp resp )
	{
		if( !this || resp.findAlliance == null ) return;

		GameObjectUtils.SetActiveIfExists( table, true );
		GameObjectUtils.SetActiveIfExists( loadingDisplay, false );

		AllianceSearchTO[] searchResults = resp.findAlliance.allianceSearch;

		// Sorted by honor, highest first. For example, honors 50 and 80 come out as 80 then 50.
		Array.Sort( searchResults, ( a, b ) => b.alliance.honor - a.alliance.honor );

		if( table && itemPrefab )
		{
			table.Populate<AllianceSearchTO>( PopulateCellHandle, searchResults );
		}


	}

	GameObject PopulateCellHandle( SAPooledUITable table, AllianceSearchTO searchItem, int index )
	{
		LeaderboardItem item = table.GetPooledInstance<LeaderboardItem>( itemPrefab );
		// Each result is merged into the session's alliance cache, and the cached Alliance is what
		// the row displays. The cell index is passed as the row position.
		Alliance a = Session.Instance.Alliances.PopulateFromTO( searchItem.alliance, true );
		item.Populate( a, index, null );
		return item.gameObject;
	}
	
}
