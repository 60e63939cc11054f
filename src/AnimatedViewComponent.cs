/*
 * Drives legacy Animation clips and particle systems on child objects according to the entity's
 * ability phase. OnInit finds each serialized config's named children, stops and disables them,
 * and groups the configs by state, sorted by ascending Delay. Each Update, while the entity exists
 * and isn't removed, HandleAnimations compares the phase derived from the casting timers with the
 * previous one. On a change it records the time, resets the play cursor and shuts down the old
 * state's effects, then starts each config of the new state once its Delay has passed. lastState,
 * stateChangeTime and currentConfigIndex carry this progress between frames.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public sealed class AnimatedViewComponent : ViewComponent
{
    /// <summary>
    /// One effect entry set in the inspector: the child names to look up, the phase it belongs to,
    /// the seconds after entering that phase before it starts, and its playback speed. The two
    /// hidden fields are filled by OnInit from the names and stay null when no child matches.
    /// </summary>
    [Serializable]
    private class AnimationConfig
    {
        public string AnimationNodeName = string.Empty;
        public string ParticleSystemName = string.Empty;
        public EState State = EState.Idle;
        public float Delay;
        public float AnimationPlaybackSpeed = 1f;
        public AnimationClip Clip;
        public bool StopAnimationOnExit = true;

        [HideInInspector]
        public Animation AnimationNode;

        [HideInInspector]
        public ParticleSystem ParticleSystem;
    }

    /// <summary>
    /// None is only the starting value of lastState, so the first Update counts as a state change;
    /// GetState never returns it.
    /// </summary>
    private enum EState
    {
        None = 0,
        Idle,
        Casting,
        Attack
    }

    [SerializeField]
    private AnimationConfig[] animations;

    /// <summary>
    /// Built in OnInit, with each list ordered by Delay so ProcessCurrentAnimations can treat
    /// currentConfigIndex as a cursor into it.
    /// </summary>
    private Dictionary<EState, List<AnimationConfig>> animationsPerState = new Dictionary<EState, List<AnimationConfig>>();

    private EState lastState;
    private float stateChangeTime;
    /// <summary>
    /// Number of configs of the current state already started; reset to 0 on each state change.
    /// </summary>
    private int currentConfigIndex;

    public override void OnInit()
    {
        lastState = EState.None;
        // Clearing first lets a repeated OnInit rebuild the lists instead of adding duplicate
        // entries.
        animationsPerState.Clear();

        foreach (AnimationConfig config in animations)
        {
            config.AnimationNode = FindChildWithName<Animation>(config.AnimationNodeName);
            config.ParticleSystem = FindChildWithName<ParticleSystem>(config.ParticleSystemName);

            TryStopParticleSystem(config.ParticleSystem);

            // The clip is registered, and the Animation is rewound, stopped and disabled, so
            // nothing plays until its state is entered.
            if (config.AnimationNode != null)
            {
                TryAddClip(config.AnimationNode, config.Clip);
                config.AnimationNode.Rewind();
                config.AnimationNode.Stop();
                config.AnimationNode.enabled = false;
            }

            List<AnimationConfig> configurations;
            if (!animationsPerState.TryGetValue(config.State, out configurations))
            {
                configurations = new List<AnimationConfig>();
                animationsPerState.Add(config.State, configurations);
            }

            configurations.Add(config);
        }

        // Sorting animations by time
        foreach (List<AnimationConfig> configurations in animationsPerState.Values)
        {
            // The comparer reduces the Delay difference to its sign; for example, delays 0.5 and
            // 0.2 give Sign(0.3) = 1, which places 0.2 first.
            configurations.Sort((AnimationConfig l, AnimationConfig r) => (int) Mathf.Sign((float) (l.Delay - r.Delay)));
        }
    }

    private void Update()
    {
        // With no entity, or a removed one, no state is evaluated and the current effects are left
        // as they are.
        if (Entity != null && !Entity.IsRemoved)
        {
            HandleAnimations();
        }
    }

    private void HandleAnimations()
    {
        EState currentState = GetState();

        // Example: a change from Casting to Attack at time 12.0 stores 12.0, so an Attack config
        // with Delay 0.5 starts on the first frame where Time.time >= 12.5.
        if (lastState != currentState)
        {
            stateChangeTime = Time.time;
            currentConfigIndex = 0;
            ProcessPreviousAnimations(lastState);
        }

        ProcessCurrentAnimations(currentState);
        lastState = currentState;
    }

    private void ProcessPreviousAnimations(EState previousState)
    {
        List<AnimationConfig> configurations;
        // Particles are stopped for every config of the state being left; an Animation is disabled
        // and its clip stopped only when StopAnimationOnExit is set.
        if (animationsPerState.TryGetValue(lastState, out configurations))
        {
            for (int i = 0; i < configurations.Count; i++)
            {
                AnimationConfig config = configurations[i];
                TryStopParticleSystem(config.ParticleSystem);

                if (config.StopAnimationOnExit)
                {
                    TrySetEnabled(config.AnimationNode, false);
                    TryStopClip(config.AnimationNode, config.Clip);
                }
            }
        }
    }

    private void ProcessCurrentAnimations(EState currentState)
    {
        List<AnimationConfig> configurations;
        if (animationsPerState.TryGetValue(currentState, out configurations))
        {
            if (currentConfigIndex < configurations.Count)
            {
                // Configs before the cursor have already started, so beginning at the cursor keeps
                // them from replaying while the state lasts.
                for (int i = currentConfigIndex; i < configurations.Count; i++)
                {
                    AnimationConfig config = configurations[i];

                    if (Time.time >= (config.Delay + stateChangeTime))
                    {
                        TryPlayParticleSystem(config.ParticleSystem);
                        TrySetEnabled(config.AnimationNode, true);
                        TryPlayClip(config.AnimationNode, config.Clip, config.AnimationPlaybackSpeed);
                        currentConfigIndex++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Post-cast time takes priority: if PostCastingLeft and CastingLeft are both positive the
    /// result is Attack, and with neither positive it is Idle.
    /// </summary>
    private EState GetState()
    {
        EState result = EState.Idle;
        EntityAbilities abilities = Entity.Abilities;

        if (abilities.PostCastingLeft > 0)
        {
            result = EState.Attack;
        }
        else if (abilities.CastingLeft > 0)
        {
            result = EState.Casting;
        }

        return result;
    }

    private void TryAddClip(Animation animationComponent, AnimationClip clip)
    {
        // The clip is added under its own name only if the component has no clip by that name yet.
        if (animationComponent && clip != null && !animationComponent.GetClip(clip.name))
        {
            animationComponent.AddClip(clip, clip.name);
        }
    }

    private void TryPlayClip(Animation animationComponent, AnimationClip clip, float normalisedSpeed)
    {
        if (animationComponent != null && clip != null)
        {
            // Rewinds, then plays the clip and stops others on its layer; the speed is set
            // afterwards on the clip's AnimationState.
            animationComponent.Rewind();
            animationComponent.Play(clip.name, PlayMode.StopSameLayer);
            animationComponent[clip.name].normalizedSpeed = normalisedSpeed;
        }
    }

    private void TryStopClip(Animation animationComponent, AnimationClip clip)
    {
        if (animationComponent != null && clip != null)
        {
            animationComponent.Stop(clip.name);
        }
    }

    private void TrySetEnabled(Animation animationComponent, bool state)
    {
        if (animationComponent != null)
        {
            animationComponent.enabled = state;
        }
    }

    private void TryPlayParticleSystem(ParticleSystem particleSystem)
    {
        if (particleSystem != null)
        {
            particleSystem.enableEmission = true;
            particleSystem.Play(true);
        }
    }

    private void TryStopParticleSystem(ParticleSystem particleSystem)
    {
        if (particleSystem)
        {
            particleSystem.enableEmission = false;
            particleSystem.Stop(true);
        }
    }

    private T FindChildWithName<T>(string name) where T : Component
    {
        // An empty name returns null without searching.
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        // Searches only active components on this object and its children, and returns the first
        // whose GameObject name matches exactly, or null.
        T[] components = GetComponentsInChildren<T>();
        return Array.Find(components, (T a) => a.name == name);
    }
}
