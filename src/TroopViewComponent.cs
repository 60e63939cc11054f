using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using com.torvinex.wolf.config;

/// <summary>
/// Disable behaviors depending on the world's paused state
/// </summary>
public sealed class TroopViewComponent : ViewComponent
{
	[SerializeField]
	private Transform scaleNode;

	[SerializeField]
	private float destroyDelayOnDeath = -1.0f;

	[SerializeField]
	private float LerpFallbackFactor = 0.25f;

	[SerializeField]
	private float OrientationLerpRotationFactor = 0.125f;


	public const string SFX_ASC = "change_asc";
	public const string SFX_DES = "change_des";
	public const string SFX_BEAM_UP = "beam_up";


	bool spawningState = false;

	// Used for local rescale, because SetActiveSubView overdraws the changes
	private Vector3 originalScale;

	private Transform Transform;

	// Keep track of the already used damage nodes
	private HashSet<GameObject> occupiedDamageNodes;

	// Used to play the death animation the first time a unit dies
	private bool deathPlayed = false;

	#region SubViews and helpers

	// The default model
	public TroopSubViewComponent MainSubView;

	//The changed form model - aka Alt Form
	public TroopSubViewComponent AltSubView;

	//Technique tap vars related to highlighting the proper troops
	TechniqueTapController tapController;

	GameObject troopOverlay;
	bool prevShow;

	public TroopSubViewComponent activeSubView { get; private set; }

	#endregion

	#region EntityDeath Data

	// Location that the beam up effect will track - will get scaled smaller while beaming up
	private GameObject deathTransformFollow;

	// Finishing death effect that spawns in - spins and then shrinks away
	private GameObject deathOverlay;

	private SpeechBubble activeSpeechBubble;

	// Used to hide the troop and stop tracking it
	private bool fullyDead = false;

	// Used to make go through rocks for pve battles
	private bool shouldTraverseRocks = false;

	private GameObject defensiveTroopMarker;

	#endregion

	public override bool Removable {
		get	{ return !(base.Entity != null) || base.Entity.Status.Alive; }
	}

	private void Awake() {

		if (MainSubView == null) {
			Logger.Warn("No main sub view component on " + gameObject);
			MainSubView = gameObject.AddComponent<TroopSubViewComponent>();
		}
		SetActiveSubview(true);
		this.Transform = base.transform;
		if (this.scaleNode == null)
		{
			this.scaleNode = base.transform;
		}
		this.originalScale = this.scaleNode.localScale;

		if (GameFeatures.Instance.Canvas_TroopsTraverseRocks && (WorldView.Current != null) && (WorldView.Current.World != null)
			&& (WorldView.Current.World.Setup != null) && (WorldView.Current.World.Setup.IsPeaceful)) {
			shouldTraverseRocks = true;
		}
	}

	public void SetAnimationParameter(string paramName, bool value) {
		if (activeSubView && activeSubView.modelAnimator)
			activeSubView.modelAnimator.SetBoolIfExists(paramName, value);
	}

	public void SetAnimationTrigger(string paramName) {
		if (activeSubView && activeSubView.modelAnimator) {
			activeSubView.modelAnimator.SetTriggerIfExists(paramName);
		}
	}

	/// <summary>
	/// IsInAltForm is passed where SetActiveSubview expects "main", so each call swaps to the other
	/// form.
	/// </summary>
	public void ToggleActiveSubview(bool playSound) {
		SetActiveSubview(IsInAltForm, playSound);
	}

	internal void SetActiveSubview(bool main, bool playSound = false) {
		// _altForm is set from the request even when there is no AltSubView and the main view is
		// shown instead.
		_altForm = !main;
		TroopSubViewComponent oldSubView = activeSubView; //For now let's just cache which was the active subview we have
		if (activeSubView != null) {
			activeSubView.StopVFX();
		}
		if (!main && AltSubView != null) {
			activeSubView = AltSubView;
		} else {
			activeSubView = MainSubView;
		}
		if (activeSubView != null) {
			if (oldSubView != null) {
				// The new form takes over the old form's facing so the switch does not visibly
				// turn the model.
				activeSubView.transform.localRotation = oldSubView.transform.localRotation;
			}
			activeSubView.StartVFX();
		}

		// Both views get an explicit active state, so exactly one of them is visible after the
		// switch.
		MainSubView.SetActiveIfExists(activeSubView == MainSubView);
		AltSubView.SetActiveIfExists(activeSubView == AltSubView);
		if (MainSubView && MainSubView.modelAnimator)
			MainSubView.modelAnimator.SetBoolIfExists("invertChangeforms", false);
		if (AltSubView && AltSubView.modelAnimator)
			AltSubView.modelAnimator.SetBoolIfExists("invertChangeforms", true);

	}

