/*
 * Controls a building model's animations: a legacy Animation on this object for named clips such
 * as Arm, and an optional Animator in its children that reacts to damage. Awake gathers both and
 * makes sure an AnimationEventHook exists; PlayAnimation and StopAnimation report starts and stops
 * through it. Start subscribes to the entity's ReceivedAttack event and turns off the Animator
 * response for walls, and OnDestroy unsubscribes. Pause freezes the Animator by zeroing its speed
 * and restores the saved speed afterwards.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class BuildingSubViewComponent : MonoBehaviour
{
    private const string DAMAGE_RECEIVED_TRIGGER = "DamageReceived";
    private const string HEALTH_RATIO_PARAMETER = "HealthRatio";
    private const float MAX_WAIT_IN_SECONDS = 5f;

    public Transform TurretNode;
    public VFXNodeHolder VFXNodeHolder;
    public TileEntity Entity;

    private Animation modelAnimation;
    private Animator animator;

    public AnimationEventHook AnimEventHook;

    /// <summary>
    /// Animator speed saved at the first Pause(true), so repeated pause calls don't overwrite it
    /// with 0.
    /// </summary>
    private float prePauseSpeed;
    private bool isPaused;

    /// <summary>
    /// False for wall templates, so damage never drives their Animator.
    /// </summary>
    private bool useAnimator = true;

    void Awake()
    {
        modelAnimation = GetComponent<Animation>();

        animator = GetComponentInChildren<Animator>();
        if (animator != null)
            animator.logWarnings = false;

        if (AnimEventHook == null)
            AnimEventHook = AnimationEventHook.GetOrCreate(gameObject);
    }

    void Start()
    {
        if (Entity != null)
        {
            Entity.Status.ReceivedAttack += BuildingAttacked;

            if (EntityConfigUtils.IsWall(Entity.Template))
            {
                useAnimator = false;
            }
        }
    }

    void OnDestroy()
    {
        if (Entity != null)
        {
            Entity.Status.ReceivedAttack -= BuildingAttacked;
        }
    }

    private void BuildingAttacked(EntityStatus obj, AttackData data)
    {
        // The Unity check on this skips the call once the component has been destroyed.
        if (this && animator && useAnimator)
        {
            animator.SetTrigger(DAMAGE_RECEIVED_TRIGGER);
            animator.SetFloat(HEALTH_RATIO_PARAMETER, Entity.Status.HealthRatio);
        }
    }

    public bool IsPlayingAnimation(string animationId)
    {
        if (modelAnimation != null)
        {
            // Checking for the state first makes an unknown id return false.
            AnimationState state = modelAnimation[animationId];
            if (state != null)
            {
                return modelAnimation.IsPlaying(animationId);
            }
        }

        return false;
    }

    /// <summary>
    /// While the building is being built or upgraded, playback is stopped and false is returned.
    /// Otherwise the result is true whenever the clip exists, even if it was already playing and
    /// not restarted; only an actual start sets the wrap mode and optional random phase and fires
    /// the started event.
    /// </summary>
    public bool PlayAnimation(string animationId, WrapMode wrapMode, bool randomTime, AbilityTemplate ability, bool forceStart = false)
    {
        if (Entity != null && Entity.Building != null)
        {
            if (Entity.Building.BeingUpgraded || Entity.Building.BeingBuilt)
            {
                StopAnimation();
                return false;
            }
        }

        bool success = false;

        if (modelAnimation != null)
        {
            AnimationState state = modelAnimation[animationId];
            if (state != null)
            {
                if (!modelAnimation.IsPlaying(animationId) || forceStart)
                {
                    if (randomTime && Entity != null)
                    {
                        // The start point is a random fraction between 0 and 1 of the clip, taken
                        // from the world's UnSyncedRandom.
                        state.normalizedTime = Entity.World.UnSyncedRandom.Range(0f, 1f);
                    }

                    state.wrapMode = wrapMode;
                    modelAnimation.Play(animationId);

                    AnimEventHook.TriggerAnimationStarted(animationId);
                }

                success = true;
            }
        }

        return success;
    }

    public bool ArmAnimation()
    {
        bool success = false;

        if (modelAnimation != null)
        {
            // Cross-fades into Arm at forward speed over 0.1s; without an Arm clip, playback is
            // stopped through StopAnimation and false is returned.
            AnimationState state = modelAnimation["Arm"];
            if (state != null)
            {
                state.speed = 1f;
                Logger.DebugCh("anim", new object[] { ConfigUtils.GetId(Entity.Template) + " " + Entity.Id + " cross fade to Arm" });
                modelAnimation.CrossFade("Arm", 0.1f);
                success = true;
            }
            else
            {
                StopAnimation();
            }
        }

        return success;
    }

    public void DisarmAnimation()
    {
        if (modelAnimation != null)
        {
            AnimationState state = modelAnimation["Arm"];
            if (state != null)
            {
                // Arm is played backwards: if it isn't running it starts from its end, and if it
                // is, the negative speed reverses it from where it is.
                state.speed = -1f;
                if (!modelAnimation.IsPlaying("Arm"))
                {
                    state.normalizedTime = 1f;
                    modelAnimation.Play("Arm");
                }
            }
            else if (modelAnimation.clip != null && !modelAnimation.IsPlaying(modelAnimation.clip.name))
            {
                // Without an Arm clip, it cross-fades to the default clip unless that clip is
                // already playing.
                modelAnimation.CrossFade(modelAnimation.clip.name, 0.25f);
            }
        }
    }

    public void StopAnimation()
    {
        // Nothing happens while Attack plays; otherwise the playing clips are rewound to their
        // start and the stopped event fires.
        if (modelAnimation != null && modelAnimation.isPlaying && !modelAnimation.IsPlaying("Attack"))
        {
            modelAnimation.Rewind();

            AnimEventHook.TriggerAnimationStopped();
        }
    }

    public void Pause(bool paused)
    {
        // Without an Animator this does nothing; the legacy Animation is not paused.
        if (animator != null)
        {
            if (paused)
            {
                if (!isPaused)
                {
                    prePauseSpeed = animator.speed;
                }
                animator.speed = 0f;
                isPaused = true;
            }
            else
            {
                isPaused = false;
                animator.speed = prePauseSpeed;
            }
        }
    }
}
