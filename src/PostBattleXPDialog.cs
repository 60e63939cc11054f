/*
 * Plays the post-battle troop XP sequence in a 3D background view, then ends the world session and
 * closes. Show loads the background prefab behind a transition, adds the dialog and sets world.
 * Start then waits for the fade-in, builds the battle result and queues each troop's XP entry.
 * Each entry runs through ShowTroopXP, and the TroopXP widget's OnFinishedUpdate event calls
 * ProcessQueue for the next one, until the empty queue starts WaitAndClose. Holding the mouse
 * button speeds up waits and animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using wgr = com.torvinex.wolf.requirements;

public class PostBattleXPDialog : BaseDialog
{
	[SerializeField]
	private float DelayBeforeFirstTroop = 0.5f;

	[SerializeField]
	private float DelayBetweenTroops = 2f;

	[SerializeField]
	private float DelayAfterLastTroop = 4f;

	/// <summary>
	/// Multiplier on elapsed time in WaitLogic while the button is held; with 2, a 2 second wait
	/// ends after about 1 second of holding.
	/// </summary>
	[SerializeField]
	private float DelayBetweenTroopsFastForwardScale = 2f;

	[SerializeField]
	private PostBattleTroopXPGain TroopXP;

	[SerializeField]
	private UILabel XPRecieved;

	[SerializeField]
	private float FastForwardAnimationSpeed = 3f;

	public System.Action OnConfirm;

	/// <summary>
	/// Pending troop entries, filled once in SetupTroops and taken one at a time by ProcessQueue.
	/// </summary>
	private Queue<TroopExperienceEarnedTO> XPQueue;

	/// <summary>
	/// Set when the queue runs empty; from then on a click in Update sets finished without waiting
	/// out WaitAndClose.
	/// </summary>
	private bool hasFinishedSequence;

	private bool finished;

	private BattleResultTO battleResult;

	/// <summary>
	/// Until DoSetup sets this, Update does nothing and ConfirmSelectionIfLegal refuses to close.
	/// </summary>
	private bool finishedSetup;

	public bool Confirmed { get; private set; }

	/// <summary>
	/// The single container from the background view, reused for every troop in turn.
	/// </summary>
	private Troop3DContainer trackedTroopContainer;

	public TileWorld world;

	private bool isPressing;

	protected override void Start()
	{
		base.Start();
		Setup();
	}

	private void Setup()
	{
		base.StartCoroutine(DoSetup());
	}

	/// <summary>
	/// Subscribes ProcessQueue before any troop starts, so each completed update chains to the
	/// next. The transition lock is held for the whole setup; the loop yields one frame, then waits
	/// while the transition is still fading in. The XP label shows only the first entry's xpEarned
	/// and is hidden when that is zero or there are no entries.
	/// </summary>
	private IEnumerator DoSetup()
	{
		TroopXP.OnFinishedUpdate += ProcessQueue;
		Transition.Lock lockTransition = Transition.Show(TransitionType.UiScene);
		yield return null;
		while (Transition.State == TranstionState.FadingIn)
		{
			yield return null;
		}

		int xp = 0;
		if (world != null)
		{
			world.Paused = true;
			if (WorldView.Current)
			{
				WorldView.Current.RevertTickRate();
			}
			var director = world.FindComponent<BattleDirector>();
			battleResult = director.Setup.PopulateToBattleResult(director.World);
			TroopExperienceEarnedTO[] xpEarned = battleResult.troopsExperienceEarned;
			if (xpEarned.Length > 0)
			{
				xp = xpEarned[0].xpEarned;
				SetupTroops(xpEarned, director.UserWon);
			}
		}
		GameObjectUtils.SetActiveIfExists(XPRecieved, xp > 0);
		if (XPRecieved != null)
		{
			var replacements = new Dictionary<string, string>();
			replacements["xp"] = xp.ToString();
			XPRecieved.text = Lang.Tran("xp-recieved", replacements, "+[xp] Experience Recieved");
		}
		lockTransition.Release();
		finishedSetup = true;
	}

	public void OnDestroy()
	{
	}

	/// <summary>
	/// Destroys the shared background troop view, if present, before the base close.
	/// </summary>
	public override void Close()
	{
		if (DialogBackgroundSceneView<TroopSelectView>.Instance != null)
		{
			DialogBackgroundSceneView<TroopSelectView>.Instance.DestroyInstance();
		}
		base.Close();
	}

	private void ConfirmSelection()
	{
	}

	/// <summary>
	/// Ignored until setup has finished; after that it detaches from the TroopXP event and closes.
	/// </summary>
	public void ConfirmSelectionIfLegal()
	{
		if (finishedSetup)
		{
			ClearQueue();
			Close();
		}
	}

	/// <summary>
	/// Loads the post-battle troop view prefab asynchronously with a transition and ensures the
	/// background scene view from it. It then adds the dialog and passes in the world, which Start
	/// and DoSetup read afterwards.
	/// </summary>
	public static void Show(TileWorld world)
	{
		ResourceLoader.Instance.LoadAsyncWithTransition(
			(config) => config.uiConfig.postBattleTroopView, 
			(backgroundPrefab) =>
			{
				DialogBackgroundSceneView<TroopSelectView>.Ensure(backgroundPrefab as GameObject, true);
				var resource = ResourceLoader.Instance.Load("UI/PostBattleXPDialog");
				var dialog = RootUI.AddDialogPrefab<PostBattleXPDialog>(resource);
				dialog.world = world;
			});
	}

	public override void CloseFromBackground()
	{
	}

	/// <summary>
	/// Handler for TroopXP finishing one troop; later troops wait DelayBetweenTroops, while the
	/// first uses DelayBeforeFirstTroop.
	/// </summary>
	private void ProcessQueue(PostBattleTroopXPGain item)
	{
		ProcessQueue(DelayBetweenTroops);
	}

	/// <summary>
	/// Dequeues one entry and starts its display after the delay; with nothing left, it starts the
	/// final wait and marks the sequence finished. Example: two entries give two displays, then
	/// WaitAndClose.
	/// </summary>
	private void ProcessQueue(float delay)
	{
		if (XPQueue != null && XPQueue.Count > 0)
		{
			var troop = XPQueue.Dequeue();
			StartCoroutine(this.ShowTroopXP(trackedTroopContainer, troop, delay));
		}
		else
		{
			StartCoroutine(WaitAndClose());
			hasFinishedSequence = true;
		}
	}

	/// <summary>
	/// Ends only when the delay has elapsed in unscaled time and the container, if any, is idling.
	/// Held input scales each frame's time: with delay 2 and scale 2, holding throughout ends it
	/// after about 1 second. Unscaled time keeps the wait running even when timeScale is zero.
	/// </summary>
	private IEnumerator WaitLogic(Troop3DContainer container, float delay)
	{
		float t = 0.0f;
		while (t < delay || (container != null && !container.IsIdling))
		{
			t += isPressing ? (Time.unscaledDeltaTime * DelayBetweenTroopsFastForwardScale) : Time.unscaledDeltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// After DelayAfterLastTroop and an idle container, sets finished so that the next Update ends
	/// the session.
	/// </summary>
	private IEnumerator WaitAndClose()
	{
		yield return StartCoroutine(WaitLogic(trackedTroopContainer, DelayAfterLastTroop));
		finished = true;
		yield break;
	}

	/// <summary>
	/// After the wait, swaps in the troop's model and points TroopXP at the container. It then
	/// starts the XP update from the first pre-battle level entry with the same troopId. When that
	/// update completes, OnFinishedUpdate continues the queue.
	/// </summary>
	private IEnumerator ShowTroopXP(Troop3DContainer container, TroopExperienceEarnedTO troop, float delay)
	{
		yield return StartCoroutine(WaitLogic(container, delay));

		container.Setup(Config.Shared.GetTroopById(troop.troopId), false, false);
		TroopXP.Troop3DContainer = container;
		TroopXP.Setup(world.BattleDirector.PreBattleTroopLevels.Find(a => a.troopId == troop.troopId), troop.xpEarned, true);
		TroopXP.StartUpdate();
	}

	/// <summary>
	/// Unsubscribing here stops a TroopXP update that completes during closing from starting
	/// another troop.
	/// </summary>
	private void ClearQueue()
	{
		if(XPQueue != null && XPQueue.Count > 0)
		{
			XPQueue.Dequeue();
		}
		TroopXP.OnFinishedUpdate -= ProcessQueue;
	}

	/// <summary>
	/// Sets up the background view with one slot and takes its first container. An empty tap
	/// intercept means taps on the model do nothing. Upgrade checks are queued to run outside
	/// battle rather than now. finished starts true only when troops is empty.
	/// </summary>
	private void SetupTroops(TroopExperienceEarnedTO[] troops, bool victory)
	{
		DialogBackgroundSceneView<TroopSelectView>.Instance.SetUp(1);
		trackedTroopContainer = DialogBackgroundSceneView<TroopSelectView>.Instance.GetActiveTroopContainers()[0];
		var troopTemplate = Config.Shared.GetTroopById(troops[0].troopId);
		trackedTroopContainer.TapIntercept = () => { };
		trackedTroopContainer.Setup(troopTemplate, false, false);

		if (troops.Length > 0 && XPQueue == null)
		{
			XPQueue = new Queue<TroopExperienceEarnedTO>();
			foreach (var troop in troops)
			{
				XPQueue.Enqueue(troop);
			}
		}

		Action queueCommandsFromBattle = () =>
		{
			bool hasQueuedWorkshopPrompt = false;

			// The flag returned by each TryUpgrade call is passed into the next one.
			foreach (var troop in troops)
			{
				if (Session.HasProfile && Session.Instance.Profile.Troops != null)
				{
					TroopLevelTO ownedTroop = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(troop.troopId, true, true);
					if (ownedTroop != null)
					{
						hasQueuedWorkshopPrompt = TryUpgrade(ownedTroop, hasQueuedWorkshopPrompt);
					}
				}
			}
		};
		Session.Instance.Queues.QueueNonBattle(queueCommandsFromBattle);

		finished = troops.Length == 0;

		ProcessQueue(DelayBeforeFirstTroop);

		// When the return-time prototype is on, each troop that has a template is reported as
		// deployed.
		if (TroopReturnTimePrototype.IsReturnTimeEnabled())
		{
			foreach(var currentTroop in troops)
			{
				string templateId = currentTroop.troopId;
				com.torvinex.wolf.config.TroopTemplate currentTemplate = Config.Shared.GetTroopById(templateId);
				if(currentTemplate != null)
				{
					TroopReturnTimePrototype.OnDeployTroop(currentTemplate);
				}
			}
		}
	}

	/// <summary>
	/// Acts only when the owned troop's xp meets the next level's xpRequired. A next level with no
	/// troopStage is upgraded instantly once its requirements pass, and a workshop prompt is then
	/// considered if the following level is staged and no stage has started. A staged next level
	/// only considers the workshop prompt. Example: xp 120 against an xpRequired of 100, with no
	/// stage, queues an instant upgrade.
	/// </summary>
	public bool TryUpgrade(TroopLevelTO ownedTroop, bool hasQueuedWorkshopPrompt)
	{
		TroopTemplate nextLevelTroop;
		if (ownedTroop != null)
		{
			TroopTemplate currentLevel = TroopUtils.GetTemplate(ownedTroop);
			nextLevelTroop = TroopUtils.GetNextLevel(currentLevel);
			if (nextLevelTroop != null)
			{
				if (nextLevelTroop.xpRequired <= ownedTroop.xp)
				{
					if (nextLevelTroop.troopStage == null)
					{
						BasePredicate troopPredicate = Requirements.GetTroopPredicate(nextLevelTroop, Session.Instance.Profile, true);
						Requirements.Eval(troopPredicate, null).Act(delegate (RequirementActionResult result)
						{
							if (result.Success)
							{
								TroopTemplate troopTemplate = TroopUtils.GetTemplate(ownedTroop);
								if (troopTemplate != null)
								{
									comms.UpgradeTroopInstantCommand.CreateAndEnqueue(ownedTroop, battleResult);
									if (!hasQueuedWorkshopPrompt)
									{
										TroopTemplate template = TroopUtils.GetTemplate(ownedTroop);
										if (template != null)
										{
											TroopTemplate nextLevel = TroopUtils.GetNextLevel(template);
											if (nextLevel != null && nextLevel.troopStage != null && ownedTroop.upgradeStageStartTime == 0L)
											{
												hasQueuedWorkshopPrompt = WorkshopPrompt.ConsiderShowing(currentLevel);
											}
										}
									}
								}
							}
						});
					}
					else if (ownedTroop.upgradeStageStartTime == 0L && !hasQueuedWorkshopPrompt)
					{
						hasQueuedWorkshopPrompt = WorkshopPrompt.ConsiderShowing(currentLevel);
					}
				}
			}
		}
		return hasQueuedWorkshopPrompt;
	}

	/// <summary>
	/// Does nothing, not even the base update, until setup finishes. Mouse button 0 down and up set
	/// the held state, which drives the container's animation speed and TroopXP's fast forward.
	/// </summary>
	protected override void Update()
	{
		if (!this.finishedSetup)
		{
			return;
		}
		base.Update();
		if (Input.GetMouseButtonDown(0))
		{
			isPressing = true;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			isPressing = false;
		}

		if(trackedTroopContainer != null)
		{
			trackedTroopContainer.SetSpeed(isPressing ? FastForwardAnimationSpeed : 1.0f);
		}

		if(TroopXP != null)
		{
			TroopXP.SetFastForward(isPressing);
		}

		// After the sequence ends, a click skips the rest of the WaitAndClose delay.
		if (hasFinishedSequence && Input.GetMouseButtonDown(0))
		{
			finished = true;
		}

		if (finished)
		{
			if (trackedTroopContainer != null)
			{
				trackedTroopContainer.SetSpeed(1.0f);
			}
			// Resets the speed and stops pending waits before ending the primary world's session
			// and closing.
			StopAllCoroutines();

			TileWorld.Primary.WorldSession.OnEndOfSession();
			ConfirmSelectionIfLegal();
		}
	}
}