	public override void OnInit()
	{
		// While spawningState is set, Update leaves the rotation alone until the entity is no
		// longer busy.
		spawningState = true;

		// Track whether we've already used a damage node
		occupiedDamageNodes = new HashSet<GameObject>();

		Entity.World.PauseChanged += HandlePauseChanged;

		if (GameFeatures.Instance.Display_BattleEffects) {
			Entity.Status.ReceivedAttack += HandleReceivedAttack;
		}

		if (Entity != null)
		{
			Transform.position = Entity.ProjectedViewPosition;

			Quaternion orientation = Entity.ProjectedViewOrientation;
			if (AppUtils.IsValid(orientation))
			{
				activeSubView.transform.rotation = orientation;
			}
			Entity.Status.HealthChanged += HandleHealthChanged;
		}

		// Pass the entity to the sub views
		if (MainSubView != null)
			MainSubView.SetEntity(Entity);
		if (AltSubView != null)
			AltSubView.SetEntity(Entity);

		TroopTemplate troopTemplate = Entity.TemplateAsTroop;
		if (troopTemplate != null && TroopUtils.GetView(troopTemplate)!= null)
		{
			scaleNode.localScale = originalScale*TroopUtils.GetView(troopTemplate).scaleFactor;
			//Set up VFX
			if (MainSubView != null)
				MainSubView.SetVFXSet(TroopUtils.GetMainVFXSet(troopTemplate), activeSubView == MainSubView);
			if (AltSubView != null)
				AltSubView.SetVFXSet(TroopUtils.GetAltVFXSet(troopTemplate), activeSubView == AltSubView);
		}

		//Setup form changing
		if (Entity.FormChange != null) {
			Entity.FormChange.CanChangeForm = CanChangeForm(Entity.TemplateAsTroop);
			Entity.FormChange.ChangedForm += HandleChangedForm;
		}

		//Get the component for any tap UI handling needed
		tapController = RootUI.Instance.GetComponentInChildren<TechniqueTapController>();

		// Setup troop speech bubbles

		if ((Entity.TemplateAsTroop.troopUpgradePath != null) && (Entity.TemplateAsTroop.troopUpgradePath.troopIdentity != null) && (Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.personality != null)) {

			TroopPersonalityTemplate personality = Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.personality;

			SpeechBubbleGroupTemplate[] speechBubbles = personality.speechBubbleGroups;
			foreach  (SpeechBubbleGroupTemplate sbgt in speechBubbles) { //editor is adding in empty entries for some reason

				if (sbgt.trigger != null) {
					// Canvas triggers are registered in peaceful worlds when the trigger's canvas
					// flag equals whether the user owner is the user player. Battle triggers are
					// registered when the battle flag equals whether the world is not peaceful.
					if (((Entity.World.Owners.UserOwner != null && Entity.World.Owners.UserOwner.IsUserPlayer()) == sbgt.trigger.canvas && Entity.World.Setup.IsPeaceful)
						|| (!Entity.World.Setup.IsPeaceful == sbgt.trigger.battle)) {
						Entity.World.Triggers.AddTrigger(ShowSpeechBubble, sbgt.trigger.events, sbgt);
					}
				}
			}
		}

		if (Entity != null && Entity.World != null && Entity.World.Setup != null && !Entity.World.Setup.IsPeaceful && Entity.Owner != null && Entity.Owner.Faction != null && Entity.Owner == Entity.World.DefensiveOwner) {
			UnityAsset markerAsset = Entity.Owner.Faction.defensiveTroopMarker;
			if (markerAsset != null) {
				UnityEngine.Object prefab = ResourceLoader.Instance.Load(markerAsset);
				if (prefab) {
					defensiveTroopMarker = Instantiate(prefab) as GameObject;
					defensiveTroopMarker.transform.SetParent(transform);
					defensiveTroopMarker.transform.localPosition = Vector3.zero;
				}
			}
		}

	}

