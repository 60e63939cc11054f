/*
 * Spawns attachment prefabs into named sockets and mirrors animation events onto the spawned
 * objects that have an Animation. OnInit subscribes to every AnimationEventHook below this object,
 * inactive ones included. For each socket, it then finds the entity template entry with the same
 * socket name, resolves the faction's asset, instantiates it on the socket and merges its VFX
 * holder into the holders above it. Animated instances go into animatedAttachments, which the
 * handlers walk to play a matching clip when an animation starts and to stop all of them when one
 * stops.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public sealed class AttachmentViewComponent : ViewComponent
{
    /// <summary>
    /// AnimationAliasCache maps each incoming animation name to its alias result, including null,
    /// so the pattern scan runs once per name.
    /// </summary>
    private class AnimatedAttachment
    {
        public Animation Animation;
        public AttachmentTemplate Template;
        public Dictionary<string, string> AnimationAliasCache = new Dictionary<string, string>();
    }

    public Transform[] AttachmentSockets;

    private List<AnimatedAttachment> animatedAttachments = new List<AnimatedAttachment>();

    public override void OnInit()
    {
        base.OnInit();

        AnimationEventHook[] animationEvents = GetComponentsInChildren<AnimationEventHook>(true);
        foreach (AnimationEventHook hook in animationEvents)
        {
            hook.OnAnimationStarted += HandleOnAnimationStarted;
            hook.OnAnimationStopped += HandleOnAnimationStopped;
        }

        // Without a template or attachment entries no socket is processed; the hooks subscribed
        // above still call handlers, which then find an empty list.
        if (Entity != null && Entity.Template != null && Entity.Template.attachments != null && Entity.Template.attachments.Length > 0)
        {
            foreach (Transform socket in AttachmentSockets)
            {
                string socketName = socket.name;
                
                // Create a closure to capture socketName properly
                AttachmentSocketTemplate attachmentSocketTemplate = ArrayUtils.Find(Entity.Template.attachments, a => a.socketName == socketName);

                if (attachmentSocketTemplate != null && attachmentSocketTemplate.attachment != null)
                {
                    UnityAsset assetToInstantiate = FactionUtils.Resolve(attachmentSocketTemplate.attachment.factionPrefab, Entity.Owner.Faction);

                    if (assetToInstantiate != null)
                    {
                        UnityEngine.Object prefab = ResourceLoader.Instance.Load(assetToInstantiate);

                        if (prefab != null)
                        {
                            // Created at the socket pose, then reparented and reset to local
                            // identity, so it sits exactly on the socket and inherits its
                            // transform at unit local scale.
                            Transform attachment = ((GameObject) UnityEngine.Object.Instantiate(prefab, socket.position, socket.rotation)).transform;
                            attachment.SetParent(socket);
                            attachment.localPosition = Vector3.zero;
                            attachment.localScale = Vector3.one;
                            attachment.localRotation = Quaternion.identity;

                            VFXNodeHolder vfxNodeHolder = attachment.GetComponent<VFXNodeHolder>();

                            if (vfxNodeHolder != null)
                            {
                                // GetComponentsInParent includes the attachment's own holder,
                                // hence the identity check; every other holder above it aggregates
                                // this one.
                                VFXNodeHolder[] parentVfxNodeHolders = attachment.GetComponentsInParent<VFXNodeHolder>(true);

                                foreach (VFXNodeHolder parentVfxNodeHolder in parentVfxNodeHolders)
                                {
                                    if (parentVfxNodeHolder != vfxNodeHolder)
                                    {
                                        parentVfxNodeHolder.AggregateHolder(vfxNodeHolder);
                                    }
                                }
                            }

                            Animation animation = attachment.GetComponent<Animation>();

                            if (animation != null)
                            {
                                animatedAttachments.Add(new AnimatedAttachment()
                                {
                                    Animation = animation,
                                    Template = attachmentSocketTemplate.attachment
                                });
                            }
                        }
                    }
                }
            }
        }
    }

    private void HandleOnAnimationStarted(string name)
    {
        foreach (AnimatedAttachment attachment in animatedAttachments)
        {
            string animationName = null;

            if (attachment.Template.animationAliases != null)
            {
                if (!attachment.AnimationAliasCache.TryGetValue(name, out animationName))
                {
                    foreach (var keyValue in attachment.Template.animationAliases)
                    {
                        // Alias keys are wildcard patterns: '*' becomes '.*' and the pattern is
                        // anchored, so the key 'Attack*' matches 'Attack_01' but not 'PreAttack'.
                        System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(string.Format("^{0}$", keyValue.key.Replace("*", ".*")));
                        if (pattern.Match(name).Success)
                        {
                            animationName = keyValue.value;
                            break;
                        }
                    }

                    // A miss is cached as null too, so later lookups of that name skip the scan
                    // and fall back to the name itself.
                    attachment.AnimationAliasCache[name] = animationName;
                }
            }

            // With no alias table or no matching alias, the incoming name is used, so a clip with
            // the same name plays directly.
            if (string.IsNullOrEmpty(animationName))
            {
                animationName = name;
            }

            Animation animation = attachment.Animation;

            // Names with no clip on the attachment's Animation are ignored.
            if (!string.IsNullOrEmpty(animationName) && animation.GetClip(animationName) != null)
            {
                animation.Play(animationName);
            }
        }
    }

    private void HandleOnAnimationStopped()
    {
        foreach (AnimatedAttachment attachment in animatedAttachments)
        {
            // Every animated attachment is stopped, whichever animation stopped.
            attachment.Animation.Stop();
        }
    }
}
