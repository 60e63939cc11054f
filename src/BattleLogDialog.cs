/*
 * Shows the player's recent attacks or defences as a selectable list with a detail panel, and
 * pauses the primary tile world for as long as the dialog exists. Show adds the prefab and can
 * preset the starting tab. Start hooks tab changes, whose handler sets showAttacks and calls
 * Refresh. Refresh filters and sorts the profile's records and hands them to Populate, which fills
 * the pooled grid and selects the first row. SetSelected keeps at most one row's button disabled,
 * tracked in previousLogItemClicked, and feeds the detail panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

public class BattleLogDialog : BaseDialog
{
	public SAPooledUITable Grid;
	public UILabel noRecentAttacks;
	public BattleLogItem LogItemPrefab;
    public BattleLogDetail Detail;
    public BooleanSwitcher BattleLogPanel;
    public SATabbedUI Tabs;

    private int initialTabIndex;
	private bool showAttacks;

    private ButtonSymbol previousLogItemClicked;
    
	/// <summary>
	/// Index 1 is the defence tab and the default 0 is attacks, as HandleTabChanged maps them; the
	/// index is only stored here and is applied when Start runs.
	/// </summary>
	public static void Show(bool startWithDefence = false)
	{
        BattleLogDialog dialog = RootUI.AddDialogPrefab<BattleLogDialog> (ResourceLoader.Instance.Load ("UI/dialogs/BattleLogDialog"));
        if(dialog)
        {
            if(startWithDefence)
                dialog.initialTabIndex = 1;
        }
	}

	protected override string GetTrackingAppFunnelPage()
	{
		return "battle_log";
	}

	protected override void Start()
	{
		base.Start();

		// This pause is undone in OnDestroy, so the world stays paused only while the dialog
		// lives.
		if(TileWorld.Primary != null)
			TileWorld.Primary.Paused = true;

        if(Tabs)
        {
            // The subscription comes before SetActiveTab so that a TabChanged raised by it reaches
            // HandleTabChanged and triggers the first Refresh.
            Tabs.TabChanged += HandleTabChanged;
            Tabs.SetActiveTab( initialTabIndex );
        }
        else
        {
            // With no tab control, showAttacks keeps its default of false, so defences are listed.
            Refresh ();
        }

        RoosterUtils.SetRoosterToCurrentTime(RoosterType.LogViewTime);
	}

    void HandleTabChanged (int tabIndex)
    {
        // Tab 0 shows attacks; any other index, such as 1, shows defences.
        showAttacks = tabIndex == 0;
        Refresh();
    }

	void Refresh()
	{
		UserProfile profile = Session.Instance.Profile;
		List<BattleResultTO> list = !showAttacks
			? profile.Records.RecentDefences
			: profile.Records.RecentAttacks;

		// exclude battles that we don't have a replay for or with the wrong battle type
		list = list.FindAll ( battleResult => 
		                     ( battleResult.replay != null && battleResult.replay.inputs != null  && battleResult.replay.inputs.Length > 0 )
		                     && ( battleResult.type != BattleType.BTWar )
		                     && ( string.IsNullOrEmpty( battleResult.campaignId ) ) ); // hack as we do not support replaying of campaign rounds.

		// sort on timestamp from newest to oldest
		list.Sort( ( left, right ) => (int)(right.timestamp - left.timestamp) );

        // FindAll returns a new list, so the filtering and the newest-first sort leave the
        // profile's record lists untouched.
        Populate(list);
	}

    /// <summary>
    /// Called for the first populated row and from each row's click handler; it re-enables the
    /// previous row's button and disables this one, so the row already shown in the detail panel
    /// cannot be clicked again.
    /// </summary>
    public void SetSelected ( BattleResultTO result, BattleLogItem ui)
    {
        if(Detail)
        {
            Detail.Populate(result, showAttacks);
        }
        
        if(previousLogItemClicked)
        {
            previousLogItemClicked.Enabled = true;
        }
        
        ButtonSymbol buttonSymbol = ui.GetComponent<ButtonSymbol>();
        if(buttonSymbol)
        {
            buttonSymbol.Enabled = false;
        }
        
        // Stored even when null, so a row without a ButtonSymbol clears the tracked selection.
        previousLogItemClicked = buttonSymbol;
    }

	public void Populate( List<BattleResultTO> battles )
	{
        // Null or empty input puts BattleLogPanel in its false state and leaves the grid
        // unpopulated.
        bool battlesAvailable = battles != null && battles.Count > 0;
        BattleLogPanel.SetSwitch( battlesAvailable );
        
        // Clearing the tracked selection here lets the population callback below select the first
        // row again.
        if(previousLogItemClicked)
        {
            previousLogItemClicked.Enabled = true;
            previousLogItemClicked = null;
        }
        
        if(battlesAvailable)
        {   
    		Grid.Populate( LogItemPrefab, battles, (ui, battleResult) => 
    		{ 
    			NGUITools.SetActive( ui.gameObject, true );
                ui.Populate(battleResult, showAttacks);
                
                ButtonSymbol buttonSymbol =  ui.GetComponent<ButtonSymbol>(); 
                // Pooled rows are reused, so old click handlers are removed before adding one
                // bound to this row's battle.
                buttonSymbol.ResetOnClick();
                buttonSymbol.OnClick += (obj) => {
                    SetSelected( battleResult, ui);
                };
                
                // previousLogItemClicked is null only until the first SetSelected call, so only
                // the first row the grid populates is selected; with three battles, only the
                // newest fills the detail panel.
                if(previousLogItemClicked == null)
                {
                    SetSelected( battleResult, ui);
                }
    		});  
        }
	}

	void OnDestroy()
	{
		if(TileWorld.Primary != null)
			TileWorld.Primary.Paused = false;
	}
}
