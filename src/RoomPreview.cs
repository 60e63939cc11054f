/*
 * Shows a room's troop paths as portraits in a grid, ordered by identity sortOrder, and reports
 * the tapped portrait's index through OnPortraitSelected. It refreshes every portrait when the
 * player's troops change, through a subscription that Setup makes and OnDestroy removes. It can
 * also slide a background horizontally by a progress value.
 */
using com.torvinex.util;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;
using System;

public class RoomPreview : MonoBehaviour{
	[SerializeField]
	private GameObject BackgroundContainer;
	[SerializeField]
	private PortraitPanelSymbol portraitPrefab;
	[SerializeField]
	private UIGrid grid;

	private List<PortraitPanelSymbol> gridElements=new List<PortraitPanelSymbol>();

	private int count;
	private GameObject leftMost;
	private GameObject rightMost;

	void Awake(){
		if(!grid)
			grid=GetComponent<UIGrid>();
	}

	public event Action<int> OnPortraitSelected;

	public void Setup(SpaceshipRoom room){
		var templates=TroopUtils.GetUpgradePaths(room);

		// Ascending sortOrder; a path without an identity compares as equal to any other.
		templates.Sort((TroopUpgradePath a, TroopUpgradePath b) => {
			if (a.troopIdentity == null || b.troopIdentity == null) {
				return 0;
			}
			return a.troopIdentity.sortOrder - b.troopIdentity.sortOrder;
		});

		var playerTroops = Session.Instance.Profile.Troops;

		var index=0;

		if(playerTroops != null) {
			// Setup unsubscribes before subscribing, so at most one subscription exists. OnDestroy removes one
			// subscription.
			playerTroops.TroopsChanged -= HandleTroopChanged;
			playerTroops.TroopsChanged += HandleTroopChanged;
		}

		ContentFiller.ContentFill(grid.gameObject, portraitPrefab, gridElements, templates, (PortraitPanelSymbol panel, TroopUpgradePath torsion)=>{
			// Copied per callback so each click handler keeps its own position; the shared index
			// would otherwise be read at click time, after it has reached its final value.
			var indexCopy=index;
			var symbol = panel.GetComponent<ButtonSymbol>();
			symbol.ResetOnClick(sym => {
				HandleTroopClicked(indexCopy);
			});
			index++;
		});
		// count equals the number of callback runs, and MoveBackground uses it to size its margin.
		count=index;
		grid.Reposition();
	}

	private void HandleTroopChanged() {
		foreach(var gridEl in gridElements){
			if(gridEl.Rooster != null){
				gridEl.Rooster.Refresh();
			}
		}
	}

	private void HandleTroopClicked(int index){
		if (OnPortraitSelected != null) {
			OnPortraitSelected (index);
		}
	}

	public void MoveBackground(float progress){
		if (leftMost == null || rightMost == null || BackgroundContainer == null) {
			return;
		}

		var left = leftMost.transform.position.x;
		var right = rightMost.transform.position.x;
		var gap = right - left;
		// Pads each end by span / ((count + 1) * 2): with ends at x 0 and 10 and count 4, gap is
		// 1, the range becomes -1 to 11, and progress 0.5 gives x 5.
		gap = gap / ((count + 1) * 2);

		left -= gap;
		right += gap;

		var xpos = (left + (right - left) * progress);
		BackgroundContainer.transform.position = new Vector3 (xpos, BackgroundContainer.transform.position.y, BackgroundContainer.transform.position.z);
	}

	void OnDestroy() {
		var profile = Session.Instance.Profile;
		if (profile != null) {
			var troops = profile.Troops;
			if (troops != null) {
				troops.TroopsChanged -= HandleTroopChanged;
			}
		}
	}
}
