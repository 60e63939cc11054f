/*
 * Replay battle HUD. The static Show methods load one of two configured prefabs and add the result
 * under the root UI. Start fills the labels from the director's attacker and defender, turns
 * camera tracking on in the world's input processor, wires the share button and subscribes to
 * camera drag and zoom. Moving the camera by hand turns tracking off, the tracking button toggles
 * it, and UpdateCameraTrackingButton keeps the button label in step with the input processor's
 * flag. Exiting either runs the replay setup's cancel override or leaves the scene.
 */
using com.torvinex.wolf.config;
using System;
using System.Collections.Generic;
using UnityCode.AssetLoader;
using UnityEngine;

public class ReplayHud : BaseBattleHud 
{
	[SerializeField]
	private UILabel playersLbl, nameLbl, allianceLbl;
	
	[SerializeField]
	private EmblemSymbol emblem;
	
	[SerializeField]
	private UILabel DefenceAgeLabel;
	
	[SerializeField]
	private ButtonSymbol cameraTrackingButton;
	
	[SerializeField] private ButtonSymbol shareButton;
	
	private InputProcessor inputProcessor;
	
	public static ReplayHud Show() 
	{
		GameObject prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.replayHud) as GameObject;
    	
    	ReplayHud controller = RootUI.AddPrefab<ReplayHud>(prefab);
 		return controller;   
	}

    public static ReplayHud ShowAttackedReplay()
    {
        var prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.replayAttackedHud) as GameObject;
        var controller = RootUI.AddPrefab<ReplayHud>(prefab);
        return controller;
    }

	/// <summary>
	/// Returns the bare name, or the localized "[Name] of [AllianceName]" form when the player has
	/// an alliance; expects a non-null player.
	/// </summary>
	private string GetPlayerName( WorldPlayerInfo player )
	{
		string name = player.Name;
        
        // Append alliance information if a member of an alliance.
        if (player.Alliance != null)
        {
            string langKey = "name-of-alliance";
            Dictionary<string, string> loc = new Dictionary<string, string>();
            loc.Add("Name", name);
            loc.Add("AllianceName", player.Alliance.Name);
            string defaultValue = "[Name] of [AllianceName]";
            name = Lang.Tran(langKey, loc, defaultValue);
        }	
		
		return name; 
	}
	
	override protected void Start() 
	{
		base.Start();
		
		WorldPlayerInfo attacker = Director.Setup.Attacker;
		WorldPlayerInfo defender = Director.Setup.Defender;
		
		// Update label
		if (playersLbl) 
		{
            // Both names go through GetPlayerName, so alliance suffixes appear here, while nameLbl
            // gets only the attacker's bare name.
            var langKey = "replay-players-info";
            Dictionary<string, string> loc = new Dictionary<string, string>();
            loc.Add("AttackerName", GetPlayerName(attacker));
            loc.Add("DefenderName", GetPlayerName(defender));
            string defaultValue = "[AttackerName] VS [DefenderName]";
            playersLbl.text = Lang.Tran(langKey, loc, defaultValue);
		}
	
		// Update name
		PopulateUtil.Populate(nameLbl, attacker.Name);
	
		PopulateUtil.Populate(allianceLbl, attacker.Alliance == null
			? string.Empty : attacker.Alliance.Name);
	
		GameObjectUtils.SetActiveIfExists(cameraTrackingButton,
			ConfigUtils.Resolve(Config.Shared.feature.battleCameraTracking, false));
		
		
		if(emblem) 
		{
            if (attacker.Alliance != null) 
            {
               	emblem.Setup(attacker.Alliance);
            } else 
            {
                emblem.gameObject.SetActive(false);
            }
		}
		
		// Tracking starts on. TrackCamera, CameraTrackingClicked and UpdateCameraTrackingButton
		// all read inputProcessor, so they rely on Start having set it first.
		inputProcessor = World.FindComponent<InputProcessor>();
		inputProcessor.TrackCamera = true;
		
		UpdateCameraTrackingButton();
		
        // The age label shows only for replays of attacks on the user. The age is local now minus
        // the result timestamp converted from server time; for example, a result at 14:00 local
        // viewed at 15:30 passes a 1.5 hour span to the friendly formatter.
        if (DefenceAgeLabel != null)
        {
            bool show = false;
            ReplayWorldSetup rSetup = World.Setup as ReplayWorldSetup;
            if (rSetup!=null && rSetup.IsUserAttackedReplay)
            {
                show = rSetup.IsUserAttackedReplay;
                DateTime resultDateLocal = ServerTime.Instance.ServerToLocalTime(rSetup.resultTo.timestamp);
                var defenseTime = DateTime.Now - resultDateLocal;
       			PopulateUtil.Populate( 
                    DefenceAgeLabel, Lang.Tran("battle-log-time-ago", "Time", DateUtils.CreateFriendlyTimeSpanString(defenseTime, "" ), "[Time] ago" ) );
            }
            DefenceAgeLabel.gameObject.SetActive(show);
        }

		// Sharing is offered only when the world runs a replay setup whose result can be shared.
		// The click handler is attached once here, and a successful share hides the button.
		if ( shareButton )
		{
			ReplayWorldSetup replaySetup = World.Setup as ReplayWorldSetup;
			if ( replaySetup != null && comms.SendChatCommand.CanShareReplay(replaySetup.resultTo))
			{
				shareButton.OnClick += 
					delegate
					{
						comms.SendChatCommand.StartShareReplay(replaySetup.resultTo, delegate(bool shared)
						{
							if ( shared )
							{
								shareButton.gameObject.SetActive(false);
							}
						});
					};
			}
			else
			{
				shareButton.gameObject.SetActive(false);
			}
		}
		
		// Subscribed only after inputProcessor is assigned, because TrackCamera reads it.
		WorldView.Current.Camera.OnDragOrZoomChange += TrackCamera;
		
		Analytics.TrackEvent("app.view", "app_funnel_page", "battle_replay");
        Sound.SwitchMusic(Sound.Music.Battle);
	}
	
	/// <summary>
	/// Any drag or zoom while tracking switches the camera to manual. A call with false, or one
	/// made while already manual, changes nothing.
	/// </summary>
	public void TrackCamera(bool dragOrZoom)
	{
		if (dragOrZoom && inputProcessor.TrackCamera)
		{
			inputProcessor.TrackCamera = false;
			UpdateCameraTrackingButton();
		}
	}

	public void CameraTrackingClicked()
	{
		inputProcessor.TrackCamera = !inputProcessor.TrackCamera;
		UpdateCameraTrackingButton();
	}
	
	/// <summary>
	/// Label follows the current flag, defaulting to "Auto" while tracking and "Manual" otherwise.
	/// </summary>
	private void UpdateCameraTrackingButton()
	{
		if (cameraTrackingButton)
		{
			string text = !inputProcessor.TrackCamera
				? Lang.Tran("replay-camera-free", "Manual")
				: Lang.Tran("replay-camera-track", "Auto");
			
			cameraTrackingButton.SetText(text);
		}
	}
	
    override public string GetExitText()
    {
        return Lang.Tran("question-exit-replay", "Exit Replay?");
    }
	
    override public string GetExitButtonText()
    {
        return Lang.Tran("button-exit-replay", "Exit" );
    }
	
    /// <summary>
    /// A replay setup may supply its own cancel action, and the world is paused before that action
    /// is invoked. Otherwise the session returns to home or the last attack.
    /// </summary>
    override public void RetreatBattle()
    {
        // exit replay
        ReplayWorldSetup replaySetup = World.Setup as ReplayWorldSetup;
        if (replaySetup != null && replaySetup.CancelledReplayOverride != null)
        {
            World.Paused = true;
            replaySetup.CancelledReplayOverride();
        }
        else
        {
            Session.Instance.Scenes.GoToHomeOrLastAttack();
        }
    }
}
