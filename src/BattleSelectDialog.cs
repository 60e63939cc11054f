/*
 * Runs the battle selection hub: it picks a featured campaign for a portrait and opens the
 * campaign, battle zone or alliance war flows from its buttons. Campaign groups come from a sorted
 * clone of shared config filtered by requirement checks, and battle zones are filtered by their
 * show requirements. While open, the dialog plays battle select music and pops the non-battle
 * queue each frame. On close it restores canvas music and may send the player home. Show builds
 * the dialog and calls Setup, and ShowAfterDelay does the same after a coroutine wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleSelectDialog : BaseDialog
{
    public CampaignGroupsDialog CampaignsPrefab;
    public BattleZonesDialog BattleZonesPrefab;

    public PortraitPanelSymbol featuredCampaignPortrait;

    CampaignGroup featuredCampaign;
    
    void Setup()
    {       
        // Setup runs from Show right after the prefab is added; the featured campaign may be null
        // when no group qualifies.
        featuredCampaign = ComputeFeaturedCampaign();

        if(featuredCampaignPortrait != null)
        {
            featuredCampaignPortrait.SetTemplate(featuredCampaign);
        }
    }
    
    public void CampaignClicked()
    {   
        ShowCampaignGroupsDialog();           
    }

    static CampaignGroup[] GetSortedCampaigns()
    {
        // Sorting a clone keeps the shared config array in its own order; the sort is ascending by
        // sortOrder, so orders 3, 1 and 2 become 1, 2 and 3.
        CampaignGroup[] campaigns = (CampaignGroup[])Config.Shared.campaignGroups.Clone();
        Array.Sort(campaigns, (a, b) => a.sortOrder - b.sortOrder);
        return campaigns;
    }

    static CampaignGroup ComputeFeaturedCampaign()
    {
        CampaignGroup[] campaigns = GetSortedCampaigns();
        foreach(CampaignGroup campaign in campaigns)
        {   
            var playerCampaign = Session.Instance.Profile.Campaign.FindGroup(campaign.id, false);           
            // A group qualifies when the player has no progress for it or has not completed it,
            // its requirements and show requirements both pass, and it has at least one node; the
            // first such group in sort order wins.
            if(playerCampaign == null || !playerCampaign.IsComplete())
            {
                if(!Requirements.Eval( campaign.requirements ))
                    continue;
                    
                if(!Requirements.Eval(campaign.showRequirements))
                    continue;

                if(campaign.campaignNodes.Length == 0)
                {
                    continue;
                }
                
                return campaign;
            }
        }
        
        return null;
    }

    void ShowCampaignGroupsDialog()
    {
        var campaigns = GetSortedCampaigns();

        var campaignGroups = new List<CampaignGroup>();
        foreach(CampaignGroup campaign in campaigns)
        {
            // Unlike the featured pick, this list ignores completion and the group's requirements,
            // keeping every group whose show requirements pass and that has nodes.
            if(!Requirements.Eval(campaign.showRequirements))
                continue;
            
            if(campaign.campaignNodes.Length == 0)
            {
                continue;
            }
            campaignGroups.Add(campaign);
        }
        
        CampaignGroupsDialog.Show(campaignGroups, CampaignsPrefab.gameObject);
    }

	public void BattlezoneClicked()
	{
		var baseBattleZones = Config.Shared.battleZoneConfig;

		var battleZones = new List<BattleZoneTemplate>();
		foreach(var battleZone in baseBattleZones)
		{
			if(!Requirements.Eval(battleZone.showRequirements))
				continue;

			battleZones.Add( battleZone );
		}

		BattleZonesDialog.Show(battleZones, BattleZonesPrefab.gameObject);
	}

    public void AllianceWarClicked()
    {                
		// For an alliance member, an available kingdom league contest takes precedence over the
		// war dialog.
		if(Session.Instance.Profile.InAlliance)  // if we are in an alliance
		{			
			if(Session.Instance.Contests.KingdomLeague.FindAvailableContest() != null )
			{
				Session.Instance.Contests.KingdomLeague.ShowMainDialog();
			}
			else
			{
				Session.Instance.Contests.War.ShowMainDialog();
			}
		}
		else
		{
			// Locked alliances lead to the alliance map, a pending membership request leads to the
			// waiting dialog, and anything else leads to the join dialog.
			bool allianceRestLocked = !AllianceUtils.AreAlliancesUnlocked();
			if(allianceRestLocked)
			{
				Session.Instance.Scenes.GoToAllianceMap();
			}
			else if (Session.Instance.Profile.MembershipRequest != null && Session.Instance.Profile.MembershipRequest.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Requested)
			{
				WaitingJoinAllianceDialog.Show();
			}
			else
			{
				JoinAllianceDialog.Show();
			}
		}
    }

    void LateUpdate()
    {
        // The non-battle queue is popped once per frame, but only while a session exists.
        if ( Session.Exists )
		{
            Session.Instance.Queues.PopNonBattleQueue();
		}
    }

	public override void Close()
	{
		// After the base close, canvas music comes back, and if a world view is showing a world
		// other than the player's own and no scene change is under way, the player is sent home.
		base.Close();
		
		// Restore Canvas music.
		Sound.SwitchMusic(Sound.Music.Canvas);
		
		// If the player isn't mid-transition and isn't at home world then go there.
		if (Session.HasProfile && !Session.Instance.Scenes.TravellingOrTransitioning && WorldView.Current 
            && WorldView.Current.World != Session.Instance.Profile.World)
		{
			Session.Instance.Scenes.GoToHomeWorld();
		}
	}

	public override bool IsBlocking
	{
		get
		{
			return false;
		}
	}
	
    public static BattleSelectDialog Show()
    {
	    BattleSelectDialog dialog;
		var prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.battleSelectDialog) as GameObject;
		// GetComponent expects the prefab root to carry a BattleSelectDialog.
		dialog = RootUI.AddDialogPrefab(prefab).GetComponent<BattleSelectDialog>();
        dialog.Setup();
        return dialog;
    }

	void OnEnable()
	{
		// Switch to Battle Select music.
		Sound.SwitchMusic(Sound.Music.BattleSelect);
	}

    public static void ShowAfterDelay(float delaySeconds)
    {
        // The coroutine runs on App.Instance because this static method has no dialog instance to
        // host it; after delaySeconds it calls Show.
        App.Instance.StartCoroutine(DoShowAfterDelay(delaySeconds));
    }
    
    static IEnumerator DoShowAfterDelay(float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        Show();
    }    
}
