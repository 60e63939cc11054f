/*
 * Drives a troop model's Animator and visual effects from the state of a game entity. SetEntity
 * binds the component to an entity: it selects the animator controller, caches the controller's
 * parameter names and types, subscribes to ability, effect and animation events, and replays the
 * abilities and effects already present so the animator starts in step. Event handlers and the
 * per-frame calls UpdateAnimation, UpdateShuttleAnimation and UpdateVFX turn that state into
 * animator bools, triggers and floats. Most of these writes check the parameter cache, so names
 * the controller lacks are ignored. Effects follow a separate path: SetVFXSet chooses the set,
 * CheckFXNodes wires footstep nodes, and StartVFX and UpdateVFX spawn continual and trail effects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;

public class TroopSubViewComponent : MonoBehaviour
{
	public enum AnimatorControllerType
	{
		Canvas = 1,
		Battle = 2,
		UI = 3,
	}
	
	public const string ANIM_WALK_SPEED_PARAM = "WalkSpeed";
	public const string ANIM_JOG_SPEED_PARAM = "JogSpeed";
	public const string ANIM_RUN_SPEED_PARAM = "RunSpeed";
	// the original animation can be used to copy-fix the local root motion from blender
	// - load original animation + imported one
	// - copy frame1(original)/init pose(imported)
	// - copy frame2(original)/last frame(imported)
	// - if the update the original to the "fixed" version, repeat the process
	public const float ANIM_WALK_SPEED = 1.6425002f; 
	/// <summary>
	/// Each speed constant is the ground speed at which the matching clip plays at rate 1.
	/// UpdateAnimation divides the current speed by it to get a playback rate.
	/// </summary>
	public const float ANIM_JOG_SPEED = 3.2571428f;
	public const float ANIM_RUN_SPEED = 8.1f;

	private const string CHANGEFORM_PARAM_NAME = "is_transforming";
	private const string PARAM_SPEED			= "Speed";
	private const string PARAM_TRAVELLING		= "Travelling";
	
	/// <summary>
	/// Sound event posted on each footstep. SetEntity copies it from the troop's view, and it stays
	/// empty when the troop has no view.
	/// </summary>
	private string walkSFX = string.Empty;

	[SerializeField] public Animator modelAnimator = null;

	[SerializeField] public VFXNodeHolder VFXNodeHolder = null;
	/// <summary>
	/// Null when no VFXNodeHolder is assigned. The VFX helpers receive that null as their node
	/// collection.
	/// </summary>
	private ICollection<GameObject> fxNodes
	{
		get
		{
			return VFXNodeHolder != null ? VFXNodeHolder.FxNodes : null;
		}
	}

	private TileEntity			entity = null;
	
	private AnimationEventHook	animationEventHook;
	/// <summary>
	/// Maps each controller parameter name to its type. It is null whenever there is no usable
	/// animator; the cache-checking setters and UpdateAnimation then do nothing.
	/// </summary>
	private Dictionary<string,AnimatorControllerParameterType>	modelAnimatorParameters = null;
	private bool animatorHasRunningParameter;
	
	private bool hasEverDoneInitialTransform = false;

	public const string TRANSFORM_TO_MAIN_PARAM = "transform_to_main";
	public const string TRANSFORM_TO_ALT_PARAM = "transform_to_alt";

	public const string TRANSFORM_TO_ALT_SPEED_PARAM = "TransformToAltSpeed";
	public const string TRANSFORM_TO_MAIN_SPEED_PARAM = "TransformToMainSpeed";

	private const string ANIMATION_TAKEOFF	= "takeoff";
	private const string ANIMATION_LANDING	= "land";
	private const string ANIMATION_IDLE		= "idle";
	private const string ANIMATION_HOVER	= "fly";
	
	/// <summary>
	/// Name of the last shuttle animation sent. UpdateShuttleAnimation uses it so a clip is
	/// triggered only when the state maps to a different one, not on every frame.
	/// </summary>
	private string prevShuttleAnimation = null;
	private ShuttleNavigation.State prevShuttleState;
	
	/// <summary>
	/// Animator speed captured when a pause begins, restored when the pause ends.
	/// </summary>
	private float prePauseSpeed;
	private bool isPaused = false;
	
	private GameObject				trailVFX = null;
	private bool					currentlyMoving = false;
	private VFXSetTemplate			vfxSet = null;
	/// <summary>
	/// Continual effects spawned by StartVFX, kept so StopContinualVFX can fade them out before new
	/// ones are spawned.
	/// </summary>
	private List<GameObject>		continualEffects = null;

	private void Awake()
	{
		animationEventHook = AnimationEventHook.GetOrCreate(gameObject);		
	}
	
	void OnEnable()
	{
		// The parameter cache is left null while the animator is inactive in the hierarchy, so it
		// is rebuilt each time the object becomes active.
		InitializeAnimatorParameters();
	}
	
	// this is called from Troop view which controls this (shuttle) component
	public void SetEntity(TileEntity ent)
	{
		// Unhooks from the previously bound entity first, so rebinding does not leave handlers on
		// the old entity.
		DisconnectAnimationEvent();

		entity = ent;
		// Must run before the replay below, since the replayed states and effects write through
		// the parameter cache that this call builds.
		InitModelAnimation(entity.World.Setup.GetTroopsAnimatorControllerType());

		var troopTemplate = entity.TemplateAsTroop;
		if (troopTemplate != null && TroopUtils.GetView(troopTemplate) != null)
		{
			walkSFX = TroopUtils.GetView(troopTemplate).walkSFX;
		}

		// hook up with abilities
		if(modelAnimator != null && entity.Abilities != null)
		{
			// Replays every existing ability state through the added handler, which subscribes to
			// that state and syncs the animator bools to it.
			foreach (AbilityState s in entity.Abilities.AbilityStates)
			{
				Entity_Abilities_AbilityStateAdded(s);
			}

			foreach (AbilityState s in entity.Abilities.DefensiveTroopAbilityStates)
			{
				Entity_Abilities_AbilityStateAdded(s);
			}

			if (entity.Abilities.DefensiveTroopRangedAbilityState != null)
			{
				Entity_Abilities_AbilityStateAdded(entity.Abilities.DefensiveTroopRangedAbilityState);
			}
		}

		// These subscriptions are made even when there is no animator, but only when the entity
		// has abilities.
		if (entity.Abilities != null)
		{
			entity.Abilities.AbilityStateAdded	+= Entity_Abilities_AbilityStateAdded;
			entity.Abilities.AbilityStateRemoved += Entity_Abilities_AbilityStateRemoved;
		}
		
		ConnectAnimationEvent();

		// have to connect this here, otherwise effects that get added while troop double view is inactive will not be shown properly
		// and if effects endlessley loop, we may never see t hem get added
		if (entity != null && entity.Effects != null)
		{
			// Re-applies each current effect's animator parameter to the model.
			for (int i = entity.Effects.List.Count - 1; i >= 0; i--)
			{
				HandleEffectAdded(entity.Effects,entity.Effects.List[i]);
			}
		}

		UpdateAnimation();
	}

	void Entity_Abilities_AbilityStateAdded(AbilityState state)
	{
		// Unity's bool conversion is false once the component is destroyed, so events arriving
		// after destruction are ignored.
		if (this)
		{
			state.StateChanged		+= AbilityStateChanged;
			state.CastCancelled		+= AbilityStateCastCancelled;
			state.PreCastFinish		+= AbilityStatePreCastFinish;
			state.PostCastFinish	+= AbilityStatePostCastFinish;
			state.CastStarted		+= AbilityStateCastStarted;
		
			AbilityStateChanged(state);
		}
	}

	void Entity_Abilities_AbilityStateRemoved(AbilityState state)
	{
		if (this)
		{
			state.StateChanged		-= AbilityStateChanged;
			state.CastCancelled		-= AbilityStateCastCancelled;
			state.PreCastFinish		-= AbilityStatePreCastFinish;
			state.PostCastFinish	-= AbilityStatePostCastFinish;
			state.CastStarted		-= AbilityStateCastStarted;
		
			// Sync once after unsubscribing, so the animator reflects the state at the time of
			// removal.
			AbilityStateChanged(state);
		}
	}

	private void DisconnectAnimationEvent()
	{
		if (entity != null)
		{
			entity.OnAnimationEvent -= FireAnimationTrigger;
			if (entity.Abilities != null)
			{
				entity.Abilities.AbilityStateAdded	-= Entity_Abilities_AbilityStateAdded;
				entity.Abilities.AbilityStateRemoved -= Entity_Abilities_AbilityStateRemoved;
			}
			// Unlike the abilities, Effects is dereferenced without a null check here and in
			// ConnectAnimationEvent, so a bound entity must have Effects.
			entity.Effects.EffectAdded -= HandleEffectAdded;
			entity.Effects.EffectRemoved -= HandleEffectRemoved;
		}
	}

	private void ConnectAnimationEvent()
	{
		if (entity != null)
		{
			entity.OnAnimationEvent += FireAnimationTrigger;
			entity.Effects.EffectAdded += HandleEffectAdded;
			entity.Effects.EffectRemoved += HandleEffectRemoved;
		}
	}

	void HandleEffectAdded(EntityEffects effects, EntityEffect effect)
	{
		// A removed effect later clears the same parameter to false. A Trigger parameter ignores
		// that false value.
		if(!string.IsNullOrEmpty(effect.EffectTemplate.targetAnimationParameter))
		{
			SetAnimationBoolOrTrigger(effect.EffectTemplate.targetAnimationParameter, true);
		}
	}

	void HandleEffectRemoved(EntityEffects effects, EntityEffect effect)
	{
		if (!string.IsNullOrEmpty(effect.EffectTemplate.targetAnimationParameter))
		{
			SetAnimationBoolOrTrigger(effect.EffectTemplate.targetAnimationParameter, false);
		}
	}
	
	void AbilityStateCastStarted(AbilityState state)
	{
		// For example, a prefix of "Slam" fires the trigger "SlamCastT". Nothing happens when the
		// prefix is empty or the controller has no such Trigger.
		string abilityPrefix = GetAbilityAnimationPrefix(state);

		if (!string.IsNullOrEmpty(abilityPrefix))
		{
			SetAnimationTrigger(abilityPrefix + "CastT");
		}
	}

	void AbilityStatePostCastFinish(AbilityState state)
	{
		string abilityPrefix = GetAbilityAnimationPrefix(state);

		if (!string.IsNullOrEmpty(abilityPrefix))
		{
			SetAnimationTrigger(abilityPrefix + "PostCastEndT");
		}
	}

	void AbilityStatePreCastFinish(AbilityState state)
	{
		string abilityPrefix = GetAbilityAnimationPrefix(state);

		if (!string.IsNullOrEmpty(abilityPrefix))
		{
			SetAnimationTrigger(abilityPrefix + "PreCastEndT");
		}
	}

	void AbilityStateCastCancelled(AbilityState state)
	{
		string abilityPrefix = GetAbilityAnimationPrefix(state);

		if (!string.IsNullOrEmpty(abilityPrefix))
		{
			SetAnimationTrigger(abilityPrefix + "CancelT");
		}
	}
	
	/// <summary>
	/// Returns the ability's own prefix. When that is empty and the version check passes, it falls
	/// back to the prefix of the baked template with the same id. The result may be null or empty,
	/// and callers then skip it.
	/// </summary>
	private static string GetAbilityAnimationPrefix(AbilityState state)
	{
		string animatorParameterPrefix = state.Ability.animatorParameterPrefix;
		if (string.IsNullOrEmpty(animatorParameterPrefix) && (int)com.torvinex.utils.AppUtils.GetSprintName(Config.Shared.version) < 20)
		{
			AbilityTemplate m = Config.SharedBaked.GetAbilityById(state.Ability.id);
			if (m != null)
				animatorParameterPrefix = m.animatorParameterPrefix;
		}
		return animatorParameterPrefix;
	}

	private void AbilityStateChanged(AbilityState state)
	{
		// Needs a live component and an animator with a controller; otherwise no parameter is
		// touched.
		if (this && modelAnimator && modelAnimator.runtimeAnimatorController != null)
		{
			// generic stuff
			string abilityPrefix = GetAbilityAnimationPrefix(state);

			if (!string.IsNullOrEmpty(abilityPrefix))
			{
				// Only the active ability gets true values; every other state resets its four
				// bools to false. With prefix "Slam", for example, the active state sets SlamCast
				// true while it is casting.
				bool isActiveAbility = entity.Abilities.GetActiveState() == state;

				SetAnimationBool(abilityPrefix + "Cast", isActiveAbility && state.Casting);
				SetAnimationBool(abilityPrefix + "Precast", isActiveAbility && state.IsPreCasting);
				SetAnimationBool(abilityPrefix + "Postcast", isActiveAbility && state.IsPostCasting);
				SetAnimationBool(abilityPrefix + "Waiting", isActiveAbility && state.IsTakingTurnsCasting);
			}

			// check for troop-on-troop reactions (only on attack relative casts)
			if (state.TargetEntity != null && state.Ability.troopAttackType != TroopAttackType.NotApplicable)
			{
				var troopTemplate = state.TargetEntity.TemplateAsTroop;
				if(troopTemplate != null 
					&& troopTemplate.troopUpgradePath!=null 
					&& troopTemplate.troopUpgradePath.troopIdentity!=null)
				{
					var troopReactionAnimation = troopTemplate.troopUpgradePath.troopIdentity.troopOnTroopReactionAnimationGroup;
					if (troopReactionAnimation != null)
					{
						TroopReactionParameter[] parameters = troopReactionAnimation.parameters;
						// An empty or null parameter list is refilled from the baked reaction
						// group under the same sprint check; a list that stays null is treated as
						// empty by the foreach below.
						if (parameters == null || parameters.Length == 0)
						{
							if((int)com.torvinex.utils.AppUtils.GetSprintName(Config.Shared.version) < 20)
							{
								var bakedTroopReaction = Config.SharedBaked.GetTroopReactionAnimationGroupById(troopReactionAnimation.id);
								if (bakedTroopReaction != null)
									parameters = bakedTroopReaction.parameters;
							}
						}
						foreach (var r in parameters ?? new TroopReactionParameter[0])
						{
							// Only the first parameter whose attack type matches is applied. A
							// Bool follows Casting on and off, while a Trigger fires on each state
							// change made while Casting is true.
							if(r.attackType == state.Ability.troopAttackType)
							{
								SetAnimationBoolOrTrigger(r.animatorParameter,state.Casting);
								break;
							}
						}
					}
				}
			}
		}
	}

	public void InitModelAnimation(AnimatorControllerType type)
	{
		// When no Animator is assigned, the first one found on this object or its children is used
		// and kept.
		if( modelAnimator == null)
			modelAnimator = GetComponentInChildren<Animator>();

		if (modelAnimator != null)
		{
			AnimatorControllerAlternatives alts = modelAnimator.GetComponent<AnimatorControllerAlternatives>();

			// An AnimatorControllerAlternatives component on the animator's object can swap in the
			// controller for the given type. Without one, or when it has no controller for that
			// type, the current controller stays.
			if (alts)
			{
				var controller = alts.GetController(type);
				if (controller != null)
				{
					modelAnimator.runtimeAnimatorController = controller;
				}
			}

			// The cache is rebuilt because swapping the controller changes which parameters exist.
			InitializeAnimatorParameters();
		}
		else
		{
			Logger.Warn(new System.Object[] { "Animator not found for " + this.entity + " - " + this.gameObject.name });
			modelAnimatorParameters = null;
		}
	}
	
	void InitializeAnimatorParameters()
	{
		if(modelAnimator!=null
			&& modelAnimator.gameObject.activeInHierarchy
			&& modelAnimator.runtimeAnimatorController!=null)
		{
			// Rebind initialises an animator that has not started yet, before its parameters are
			// read.
			if(!modelAnimator.isInitialized)
				modelAnimator.Rebind();

			modelAnimatorParameters = modelAnimator.parameters.ToDictionary(p => p.name,p=>p.type);
		}
		else
			modelAnimatorParameters = null;
	}

	private void FireAnimationTrigger(string paramName)
	{
		SetAnimationBoolOrTrigger(paramName, true);
	}

	/// <summary>
	/// Returns true only if a parameter was actually set. A false value on a Trigger does nothing,
	/// a missing name is skipped silently, and a Float or Int parameter only logs a warning.
	/// </summary>
	private bool SetAnimationBoolOrTrigger(string paramName,bool paramValue)
	{
		bool didSomething = false;
		if (modelAnimatorParameters!=null)
		{
			AnimatorControllerParameterType paramType;
			if( modelAnimatorParameters.TryGetValue(paramName,out paramType) )
			{
				switch(paramType)
				{
					case AnimatorControllerParameterType.Trigger:
						if(paramValue)
						{
							modelAnimator.SetTrigger(paramName);
							didSomething = true;
						}
						break;
					case AnimatorControllerParameterType.Bool:
						modelAnimator.SetBool(paramName,paramValue);
						didSomething = true;
						break;
					default:
						Logger.WarnCh("anim",new System.Object[] { "Trying to trigger parameter " + paramName + " but it is a " + paramType, modelAnimator });
						break;
				}
			}
			
			if(didSomething)
			{
				if (animationEventHook != null)
				{
					animationEventHook.TriggerAnimationStarted(paramName);
				}
				// After a successful write, the hook is told the animation started and a
				// zero-length update makes the change take effect this frame.
				modelAnimator.Update(0f); // the animation should start immediately
			}
		}
		return didSomething;
	}

	/// <summary>
	/// A stricter form of SetAnimationBoolOrTrigger: a name that exists with any type other than
	/// Trigger is ignored without a warning.
	/// </summary>
	private bool SetAnimationTrigger(string paramName)
	{
		bool didSomething = false;
		AnimatorControllerParameterType paramType;
		if (modelAnimatorParameters !=null && modelAnimatorParameters.TryGetValue(paramName, out paramType) && paramType == AnimatorControllerParameterType.Trigger)
		{
			modelAnimator.SetTrigger(paramName);
			didSomething = true;

			if (animationEventHook != null)
			{
				animationEventHook.TriggerAnimationStarted(paramName);
			}
			
			modelAnimator.Update(0f); // the animation should start immediately
		}
		return didSomething;
	}

	/// <summary>
	/// The Bool counterpart of SetAnimationTrigger: it acts only on a parameter cached as Bool, and
	/// any other type is ignored silently.
	/// </summary>
	private bool SetAnimationBool(string paramName, bool paramValue)
	{
		bool didSomething = false;
		AnimatorControllerParameterType paramType;
		if (modelAnimatorParameters != null && modelAnimatorParameters.TryGetValue(paramName, out paramType) && paramType == AnimatorControllerParameterType.Bool)
		{
			modelAnimator.SetBool(paramName, paramValue);
			didSomething = true;

			if (animationEventHook != null)
			{
				animationEventHook.TriggerAnimationStarted(paramName);
			}

			modelAnimator.Update(0f); // the animation should start immediately
		}
		return didSomething;
	}
	
	public void UpdateAnimation()
	{
		// Reads entity.Navigation without checking entity, so SetEntity must have run first.
		if(entity.Navigation != null && modelAnimatorParameters!=null)
		{
			var troopView = TroopUtils.GetView(entity.TemplateAsTroop);
			float currentScaleFactor = troopView == null? 1f : troopView.scaleFactor;
			// Speed is divided by the view's scale factor, which defaults to 1 without a view. For
			// example, navigation speed 6.5142856 with scale 2 gives 3.2571428, so JogSpeed
			// becomes 1.0, WalkSpeed about 1.98 and RunSpeed about 0.40.
			float currentSpeed = entity.Navigation.CalculateSpeedInUnitsPerSecond()/currentScaleFactor;

			if (modelAnimatorParameters.ContainsKey(PARAM_SPEED))
			{
				modelAnimator.SetFloat(PARAM_SPEED,currentSpeed);
			}
			
			if (modelAnimatorParameters.ContainsKey(PARAM_TRAVELLING))
			{
				modelAnimator.SetBool(PARAM_TRAVELLING,entity.Navigation.Travelling);
			}

			// locomotion values
			if (modelAnimatorParameters.ContainsKey(ANIM_WALK_SPEED_PARAM))
			{
				modelAnimator.SetFloat(ANIM_WALK_SPEED_PARAM, currentSpeed / ANIM_WALK_SPEED);
			}
			if (modelAnimatorParameters.ContainsKey(ANIM_JOG_SPEED_PARAM))
			{
				modelAnimator.SetFloat(ANIM_JOG_SPEED_PARAM, currentSpeed / ANIM_JOG_SPEED);
			}
			if (modelAnimatorParameters.ContainsKey(ANIM_RUN_SPEED_PARAM))
			{
				modelAnimator.SetFloat(ANIM_RUN_SPEED_PARAM, currentSpeed / ANIM_RUN_SPEED);
			}
		}
	}

	public void UpdateShuttleAnimation()
	{
		if (modelAnimator != null)
		{
			// Casts the navigation to ShuttleNavigation, so calling this for an entity with other
			// navigation throws InvalidCastException.
			ShuttleNavigation nav = (ShuttleNavigation)entity.Navigation;
			string newAnim = null;
			bool blend = false;
			// States not listed leave newAnim null. The change check below then calls Stop, which
			// disables the animator.
			switch (nav.state)
			{
				case ShuttleNavigation.State.EnteringToHoldingPosition:
					newAnim = ANIMATION_HOVER;
					break;
				case ShuttleNavigation.State.HoldingPosition:
					newAnim = ANIMATION_HOVER;
					break;
				case ShuttleNavigation.State.HoldingPositionToLand:
					newAnim = ANIMATION_LANDING;
					break;
				
				case ShuttleNavigation.State.EnteringToLand:
					newAnim = ANIMATION_HOVER;
					break;
				case ShuttleNavigation.State.Landed:
					newAnim = ANIMATION_LANDING;
					break;
				
				case ShuttleNavigation.State.LaunchingToLeave:
					newAnim = ANIMATION_TAKEOFF;
					break;
				case ShuttleNavigation.State.ReturningFromBattle:
					newAnim = ANIMATION_HOVER;
					break;
				case ShuttleNavigation.State.LandedAtHome:
					newAnim = ANIMATION_LANDING;
					break;
			}
			
			// String comparison here is by value, so a state that maps to the same clip as the
			// previous one fires nothing.
			if(newAnim != prevShuttleAnimation)
			{
				if(newAnim == ANIMATION_LANDING && nav.state == ShuttleNavigation.State.Landed && prevShuttleState == ShuttleNavigation.State.HoldingPositionToLand)
					SpawnStationaryVfx(entity.World.Setup.CanvasLayout.shuttleLandingVfx,TileViewUtils.ModelToView(nav.GetLandingSpot()));
				
				
				if(string.IsNullOrEmpty(newAnim))
				{
					Stop();
				}
				else if(blend)
				{
					CrossFade(newAnim);
				}
				else
				{
					SetAnimationBoolOrTrigger(newAnim,true);
				}
				
				prevShuttleAnimation = newAnim;
			}
			
			// Separate edge detection on the state itself: the launch effect is spawned once, on
			// entering LaunchingToLeave.
			if(nav.state != prevShuttleState)
			{
				switch(nav.state)
				{
					case ShuttleNavigation.State.LaunchingToLeave:
						SpawnStationaryVfx(entity.World.Setup.CanvasLayout.shuttleLaunchVfx,TileViewUtils.ModelToView(nav.GetLandingSpot()));
						break;
				}
				
				prevShuttleState = nav.state;
			}
		}
	}
	
	private void SpawnStationaryVfx(UnityAsset asset,Vector3 position)
	{
		if(asset!=null)
		{
			// The asset is loaded, cloned into the current world view at a fixed position, and
			// left unattached to the shuttle.
			var go = ResourceLoader.Instance.Load(asset) as GameObject;
			if(go)
			{
				var vfx = (GameObject)Object.Instantiate(go);
				vfx.transform.parent = WorldView.Current.transform;
				vfx.transform.position = position;
				// without auto release this will stay there for ever
				GameObject.Destroy(vfx,5f);
			}
		}
	}
	
	public void Pause(bool paused)
	{
		if(modelAnimator!=null)
		{
			if(paused)
			{
				// The speed is saved only on the first pause, so repeated pause calls do not
				// overwrite it with 0.
				if(!isPaused)
					prePauseSpeed = modelAnimator.speed;
				
				modelAnimator.speed = 0f;
				isPaused = true;
				modelAnimator.Update(0f); // this is not instant, it needs update(0.0001); refflects everythign immediately
			}
			else
			{
				isPaused = false;
				// Restores the speed saved when the pause began and applies it at once with a
				// zero-length update.
				modelAnimator.speed =  prePauseSpeed;
				modelAnimator.Update(0f);
			}
		}
	}

    public void StopAnimation()
    {
        Stop();
    }

	public void OnKilled()
	{
	}
	
	/// <summary>
	/// Sets the transform clip's playback rate so the clip fills the requested time. Peaceful
	/// setups use the hero clip lengths.
	/// </summary>
	public void PlayChangeFormAnimation(float time, bool changingToAlt, bool forTechnique)
	{
		if(entity!=null && entity.TemplateAsTroop != null && modelAnimator != null)
		{
			float animationSpeedModifier = 1f;
			
			// calculate speed modifier based on the actual animation length
			var template = entity.TemplateAsTroop;
			if (template.troopUpgradePath != null && !string.IsNullOrEmpty(template.troopUpgradePath.troopIdentity_id))
			{
				var troopIdentity = Config.SharedBaked.GetTroopIdentityById(template.troopUpgradePath.troopIdentity_id);
				if (troopIdentity != null)
				{
					var animationLengh = entity.World.Setup.IsPeaceful ? 
						(changingToAlt? troopIdentity.transformToAltHeroAnimationLength : troopIdentity.transformToMainHeroAnimationLength) : 
						(changingToAlt? troopIdentity.transformToAltAnimationLength : troopIdentity.transformToMainAnimationLength);

					// For example, a 2 second clip that should take 0.5 seconds gets rate 4.
					animationSpeedModifier = animationLengh / time;
				}
				else
				{
					Logger.WarnCh("anim",new System.Object[] { "Failed to find baked troop identity for " + template.troopUpgradePath.troopIdentity_id });
				}
			}

			// technique speedup
			if (forTechnique)
			{
				if (changingToAlt && GameFeatures.Instance.Technique_TickRateEnabled)
				{
					// When the tick-rate feature is on, a technique transform to the alternate
					// form divides the rate by the tick rate; a rate of 4 with tick rate 2 becomes
					// 2.
					animationSpeedModifier /= GameFeatures.Instance.Technique_TickRate;
				}
			}

			// The trigger is set first, then the speed for that direction, then one frame's update
			// applies both together.
			TriggerChangeFormAnimation(changingToAlt);
			modelAnimator.SetFloat(!changingToAlt ? TRANSFORM_TO_MAIN_SPEED_PARAM : TRANSFORM_TO_ALT_SPEED_PARAM, animationSpeedModifier);
			modelAnimator.Update(Time.deltaTime);
		}
	}

	/// <summary>
	/// Writes straight to the animator without checking it or the cache, so callers must make sure
	/// modelAnimator is set.
	/// </summary>
	public void TriggerChangeFormAnimation(bool changingToAlt)
	{
		modelAnimator.SetTrigger(!changingToAlt ? TRANSFORM_TO_MAIN_PARAM : TRANSFORM_TO_ALT_PARAM);
	}
	
	public bool ContainsTransformAnimations()
	{
		// True only when a controller is present and HasParam reports both transform parameters as
		// Triggers.
		return modelAnimator != null
			// special case: troops without animator will trigger no animator but have valid animations (they are nested in their parent)
			&& modelAnimator.runtimeAnimatorController != null
			&& modelAnimator.HasParam(TRANSFORM_TO_ALT_PARAM, AnimatorControllerParameterType.Trigger) 
			&& modelAnimator.HasParam(TRANSFORM_TO_MAIN_PARAM, AnimatorControllerParameterType.Trigger);
	}
	
	public void StopVFX()
	{
		StopTrailVFX();
		StopContinualVFX();
	}
	
	private void StopContinualVFX()
	{
		if (continualEffects == null)
			return;
		
		foreach (var p in continualEffects)
		{
			VFXFadeOut.FadeOrDestroy(p);
		}
		// Cleared so that a later StartVFX does not fade effects that were already handled.
		continualEffects.Clear();

	}

	private void StopTrailVFX()
	{
		// The releaser is added at most once. Its time is absolute, Time.time plus one second.
		if (trailVFX != null && trailVFX.GetComponent<VFXAutoReleaser>() == null)
		{
			VFXAutoReleaser releaser = trailVFX.AddComponent<VFXAutoReleaser>();
			releaser.DestroyInSecs = Time.time + 1f;
		}
}
		
	/// <summary>
	/// The trail reference is not cleared when stopped, so a new trail spawns only after Unity has
	/// destroyed the old object and the == null check turns true.
	/// </summary>
	private void TrySpawnTrailEffect()
	{
		//Only spawn anything if we didn't have anything already
		if(trailVFX == null)
		{
			var faction = entity.Owner.Faction;

			// Only the first spawned object is kept as the trail.
			var ret = VFXUtils.SpawnVFXForType(vfxSet, fxNodes, VFXNodeType.VehicleTrail, faction, true);
			if(ret.Count > 0)
				trailVFX = ret[0];
		}
	}
	
	public void SetVFXSet(VFXSetTemplate vfx, bool spawnImmeadiately)
	{
		// The old set's effects are stopped before the new set is assigned, so none of them
		// remain.
		StopVFX();
		vfxSet = vfx;

		CheckFXNodes(spawnImmeadiately);
	}
	
	/// <summary>
	/// Acts only when the moving flag changes: starting to move tries to spawn a trail, and
	/// stopping releases it.
	/// </summary>
	public void UpdateVFX(bool isMoving)
	{
		if (isMoving != currentlyMoving)
		{
			if(!isMoving)
			{
				StopTrailVFX(); 
			}
			else if(isMoving)
			{
				TrySpawnTrailEffect();
			}

			currentlyMoving = isMoving;
		}
	}
	
	private void CheckFXNodes(bool spawnImmeadiately) //Resets VFXNodes visibility and instantiates attack effect if new vfx set
	{
		//Remove foot particles
		FootstepEffectSpawner footstepSpawner = gameObject.GetComponent<FootstepEffectSpawner>();
		if (footstepSpawner != null) //Reset the walk node spawner
			footstepSpawner.ClearFeet();
				
		if(fxNodes != null) //Find walk nodes
		{
			foreach (var node in fxNodes)
			{
				VFXNodeType nodeType = VFXNodeType.NoType;
				if(VFXUtils.GetNodeTypeFromNodeId(node.name,out nodeType)) //Look for our walk nodes
				{
					if(nodeType == VFXNodeType.TroopWalk)
					{
						// The spawner is created and subscribed only once. An existing spawner
						// keeps its earlier subscription and just gets its feet rebuilt.
						if(footstepSpawner == null) //Lazy instantiate
						{
							footstepSpawner = gameObject.AddComponent<FootstepEffectSpawner>();
							footstepSpawner.OnSpawnVFX += SpawnFootstepVFX;
						}
						
						footstepSpawner.AddFoot(node); //Add a foot to track from the effectspawner
					}
				}
			}
			
			// Continual effects start immediately only when requested and node holder nodes exist.
			if (spawnImmeadiately)
			{
				StartVFX();
			}
		}
	}
	
	public void StartVFX()
	{
		//Do not execute if no vfx set
		if (vfxSet == null)
		{
			return;
		}
		
		FactionConfig faction = null;
		if (entity != null)
		{
			// Without a bound entity the faction stays null, and the spawn helper receives that
			// null.
			faction = entity.Owner.Faction;
		}

		// Effects already running are removed first, so repeated calls do not stack them.
		StopContinualVFX();

		continualEffects = VFXUtils.SpawnVFXForType(vfxSet, fxNodes, VFXNodeType.Continual, faction);
	}
	
	public void ReceivedAttack(EntityStatus status, AttackData attackData)
    {
		if(attackData != null)
		{
			var faction = attackData.Attacker.Owner.Faction;
			
			UnityAsset a = null;
			GameObject g = null;
			// Looks up an asset and node for the attack's type name in the current set. The
			// spawned model is placed at the node and attached to it, so it follows the model.
			if(VFXUtils.FindAssetAndNodeByString(vfxSet, fxNodes, attackData.Type, faction, out a, out g))
			{
				var s = EntityModelFactory.Instance.GetModelForAsset(a, g.transform.position);
                Attachment.AttachTo(s.gameObject, g.transform);
			}
		}
    }
	
	private void SpawnFootstepVFX(GameObject node)
	{
		var faction = entity.Owner.Faction;
		UnityAsset a = null;
		
		var nodes = (VFXNodeHolder != null) ? VFXNodeHolder.FxNodes : null;
		
		if (VFXUtils.FindAssetByType(vfxSet, nodes, VFXNodeType.TroopWalk, faction, out a))
		{
			// The footstep model is placed at the foot's current position and is not attached, so
			// it stays where the step landed.
			EntityModelFactory.Instance.GetModelForAsset(a, node.transform.position);
		}

		if (!string.IsNullOrEmpty(walkSFX))
		{
			Sound.PostEvent(walkSFX, node, false);
		}
	}

	public void OnDestroy()
	{
		// Looks for the footstep spawner on the parent object and unhooks this component from it,
		// then detaches from the entity's events.
		FootstepEffectSpawner footstepSpawner = transform.parent.gameObject.GetComponent<FootstepEffectSpawner>();
		if (footstepSpawner != null) //Reset the walk node spawner
		{
			footstepSpawner.ClearFeet();
			footstepSpawner.OnSpawnVFX -= SpawnFootstepVFX;
		}
		
		DisconnectAnimationEvent();
	}
	
	void Play()
	{
		if(modelAnimator)
			modelAnimator.enabled = true;
			
		// Uses animationEventHook without a check, so Awake must have run.
		animationEventHook.TriggerAnimationStarted(string.Empty);
	}
	
	void Stop()
	{
		// disabling animator causes problems when disabling main component (destroyed and reused (but re-created) until animations are finished -> it keeps old animator state); still ok
		if(modelAnimator)
			modelAnimator.enabled = false;
		
		animationEventHook.TriggerAnimationStopped();
	}
	
	void CrossFade(string targetAnimation)
	{
		// Only notifies the hook. It does not change the animator itself.
		animationEventHook.TriggerAnimationStarted(targetAnimation);
	}
}