	private void ShowSpeechBubble(WorldEvent worldEvent, object context) {
		// Only one bubble is shown at a time, and none once the entity is removed or dead.
		if (this != null && Entity != null && !Entity.IsRemoved && Entity.Status.Alive && activeSpeechBubble == null) { //Don't show speech bubbles when the entity is killed so as to leave a clean scene
			//check for a particular call when we've just gone back from battle to be sure we don't show speech bubbles in other situations, for instance when reloading the canvas
			if ((worldEvent as WorldBackFromBattleEvent) != null) {
				CanvasTroopNav ctn = Entity.FindComponent<CanvasTroopNav>();
				if (ctn == null || ctn.IsBackFromBattle == false) {
					return;
				}
			}
		
			activeSpeechBubble = Session.Instance.SpeechBubbles.TryShow(context as SpeechBubbleGroupTemplate, transform);

		}
	}

	private void HandleHealthChanged(EntityStatus status) {
		// if depleted health has reached value for effect, activate it.

		VFXSetTemplate vfxSet = TroopUtils.GetMainVFXSet(status.TemplateAsTroop);
		if (vfxSet == null || vfxSet.vfx == null)
			return;

		// The threshold index pairs each health threshold with the damage node of the same index.
		// It has to advance for every threshold, including those not yet crossed, or the later
		// nodes would shift.
		int thresholdIndex = 0; //for tracking what damagenode should be used; must increment thresholdindex even when not a damagenode
		// Every threshold above the current health ratio is handled on each health change. Once a
		// node has spawned its effect it stays in occupiedDamageNodes, so an effect is never
		// spawned twice, even after healing.
		foreach (float thresholdValue in Config.Globals.vfxDamageHealthThresholds) {
			if (status.HealthRatio < thresholdValue) {
				VFXTemplate vfx = ArrayUtils.Find(vfxSet.vfx, a => a.vfxType == VFXNodeType.Damage);
				if (vfx != null && vfx.vfxEffect != null) {
					//Try to fetch damage Node Holder if it's set and if not, use this gameobject instead

					ICollection<GameObject> nodeholder = (MainSubView.VFXNodeHolder != null) ? MainSubView.VFXNodeHolder.FxNodes : null;
					GameObject nodeObject = nodeholder.GetNodeOfType(VFXNodeType.Damage, thresholdIndex);


					//Only spawn em when we havn't used their paired node
					if (nodeObject != null && !occupiedDamageNodes.Contains(nodeObject)) {
						UnityEngine.Object prefab = ResourceLoader.Instance.Load(vfx.vfxEffect);
						if (prefab) {
							GameObject newObject = Instantiate(prefab, nodeObject.transform.position, nodeObject.transform.rotation) as GameObject;
							newObject.transform.SetParent(nodeObject.transform);
							occupiedDamageNodes.Add(nodeObject);
						}
					}
				}
			}
			thresholdIndex++;
		}
	}

