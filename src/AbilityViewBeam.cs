/*
 * Drives one beam effect for an ability cast. HandleAbilityCasted either re-shows the existing
 * beam when the same ability template is cast again, or destroys it and builds a new one from the
 * template's beam asset. The start point comes from a ProjectileSpawn VFX node on the caster's
 * active troop sub view when one is found, and otherwise is computed from the cast; the end point
 * comes from the target entity or the cast's target position. Update must run every frame: it
 * re-aims the beam while killCountdown is non-negative and hides the beam when the countdown runs
 * out.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;

public class AbilityViewBeam
{
    private CastData castData;
    private AbilityTemplate ability;
    private TorviNexBeamEffect beam;
    /// <summary>
    /// Seconds left before the beam is hidden; Update keeps re-aiming the beam every frame while
    /// this is zero or more.
    /// </summary>
    private float killCountdown;
    private TileWorld theWorld;
    /// <summary>
    /// While non-null, this node's position is used as the beam start instead of the computed spawn
    /// position.
    /// </summary>
    private GameObject trackedVfxNode;

    public void HandleAbilityCasted(BeamTemplate beamTemplate, CastData cast, AbilityTemplate abilityTemplate, TileWorld world)
    {
        castData = cast;
        theWorld = world;

        if (beamTemplate != null)
        {
            // Same template as the last cast, so the existing effect is reused: only the countdown
            // restarts and the beam is shown again.
            if (ability == abilityTemplate)
            {                
                killCountdown = beamTemplate.persistTime;

                if (beam != null)
                {
                    beam.gameObject.SetActive(true);
                }
            }
            else
            {
                // A different template: the old instance is removed before a new one is built.
                if (beam != null)
                {
                    // just in case it didnt kill the old one automatically
                    GameObject.Destroy(beam.gameObject);
                    beam = null;
                }

                // If a beam asset is set
                if (beamTemplate.beamAsset != null)
                {
                    var beamPrefab = ResourceLoader.Instance.Load(beamTemplate.beamAsset) as GameObject;

                    if (beamPrefab != null)
                    {
                        // Create the copied FX Prefab/Instance
                        GameObject fxInstance = GameObject.Instantiate(beamPrefab);

                        if (fxInstance != null)
                        {
                            // Move it to zero
                            fxInstance.transform.position = Vector3.zero;
                            // The effect is reset to the origin; its real endpoints are set later
                            // through SetStartPos and SetEndPos in view space.
                            fxInstance.transform.rotation = Quaternion.Euler(Vector3.zero);
                            
                            // Find the TorviNexBeamEffect component - which is how we will drive it later with new angles and distances
                            beam = fxInstance.GetComponentInChildren<TorviNexBeamEffect>();

                            // With no TorviNexBeamEffect, the instance is destroyed and beam stays
                            // null, so the countdown and positioning below are skipped.
                            if (beam == null)
                            {
                                // If there isn't one in the FX Prefab, we can't do any more until the asset is correct
                                GameObject.Destroy(fxInstance);
                            }

                            // try ane intercept and host a VFX Node if we can
                            ICollection<GameObject> vfxNodeList = null;
                            VFXNodeHolder vfxNodeHolder = null;

                            // Lookup chain is caster, then entity view, then troop view component,
                            // then active sub view; a null at any step leaves the holder null and
                            // the computed start position is used.
                            if (cast != null && cast.Producer != null && WorldView.Current != null)
                            {
                                EntityView ev = WorldView.Current.FindView(cast.Producer);
                                
                                if (ev != null)
                                {
                                    TroopViewComponent tvc = ev.FindViewComponent<TroopViewComponent>();
                                    if (tvc != null && tvc.activeSubView != null)
                                    {
                                        vfxNodeHolder = tvc.activeSubView.VFXNodeHolder;
                                    }
                                }
                            }

                            if (vfxNodeHolder != null)
                            {
                                vfxNodeList = vfxNodeHolder.FxNodes;
                            }

                            if (vfxNodeList != null)
                            {
                                GameObject trackObject = VFXUtils.GetNodeOfType(vfxNodeList, VFXNodeType.ProjectileSpawn);
                                
                                if (trackObject != null)
                                {
                                    trackedVfxNode = trackObject;
                                }
                            }

                        }
                    }

                    // The countdown starts and the first aim happens only when a usable beam was
                    // found.
                    if (beam != null)
                    {
                        killCountdown = beamTemplate.persistTime;

                        UpdateBeamPosition();
                    }
                }
            }
            // The template is recorded even when no beam was created, so a repeat cast of it takes
            // the refresh path above.
            ability = abilityTemplate;
        }
        else if(beam != null)
        {
            // A null beam template hides the current beam without destroying it.
            beam.gameObject.SetActive(false);
        }
    }

    private void UpdateBeamPosition()
    {
        // Each of the beam, the cast, the ability and the world must be set, otherwise nothing
        // moves.
        if (beam != null && castData != null && ability != null && theWorld != null)
        {
            if (trackedVfxNode != null)
            {
                beam.SetStartPos(trackedVfxNode.transform.position);
            }
            else
            {
                // Failsafe calculation for VFX position if the TROOP for some reason does not have a vfx "projectile spawn" node
                Vector3 modelStartPos = AbilityCaster.GenerateSpawnPosition(castData, ability, theWorld, false);
                Vector3 viewStartPos = TileViewUtils.ModelToView(modelStartPos);
                // Height is replaced, not added to: with projectileHeight 1.5 and a flying
                // producer at FlightHeight 3, the start y is 4.5.
                viewStartPos.y = ability.projectileHeight;
                if (castData.Producer != null)
                {
                    viewStartPos.y += castData.Producer.Position.FlightHeight;
                }
                
                beam.SetStartPos(viewStartPos);
            }

            // Calculate the endpoint
            Vector3 viewEndPos = castData.TargetPosition;
            if (castData.Target != null)
            {
                // Aims at the target's centre, raised by its template's projectile target height
                // when a template exists.
                viewEndPos = TileViewUtils.ModelToView(castData.Target.CenterPosition);
                if (castData.Target.Template != null)
                {
                    viewEndPos.y += EntityTemplateCommonUtils.GetProjectileTargetHeight(castData.Target.Template);
                }
            }
            beam.SetEndPos(viewEndPos);
        }
    }

    /// <summary>
    /// Only hides the beam; the template argument is not read and the countdown keeps running.
    /// </summary>
    public void HandleAbilityCancelled(BeamTemplate beamTemplate)
    {
        if (beam != null)
        {
            beam.gameObject.SetActive(false);
        }
    }

    public void Update()
    {
        if (killCountdown >= 0f)
        {
            UpdateBeamPosition();
            killCountdown -= UnityEngine.Time.deltaTime;
            // For example, a persistTime of 2 at 60 frames per second hides the beam after about
            // 120 frames; once the value is negative, Update stops re-aiming.
            if (killCountdown <= 0f && beam != null)
            {
                beam.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Destroys the effect's GameObject when one exists.
    /// </summary>
    public void DestroyBeam()
    {
        if (beam != null)
        {
            //Destroy in case it hasnt already faded away

            GameObject.Destroy(beam.gameObject);
        }
    }
}
