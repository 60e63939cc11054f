/*
 * Shows the result dialog after a battle and sends the player onward, either home, into a replay,
 * or into the troop XP sequence. Show loads the dialog prefab and gives it the battle's TileWorld.
 * Start then pauses that world, finds its BattleDirector, plays the win or loss audio, sets up the
 * buttons and rewards, and may queue a rate-the-game prompt. Show must set World before Start
 * runs, because most of Start is skipped when World is null. The replay and home handlers both
 * read the director that Start finds.
 */
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class PostBattleScreen : BaseDialog
{
	[SerializeField]
	private ButtonSymbol continueButton;

	[SerializeField]
	private ButtonSymbol replayButton;

	[SerializeField]
	private ButtonSymbol restartButton;

	[SerializeField]
	private BattleResultRewards rewardArea;

	[SerializeField]
	private PostBattleTroopXPGain TroopPrefab;

	[SerializeField]
	private SAPooledUITable TroopGrid;

	/// <summary>
	/// Battle world handed over by Show; Start, Replay, RepeatClicked and the XP path all read its
	/// Setup and components.
	/// </summary>
	private TileWorld World;

	private bool isShowingTroops;

	/// <summary>
	/// Looked up on World in Start; stays null when the world has no BattleDirector, which the
	/// checks in Start guard against.
	/// </summary>
	private BattleDirector director;

	[SerializeField]
	private GameObject ReadyTimeLabelPrefab;

	protected override void Start()
	{
		base.Start();
		// Unity calls Start after instantiation, so Show has already set World here. With no
		// world, only the restart button handling below runs.
		if (this.World != null)
		{
			this.World.Paused = true;
			if (WorldView.Current)
			{
				WorldView.Current.RevertTickRate();
			}
			this.director = this.World.FindComponent<BattleDirector>();
			// Campaign battles offer no replay, so the button is hidden here rather than only
			// disabled.
			if (this.World.Setup is CampaignWorldSetup && this.replayButton)
			{
				this.replayButton.gameObject.SetActive(false);
			}
			if (this.director != null)
			{
				// The sting follows DidUserOrAllyWin, while the push prompt and the recorded
				// result below use UserWon; these are separate checks.
				Sound.PostEvent((!this.director.DidUserOrAllyWin()) ? "battle_lost_sting" : "battle_won_sting", null, false);
			}
			if (Session.Exists && Session.Instance.Profile != null)
			{
				// Until the player switch keyed tutorialfinished exists, the replay button stays
				// visible but disabled.
				if (Config.Shared.GetPlayerSwitcheById("tutorialfinished") == null && this.replayButton)
				{
					this.replayButton.Disable();
				}
				base.StartCoroutine(this.ResultVoice());
			}
			this.TryShowRateGamePrompt();
			if (this.director != null && this.director.UserWon)
			{
				PostBattleScreen.TryAskForPushNotification();
			}
			if (this.rewardArea != null)
			{
				this.rewardArea.SetUpWon(this.director, false);
			}
			GameObjectUtils.SetActiveIfExists(this.TroopGrid, false);
			// The last battle result is recorded only when there is a BattleDirector and a session
			// profile, matching the null checks used above.
			if (this.director != null && Session.Exists && Session.Instance.Profile != null)
			{
				Session.Instance.Profile.Records.LastBattleWonInCurrentSession = this.director.UserWon;
			}
		}
		// Restart is hidden in every case, whether or not a world was set.
		if (restartButton != null)
		{
			restartButton.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Plays the voice line after the sting. On a win it first waits five seconds, then plays
	/// battle_victory. A loss plays battle_lost, unless the user retreated, in which case the
	/// default battle_retreat stays. Example: a retreat from a lost battle skips the wait and plays
	/// battle_retreat at once.
	/// </summary>
	private IEnumerator ResultVoice()
	{
		if (director.DidUserOrAllyWin())
		{
			yield return new WaitForSeconds(5f);
		}
		string sfxEvent = "battle_retreat";
		if (director.DidUserOrAllyWin())
		{
			sfxEvent = "battle_victory";
		}
		else if (!director.UserRetreated)
		{
			sfxEvent = "battle_lost";
		}
		FactionUtils.PostSoundEvent(sfxEvent, true);
		yield break;
	}

	public void BackgroundTapped()
	{
		Debug.Log("skipping");
	}

	/// <summary>
	/// A defending user is sent to the battle log dialog instead of straight into a replay of this
	/// world.
	/// </summary>
	public void ReplayClicked()
	{
		if (this.director.UserOnDefense)
		{
			BattleLogDialog.Show(true);
		}
		else
		{
			this.Replay();
		}
	}

	/// <summary>
	/// Builds a replay of this battle from the recorded inputs; without an InputRecorder on the
	/// world the click does nothing. The defender's troop levels are snapshotted only when the
	/// defender has a profile with troops; otherwise the replay gets null for them.
	/// </summary>
	private void Replay()
	{
		InputRecorder inputRecorder = this.World.FindComponent<InputRecorder>();
		if (inputRecorder != null)
		{
			BattleResultTO battleResultTO = new BattleResultTO();
			inputRecorder.PopulateToTO(battleResultTO);
			TroopLevelsTO troopsTO = null;
			if (this.World.Setup.Defender != null && this.World.Setup.Defender.Profile != null && this.World.Setup.Defender.Profile.Troops != null)
			{
				troopsTO = this.World.Setup.Defender.Profile.Troops.PopulateToTroopTO();
			}
			ReplayWorldSetup replayWorldSetup = new ReplayWorldSetup(this.World.Setup.Layout, battleResultTO, troopsTO);
			// Replaying a replay copies the existing replay settings across. A first replay
			// instead starts immediately and, if cancelled, makes this world primary again and
			// reopens either the XP dialog or this screen.
			if (this.World.Setup is ReplayWorldSetup)
			{
				(this.World.Setup as ReplayWorldSetup).CopyTo(replayWorldSetup);
			}
			else
			{
				replayWorldSetup.ImmediateReplay = true;
				TileWorld finalWorld = this.World;
				replayWorldSetup.CancelledReplayOverride = delegate
				{
					TileWorld.Primary = this.World;
					// The XP dialog opens only for an attacking user whose battle gave XP;
					// otherwise the result screen is shown again for the same world.
					if (this.director != null && this.director.UserOnAttack && TileWorldUtils.BattleGaveXP(this.World))
					{
						PostBattleXPDialog.Show(finalWorld);
					}
					else
					{
						PostBattleScreen.Show(finalWorld);
					}
				};
			}
			Session.Instance.Scenes.GoToWorldSetup(replayWorldSetup, null, null);
		}
	}

	/// <summary>
	/// After a won PVP contest battle, the defender is compared by clide with the last node of the
	/// alliance's war progress. On a match, the king defeated dialog is shown first, and its Ended
	/// callback continues into the usual XP-or-home step. All other cases go straight to that step.
	/// </summary>
	public void HomeClicked()
	{
		if (this.director.Setup is PVPWorldSetup)
		{
			PVPWorldSetup pVPWorldSetup = (PVPWorldSetup)this.director.Setup;
			if (this.director.UserWon && !string.IsNullOrEmpty(pVPWorldSetup.ContestNodeId))
			{
				WarProgressItemTO progressOfAlliance = Session.Instance.Contests.War.GetProgressOfAlliance(Session.Instance.Profile.Alliance.Id);
				WarNodeTO warNodeTO = progressOfAlliance.nodes[progressOfAlliance.nodes.Length - 1];
				if (pVPWorldSetup.Defender.Clide == warNodeTO.clide)
				{
					KingDefeatedDialog kingDefeatedDialog = KingDefeatedDialog.CreateDialog(pVPWorldSetup.Defender);
					kingDefeatedDialog.Ended = new Action(this.ShowPostBattleXpSequenceOrGoHome);
					return;
				}
			}
		}
		this.ShowPostBattleXpSequenceOrGoHome();
	}

	/// <summary>
	/// Looks the director up on World again instead of using the field. The XP dialog opens only
	/// for an attack that was the original battle or its replay and that gave XP; otherwise this
	/// screen closes and the primary world's session ends.
	/// </summary>
	private void ShowPostBattleXpSequenceOrGoHome()
	{
		BattleDirector battleDirector = this.World.FindComponent<BattleDirector>();
		if (battleDirector != null && battleDirector.UserOnAttack && this.World.Setup.IsOriginalBattleOrReplay() && TileWorldUtils.BattleGaveXP(this.World))
		{
			PostBattleXPDialog.Show(this.World);
		}
		else
		{
			this.Close();
			TileWorld.Primary.WorldSession.OnEndOfSession();
		}
	}

	/// <summary>
	/// Queues the rating prompt only when all five checks pass: the user won, a rating URL exists,
	/// castle level is at least rateGameCastleLevel, the game is not yet rated, and attacks since
	/// rateGameDismissedTime reach rateGameBattleCount. Example: with a required count of 3 and two
	/// attacks since dismissal, nothing is queued.
	/// </summary>
	private void TryShowRateGamePrompt()
	{
		UserProfile profile = Session.Instance.Profile;
		bool userWon = this.director != null && this.director.UserWon;
		bool hasRateGameUrl = AppUtils.HasRateGameURL();
		bool alreadyRated = profile.HasAlreadyRatedGame();
		int attackCountSinceTime = profile.Records.GetAttackCountSinceTime(profile.profileExtraTo.rateGameDismissedTime);
		Logger.LogCh("prompts", new object[]
		{
			string.Concat(new object[]
			{
				"Rate game prompt: Did user win? ",
				userWon,
				", Is there a rate game URL? ",
				hasRateGameUrl,
				", Has the user not already rated the game? ",
				!alreadyRated,
				", Castle level is ",
				profile.CastleLevel,
				" and required is ",
				Config.Globals.rateGameCastleLevel,
				", Attack count is ",
				attackCountSinceTime,
				" and expected is ",
				Config.Globals.rateGameBattleCount
			})
		});
		if (!userWon || !hasRateGameUrl || profile.CastleLevel < Config.Globals.rateGameCastleLevel || alreadyRated || attackCountSinceTime < Config.Globals.rateGameBattleCount)
		{
			Logger.LogCh("prompts", new object[]
			{
				"Criteria are not met to show rate game prompt"
			});
		}
		else
		{
			Logger.LogCh("prompts", new object[]
			{
				"Criteria are met to show rate game prompt - queuein dialog for return to canvas"
			});
			// The prompt is not shown now but handed to the canvas queue as a unique entry, to run
			// with the CanvasHud later.
			Session.Instance.Queues.QueueCanvasUnique(new Action<CanvasHud>(PostBattleScreen.ShowRateGamePrompt));
		}
	}

	/// <summary>
	/// The empty override means the base handling for background taps does not run on this screen.
	/// </summary>
	public override void CloseFromBackground()
	{
	}

	/// <summary>
	/// Loads the PostBattle prefab from Resources, adds it as a dialog and sets World, which Start
	/// reads afterwards.
	/// </summary>
	public static void Show(TileWorld world)
	{
		BattleResultTO battleResultTO = world.Setup.PopulateToBattleResult(world);
		UnityEngine.Object original = Resources.Load("UI/dialogs/PostBattle");
		PostBattleScreen postBattleScreen = RootUI.AddDialogPrefab<PostBattleScreen>(original);
		postBattleScreen.World = world;
	}

	/// <summary>
	/// For each container in the background troop view that holds a troop, instantiates a
	/// ready-time label under this dialog. It resets the label's local transform and binds a
	/// TroopReadyTimeTrackingUI to that container and to the view's camera.
	/// </summary>
	private void SetupReturnTime()
	{
		List<Troop3DContainer> activeTroopContainers = DialogBackgroundSceneView<TroopSelectView>.Instance.GetActiveTroopContainers();
		int trackedCount = 0;
		foreach (Troop3DContainer troopContainer in activeTroopContainers)
		{
			if (troopContainer.HasTroop)
			{
				GameObject readyTimeLabel = ResourceLoader.Instantiate(this.ReadyTimeLabelPrefab) as GameObject;
				readyTimeLabel.transform.parent = base.transform;
				readyTimeLabel.transform.localPosition = Vector3.zero;
				readyTimeLabel.transform.localRotation = Quaternion.identity;
				readyTimeLabel.transform.localScale = Vector3.one;
				TroopReadyTimeTrackingUI troopReadyTimeTrackingUI = NGUITools.AddMissingComponent<TroopReadyTimeTrackingUI>(readyTimeLabel);
				troopReadyTimeTrackingUI.Setup(troopContainer, DialogBackgroundSceneView<TroopSelectView>.Instance.GetCamera());
				trackedCount++;
			}
		}
	}

	/// <summary>
	/// Builds the rating dialog with two buttons. Decline calls DismissRateGame; accept calls
	/// ConfirmRateGame and then opens the rating URL.
	/// </summary>
	private static void ShowRateGamePrompt(CanvasHud hud)
	{
		Dictionary<string, System.Action> buttons = new Dictionary<string, System.Action>();
		buttons.Add(Lang.Tran("rate-game-cancel", "No, thanks!"), new System.Action(Session.Instance.Profile.DismissRateGame));
		buttons.Add(Lang.Tran("rate-game-confirm", "Sure!"), delegate
		{
			Session.Instance.Profile.ConfirmRateGame();
			AppUtils.GoToRateGameURL();
		});
		string id = "title-headline-1";
		BasicDialog.DialogData dialogData = new BasicDialog.DialogData(id);
		dialogData.Title = Lang.Tran("rate-game-title", "Rate Us!");
		string headlineKey = "rate-game-headline-" + EnvironmentPrefs.environment;
		// An environment-specific headline key is used when it has a translation; otherwise the
		// generic headline and its fallback text are used.
		dialogData.Headline = ((!Lang.HasTran(headlineKey)) ? Lang.Tran("rate-game-headline", "Love Rival Kingdoms?") : Lang.Tran(headlineKey, null));
		dialogData.Body = Lang.Tran("rate-game-desc", null);
		dialogData.Buttons = buttons;
		BasicDialog.Show(dialogData);
	}

	public static void TryAskForPushNotification()
	{
	}

	private static void ShowAskForPushNotification(CanvasHud hud)
	{
		PushNotificationUtils.AskForPushNotification();
	}

	/// <summary>
	/// Reloads the same world setup object, whereas Replay builds a new ReplayWorldSetup.
	/// </summary>
	public void RepeatClicked()
	{
		Session.Instance.Scenes.GoToWorldSetup(this.World.Setup, null, null);
	}
}