	public override void OnRelease()
	{
		base.OnRelease();
		if (Entity != null)
		{
			Entity.Status.ReceivedAttack -= HandleReceivedAttack;
			Entity.World.PauseChanged -= HandlePauseChanged;
			Entity.Status.HealthChanged -= HandleHealthChanged;
			if (Entity.World != null) {
				Entity.World.Triggers.RemoveTrigger(ShowSpeechBubble);
			}

			if (Entity.FormChange != null) {
				Entity.FormChange.CanChangeForm = CanChangeForm(Entity.TemplateAsTroop);
				Entity.FormChange.ChangedForm -= HandleChangedForm;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Removed troops on shuttle navigation are destroyed right away; other removed troops stay
		// until their death handling moves them away.
		if (Entity != null && Entity.IsRemoved && Entity.Navigation is ShuttleNavigation) {
			Destroy(this.gameObject);
		} else if (Entity != null && !deathPlayed && !Entity.IsRemoved && !Entity.World.Paused) {
			UpdateFormChange(Time.deltaTime);
			Vector3 pos = Entity.ProjectedViewPosition;
			// moving is an exact comparison, so any leftover lerp distance still counts as moving
			// until the position matches exactly.
			bool moving = pos != Transform.position;
			Vector3 delta = pos - Transform.position;
			float distance = delta.sqrMagnitude;
			// The comparison is on the squared distance, so 25 means 5 world units. Closer gaps
			// ease in by LerpFallbackFactor each frame, and with 0.25 a 4 unit gap becomes 3 units
			// on the next frame. Larger jumps snap straight to the projected position.
			if (distance <= 25f)
			{
				Transform.position += delta * LerpFallbackFactor;
			}
			else
			{
				Transform.position = pos;
			}

			//rocky correction for summon attack
			if (shouldTraverseRocks) {
				// The ray starts one unit above the troop and reaches 5 units down, so only ground
				// from 1 above to 4 below is found. The troop is only ever raised onto it, never
				// lowered.
				Ray ray = new Ray(base.transform.position + Vector3.up, Vector3.down);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 5f)) {
					Vector3 posHit = hit.point;
					if (posHit.y > Transform.position.y)
					{
						Transform.position = new Vector3(Transform.position.x, posHit.y, Transform.position.z);
					}
				}
			}


			// While spawning, the rotation is left as set in OnInit until the status is no longer
			// busy with its abilities. From then on the troop follows the projected orientation.
			if (spawningState) {
				if (!Entity.Status.BusyFor(Entity.Abilities)) { 
					spawningState = false;
				}
			} else {
				Transform transform = activeSubView.transform;
				Quaternion orientation = Entity.ProjectedViewOrientation;
				if (AppUtils.IsValid(orientation))
				{
					// The dot product is taken against the root transform's rotation, while the
					// slerp and the assignment act on the active sub view. Under a dot of 0.95 the
					// rotation eases in by OrientationLerpRotationFactor per frame, otherwise it
					// snaps.
					if (Quaternion.Dot(Transform.rotation, orientation) < 0.95f)
					{
						orientation = Quaternion.Slerp(transform.rotation, orientation, OrientationLerpRotationFactor);
					}
					transform.rotation = orientation;
				}
			}
			
			activeSubView.UpdateVFX(moving);
			if (Entity.Navigation is ShuttleNavigation) {
				activeSubView.UpdateShuttleAnimation();
			} else {
				activeSubView.UpdateAnimation();
			}
			
			if (GameFeatures.Instance.TechniqueTap_HighlightTroopWhenReady)
				UpdateTechniqueReadyVisualisation (pos);
		}

		if (Entity != null && Entity.World.DefensiveOwner == Entity.Owner && Entity.Abilities.Busy && !hasTriggeredFightCam) {
			WorldView.Current.Camera.StartFollowingEntityForTroopDefence(Entity);
			hasTriggeredFightCam = true;
		}

		//Update beam up effect to track the base of the troop
		if (deathOverlay != null && deathTransformFollow != null && !fullyDead) {
			deathOverlay.transform.position = deathTransformFollow.transform.position;
		}

	}

	//Show / hide the highlighter above the troop when they are ready to deploy
	private void UpdateTechniqueReadyVisualisation(Vector3 pos) {
		bool show = false;
		if (Entity != null
		    && Entity.Status.Alive
		    && Entity.World != null
		    && Entity.World.AttackerState != null
		    && Entity.Owner == Entity.World.OffensiveOwner
		    && tapController != null) {
			
			//Show when:

			//enough mana
			show = Entity.World.AttackerState.HasEnoughManaForTechnique(Entity);

			//no current selection
			show = show && (tapController.GetSelectedTroop() == null);

			//deploying is facilitated (i.e. not back at hq, timeout expired, etc.)
			show = show && Entity.World.MayDeployTechnique();

			//be sure we're not hiding overlays right now
			show = show && (Entity.Navigation == null || !Entity.Navigation.ShoudlHideOverlay());

		}

		if (show) {
			if (troopOverlay == null && tapController != null) { //no troopOverlay object present, spawn one (but use the building overlay for now)
				GameObject troopOverlayPrefab = tapController.BuildingOverlayPrefab;

				if (troopOverlayPrefab != null) {
					troopOverlay = GameObject.Instantiate(troopOverlayPrefab);
				}
			}
			if (troopOverlay != null) {
				troopOverlay.transform.position = pos;
			}
			prevShow = true;
		} else {
			//delete the troopOverlay once
			if (prevShow) {
				prevShow = false;
				if (troopOverlay != null) {
					Destroy(troopOverlay);
					troopOverlay = null;
				}
			}
		}
	}

