/*
 * Runs the battle result dialog. Show loads the prefab and hands it the world; Start then pauses
 * that world, enables the section matching the battle type, plays the outcome sound and, after a
 * win, may queue a rate prompt. The button handlers replay the recorded input, open the battle log
 * on defence, restart the same setup, or end the session and destroy the dialog. Before going
 * home, they show a king-defeated dialog when a war's final node falls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.services;
using com.torvinex.wolf.location;
using com.torvinex.wolf.services.rpc;
using com.torvinex.wolf.infra;

public class BattleResultScreen
	: BaseDialog
{
	[UnityEngine.SerializeField] private BattleResultSection alwaysSection;
	[UnityEngine.SerializeField] private BattleResultSection[] battleTypeSections;
	[UnityEngine.SerializeField] private GameObject ButtonsHolder;
	[UnityEngine.SerializeField] private ButtonSymbol replayButton;
	[UnityEngine.SerializeField] private ButtonSymbol restartButton;
	/// <summary>
	/// Assigned by Show right after the prefab is added; Start and the button handlers read it.
	/// </summary>
	private TileWorld World;
	private BattleDirector director;

  protected override void Start(){
    base.Start();

		// Without a world nothing is set up and director stays null, so only the restart button is
		// hidden.
		if(World != null){
			World.Paused = true;
  		if(WorldView.Current){
  			WorldView.Current.RevertTickRate();
  		}

			director = World.FindComponent<BattleDirector>();
			BattleResultSection battleTypeSection = SetupProperSections();

			// Together, the cast and type test only check whether the setup is a campaign setup.
			// Replay is also disabled before the tutorialfinished switch exists.
			if((World.Setup as CampaignWorldSetup) is CampaignWorldSetup && replayButton){
				replayButton.Disable();
			}
			Sound.StopMusic();

			if(Session.Exists){
				if(Session.Instance.Profile != null && Config.Shared.GetPlayerSwitcheById("tutorialfinished") == null && replayButton){
					replayButton.Disable();
				}
			}
			// The sound event is a victory for a user or ally win, a retreat when the user
			// retreated, and a loss otherwise.
			var eventName = "battle_retreat";
			if(director.DidUserOrAllyWin()){
				eventName = "battle_victory";
			}
			else if (!director.UserRetreated)
			{
				eventName = "battle_lost";
			}
    	FactionUtils.PostSoundEvent(eventName, true);

			// The prompts follow only the user's own win, not an ally's.
			if(director.UserWon){
				TryShowRateGamePrompt();
				TryAskForPushNotification();
			}
		}

		if(restartButton != null)
			restartButton.gameObject.SetActive(false);
  }

	public void BackgroundTapped(){
		Debug.Log("skipping");
	}

	private BattleResultSection SetupProperSections(){
		BattleResultSection battleTypeSection = null;
		foreach (BattleResultSection section in battleTypeSections) {
			if (section) {
        // Only the first section whose battleType matches is activated; later matches and all
        // others are deactivated, and null entries are skipped.
        bool active = battleTypeSection == null && section.battleType == BattleResultSection.GetBattleType(director);
				section.gameObject.SetActive(active);
        if (active) {
				  battleTypeSection = section;
        }
			}
		}
		return battleTypeSection;
	}

	public void ReplayClicked(){
		if (director.UserOnDefense) {
			BattleLogDialog.Show(true);
		}
		else {
			Replay();
		}
	}

	/// <summary>
	/// Builds a replay setup from the recorder's input and the defender's troop levels, where
	/// known. With no InputRecorder nothing happens.
	/// </summary>
	private void Replay(){
		var recorder = World.FindComponent<InputRecorder>();
		if(recorder){
			var result = new BattleResultTO();
			recorder.PopulateToTO(result);
			TroopLevelsTO defenderTroops = null;
			if (World.Setup.Defender != null && World.Setup.Defender.Profile != null && World.Setup.Defender.Profile.Troops != null) {
				defenderTroops = World.Setup.Defender.Profile.Troops.PopulateToTroopTO();
			}
			var replaySetup = new ReplayWorldSetup(World.Setup.Layout, result, defenderTroops);
			// Replaying a replay copies its existing settings. Replaying a live battle instead
			// sets a cancel override that makes this world primary again and reopens the result
			// dialog for it.
			if (World.Setup is ReplayWorldSetup) {
				(World.Setup as ReplayWorldSetup).CopyTo(replaySetup);
			} else {
				var finalWorld = World;
				replaySetup.CancelledReplayOverride = ()=>{
					TileWorld.Primary = World;
					Show(finalWorld);
				};
			}
			Session.Instance.Scenes.GoToWorldSetup(replaySetup);
		}
	}

	public void HomeClicked()
  {
    // After a won PVP contest battle against the defender of the alliance's last war node, the
    // king-defeated dialog is shown instead of going home directly, and it calls GoHome when it
    // ends.
    if (director.Setup is PVPWorldSetup) {
      PVPWorldSetup pvpSetup = (PVPWorldSetup)director.Setup;
      if (director.UserWon && !string.IsNullOrEmpty(pvpSetup.ContestNodeId)) {
        WarProgressItemTO yourProgress = Session.Instance.Contests.War.GetProgressOfAlliance(Session.Instance.Profile.Alliance.Id);
        WarNodeTO finalNode = yourProgress.nodes[yourProgress.nodes.Length - 1];
        if (pvpSetup.Defender.Clide == finalNode.clide) {
          KingDefeatedDialog kingDialog = KingDefeatedDialog.CreateDialog(pvpSetup.Defender);
          kingDialog.Ended = GoHome;
          return;
        }
      }
    }

    GoHome();
  }

  private void GoHome()
  {
		World.WorldSession.OnEndOfSession();
		Destroy(this.gameObject);
  }

  private void TryShowRateGamePrompt()
  {
    UserProfile profile = Session.Instance.Profile;
    // The prompt needs a rate URL, a high enough castle level and no earlier rating, then enough
    // attacks since it was last dismissed.
    if (!AppUtils.HasRateGameURL() || profile.CastleLevel < Config.Globals.rateGameCastleLevel || profile.HasAlreadyRatedGame()) {
      return;
    }
    int attacksSinceDismissed = profile.Records.GetAttackCountSinceTime(profile.profileExtraTo.rateGameDismissedTime);
    if (attacksSinceDismissed >= Config.Globals.rateGameBattleCount) {
      Session.Instance.Queues.QueueCanvasUnique(ShowRateGamePrompt);
    }
  }
  
  public static void Show(TileWorld world){
    var dialog = Resources.Load("UI/dialogs/BattleResult");
		var resultScreen = RootUI.AddDialogPrefab<BattleResultScreen>(dialog);
		resultScreen.World = world;
    	
  }
  
  public override void CloseFromBackground(){
  }

  private static void ShowRateGamePrompt(CanvasHud hud)
  {
    Dictionary<string, Action> buttons = new Dictionary<string, Action>();
    buttons.Add(Lang.Tran("rate-game-cancel", "No, thanks!"), Session.Instance.Profile.DismissRateGame);
    buttons.Add(Lang.Tran("rate-game-confirm", "Sure!"), ()=>{
      Session.Instance.Profile.ConfirmRateGame();
      AppUtils.GoToRateGameURL();
    });
    BasicDialog.DialogData data = new BasicDialog.DialogData("title-headline-1");
    data.Title = Lang.Tran("rate-game-title", "Rate Us!");
    string headlineKey = "rate-game-headline-" + EnvironmentPrefs.environment;
    data.Headline = Lang.HasTran(headlineKey) ? Lang.Tran(headlineKey) : Lang.Tran("rate-game-headline", "Love Rival Kingdoms?");
    data.Body = Lang.Tran("rate-game-desc");
    data.Buttons = buttons;
    BasicDialog.Show(data);
  }

  public static void TryAskForPushNotification()
  {
  }

  private static void ShowAskForPushNotification(CanvasHud hud)
  {
    PushNotificationUtils.AskForPushNotification();
  }
  
  public void RepeatClicked() {
    Session.Instance.Scenes.GoToWorldSetup(World.Setup);
  }
}