	private void HandlePauseChanged(bool paused)
	{
		if (AltSubView != null)
			AltSubView.Pause(paused);
		if (MainSubView != null)
			MainSubView.Pause(paused);
	}

	IEnumerator FallbackDeath() {
		activeSubView.StopAnimation();
		// The troop is tipped over 5 degrees per frame to 85 degrees, unless it is already lying
		// down.
		if (Transform.up.y > 0.1f)
		{
			Quaternion angle = Transform.localRotation;
			for (int amount = 0; amount < 90; amount = (amount + 5))
			{
				Transform.localRotation = (angle * Quaternion.AngleAxis((float)amount, new Vector3(-1f, 0f, 0f)));
				yield return null;
			}
		}

		//destroy defeated vfx, stop vfx
		if (troopOverlay != null) {
			Destroy(troopOverlay);
			troopOverlay = null;
		}
		if (defensiveTroopMarker != null) {
			Destroy(defensiveTroopMarker);
			defensiveTroopMarker = null;
		}
	}

	public override void OnKilled()
	{
		//Play Death
		base.OnKilled();

		activeSubView.OnKilled();
		// deathPlayed makes sure the death animation and removal timer start only once, and it
		// also stops the movement updates in Update.
		if (!deathPlayed)
		{
			if (activeSubView.modelAnimator)
				activeSubView.modelAnimator.SetBoolIfExists("Defeated", true);

			

			// A negative destroyDelayOnDeath means the delay is taken from the troop view's
			// deathRemovalDelay, and no removal happens when that is zero or less.
			if (destroyDelayOnDeath >= 0f)
			{
				StartCoroutine(DestroyDelayed(this.destroyDelayOnDeath));
			}
			else
			{
				TroopView tv = TroopUtils.GetView(Entity.TemplateAsTroop);
				if (tv != null && tv.deathRemovalDelay > 0)
				{
					StartCoroutine(DestroyDelayed(tv.deathRemovalDelay));
				}
			}
			deathPlayed = true;
		}


		//destroy defeated vfx, stop vfx
		if (troopOverlay != null) {
			Destroy(troopOverlay);
			troopOverlay = null;
		}
		if (defensiveTroopMarker != null) {
			Destroy(defensiveTroopMarker);
			defensiveTroopMarker = null;
		}
	}

	private IEnumerator DestroyDelayed(float delay) {

		//destroy defeated vfx, stop vfx
		if (troopOverlay != null) {
			Destroy(troopOverlay);
			troopOverlay = null;
		}
		if (defensiveTroopMarker != null) {
			Destroy(defensiveTroopMarker);
			defensiveTroopMarker = null;
		}

		//play troop removal vfx & grab the ground node
		TroopView tv = TroopUtils.GetView(Entity.TemplateAsTroop);
		if (tv != null && tv.deathRemovalOverlay != null)
		{

			if (activeSubView != null && activeSubView.VFXNodeHolder != null) {
				ICollection<GameObject> fxnodes = activeSubView.VFXNodeHolder.FxNodes;
				if (fxnodes != null) {
					foreach (GameObject node in fxnodes) {
						// The first node whose name starts with "fx_ground" is used as the follow
						// point for the removal effect; if there is none, the troop itself is
						// followed.
						if (node.name.StartsWith("fx_ground")) {
							deathTransformFollow = node;
							break;
						}
					}
				}
			}
			if (deathTransformFollow == null) {
				deathTransformFollow = gameObject;
			}


			Model effect = EntityModelFactory.Instance.GetModelForAsset(tv.deathRemovalOverlay, deathTransformFollow.transform.position);
			if (effect != null) {
				deathOverlay = effect.gameObject;
			}


			Sound.PostEvent(SFX_BEAM_UP);
		}

		
		//Wait for the vfx to finish
		yield return new WaitForSeconds(delay);
		
		// The troop is moved off screen instead of being destroyed. fullyDead stops the overlay
		// from following it there.
		fullyDead = true;
		Transform.position = Constants.OFFSCREEN_LOCATION;
	}

	private void HandleReceivedAttack(EntityStatus status, AttackData attackData) {
		if (attackData.Damage <= 0.0f) {
			return;
		}
		if (MainSubView != null) {
			MainSubView.ReceivedAttack(status, attackData);
		}
		const float ReceiveVFXCoolDown = 0.33f; //lower to show more vfx, but be careful not to show too much
		// Damage effects are throttled to at most one per 0.33 seconds per troop, but the main
		// view gets every attack with positive damage.
		if (Time.time - lastReceivedAttackTime <= ReceiveVFXCoolDown) {
			return;
		}
		lastReceivedAttackTime = Time.time;
		UnityAsset asset = Config.Shared.globals.troopDamage;
		if (asset != null && WorldViewFilter.TryTrigger(WorldVFXType.Attacked, 10))
		{
			Model model = EntityModelFactory.Instance.GetModelForAsset(asset, new Vector3?(TileViewUtils.ModelToView(attackData.Position)));
			if (model != null)
			{
				Attachment.AttachTo(model.gameObject, transform);
			}
		}
	}

	private bool hasTriggeredFightCam = false;
	private float lastReceivedAttackTime;

	private bool switchSubViewAfterChangeFormAnimation = false;
	private bool _altForm = false;

	public bool IsInAltForm {
		get { return _altForm; }
	}

	public float formChangeTime;

	public void UpdateFormChange(float deltaTime) {
		if (formChangeTime > 0) {
			if (GameFeatures.Instance.Technique_TickRateEnabled) {
				// With the tick rate feature on, the timer runs at real time divided by the tick
				// rate.
				formChangeTime -= deltaTime / GameFeatures.Instance.Technique_TickRate;
			} else {
				formChangeTime -= deltaTime;
			}
			if (formChangeTime <= 0 && switchSubViewAfterChangeFormAnimation) {
				SetActiveSubview(IsInAltForm);
			}
		}
	}
	private void HandleChangedForm(FormChangeTemplate template, bool toAltForm, bool forTechnique, bool forEntrance) {
		// A change to main while already in main still runs if a form change timer is running, so
		// an unfinished change animation is restarted.
		if (toAltForm != IsInAltForm || (!toAltForm && !IsInAltForm && formChangeTime > 0)){

			if (!activeSubView.ContainsTransformAnimations()) {
				SetActiveSubview(IsInAltForm);
			}
			// If the view has not been swapped yet, UpdateFormChange swaps it once formChangeTime
			// runs out.
			switchSubViewAfterChangeFormAnimation = activeSubView != (toAltForm ? AltSubView : MainSubView);

			formChangeTime = Entity.FormChange.FormChangeTimeRemaining;


			bool playChangeSound = !Entity.IsEnterring();

			if (Entity.World.BattleSetup != null) {
				if (forEntrance) {
					//Throttle changeform SoundFX on Battle Entrance
					if (toAltForm) { //morphed form
						// On a battle entrance into alt form, the timer is set just above zero so
						// the sound still plays while the animation gets almost no time.
						formChangeTime = 0.001f; //Play sound but don't play animation
					}
				}
			}

			if (formChangeTime > 0){
				if (playChangeSound) {
					string soundEvent = SFX_ASC;
					if (toAltForm)
						soundEvent = SFX_DES;

					if (this != null) {
						GameObject gameObject = null;
						//Don't show sounf FX effects on AOE page and canvas
						if (Entity.World.BattleSetup == null || GameFeatures.Instance.Battle_Change_SFX_On_Troop) {
							gameObject = base.gameObject;
						}
						Sound.PostEvent(soundEvent, gameObject);
					}
				}

				activeSubView.PlayChangeFormAnimation(formChangeTime, toAltForm, forTechnique);
			}
		}
	}

	private void HandleSwappedForm(bool altForm) {
		SetActiveSubview(!altForm);
	}

	public bool CanChangeForm(TroopTemplate troopTemplate) {
		if (troopTemplate == null) {
			return false;
		}
		if (MainSubView == null || AltSubView == null) { //make sure both views are present
			return false;
		}
		TechniqueTemplate technique = EntityConfigUtils.GetTechnique(troopTemplate);
		return technique != null && technique.changeForm != null;
	}
}
