/*
 * Shows one troop template as a 3D model under the container object in a UI scene. Setup, when the
 * troop or the stasis-lock flag changes, clears the container and starts LoadTroop on the
 * Session's coroutine runner. LoadTroop takes a model from EntityModelFactory, or loads the prefab
 * asynchronously and instantiates it; it then scales the model, sets its layer, configures the
 * animators of the main and alternate sub views, and applies a locked material when stasis locked.
 * Switching forms runs through Update: HandleTap or SetChangeFormState sets targetVehicle, and
 * TryUpdateForm fires a "uiTap" trigger once when that target differs from the current form.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Troop3DContainer : MonoBehaviour, PrefabSymbolic
{
    [SerializeField]
    [SymbolInternal]
    GameObject container;
    
    [SerializeField]
    [SymbolInternal]
    public Transform CameraFocusNode;

    /// <summary>
    /// Filled by LoadTroop from the sub views; mainAnimators stays null until a model with a main
    /// sub view has loaded.
    /// </summary>
    Animator[] mainAnimators;
    Animator[] altAnimators;

    /// <summary>
    /// Setup compares against this to skip reloading, and the async load callback compares against
    /// it to drop results from an earlier Setup.
    /// </summary>
    com.torvinex.wolf.config.TroopTemplate currentTroop;
    bool isStasisLocked;

    TroopViewComponent troopViewComponent;
    GameObject loadedTroop;

    /// <summary>
    /// When set, HandleTap calls this instead of toggling the troop's form.
    /// </summary>
    public System.Action TapIntercept;

    bool targetVehicle;
    /// <summary>
    /// Set once a form-change trigger has fired, so TryUpdateForm fires only once per request;
    /// HandleTap and SetChangeFormState clear it.
    /// </summary>
    bool changeInProgress;

    public bool HasTroop {
        get { return currentTroop != null; }
    }

    public com.torvinex.wolf.config.TroopTemplate CurrentTroop {
        get {
            return currentTroop;
        }
    }
    public Vector3 BodyCentre
    {
        get {
            return GetBodyCentre();
        }
    }
    public bool IsIdling
    {
        get {
            return GetIsIdling();
        }
    }

    void Awake() {
        // Falls back to this component's own object, then clears any children left on it.
        if (!container)
            container = gameObject;

        GameObjectUtils.DestroyChildren(container, false);
    }

    /// <summary>
    /// Returns true if any animator is idling: animators with more than one layer are checked on
    /// layer 1 for "spaceship_idle01", single-layer ones on layer 0 for "idle01"; it returns false
    /// before any animators are loaded.
    /// </summary>
    bool GetIsIdling() {
        if (mainAnimators == null)
            return false;
        foreach(Animator anim in mainAnimators) {
            if (!anim)
                continue;
            if(anim.layerCount > 1) {
                var state = anim.GetCurrentAnimatorStateInfo(1);
                if (state.IsName("spaceship_idle01"))
                {
                    return true;
                }
            }
            else if (anim.layerCount == 1) {
                var state = anim.GetCurrentAnimatorStateInfo(0);
                if (state.IsName("idle01")) {
                    return true;
                }
            }
        }
        return false;
    }

    public void Setup(com.torvinex.wolf.config.TroopTemplate troop, bool isStasisLocked, bool lowLod = false)
    {
        // Nothing is reloaded when both the template and the lock flag match the current ones.
        if(troop != currentTroop || this.isStasisLocked != isStasisLocked) {

            forceLowLod = lowLod;

            if(loadedTroop != null) {
                GameObject.Destroy(loadedTroop);
                loadedTroop = null;
            }
            
            GameObjectUtils.DestroyChildren(container, false);

            currentTroop = troop;
            this.isStasisLocked = isStasisLocked;
            
            // The coroutine runs on Session.Instance rather than on this component, which is why
            // the load callback checks that this object still exists.
            Session.Instance.StartCoroutine(LoadTroop(troop));
        }
    }
    
	void Update()
    {
        TryUpdateForm();
        if(queuedSetMaterial != null) {
            // A material queued before the model was ready is retried every frame until the main
            // sub view exists.
            SetMaterial(queuedSetMaterial);
        }
	}

    bool forceLowLod;

    IEnumerator LoadTroop(com.torvinex.wolf.config.TroopTemplate loadingTroop)
    {
        if (loadingTroop != null) {
            // The asset comes from currentTroop, with forceLowLod choosing the low-detail version.
            com.torvinex.wolf.config.UnityAsset prefabAsset = TroopUtils.GetUiPrefabAsset(currentTroop, forceLowLod);

            if (prefabAsset != null) {
                // The factory path places the model right away; only when it yields no model is
                // the prefab loaded asynchronously.
                Model model = EntityModelFactory.Instance ? EntityModelFactory.Instance.GetModelForAsset(prefabAsset, null, true) : null;

                if(model != null) {
                    loadedTroop = model.gameObject;
                    loadedTroop.transform.parent = container.transform;
                    loadedTroop.transform.localPosition = Vector3.zero;
                    loadedTroop.transform.rotation = Quaternion.identity;
                } else {
                    yield return ResourceLoader.Instance.LoadAsync(prefabAsset.id,
                       (prefab) =>
                       {
                           if (prefab)
                           {
                               // The prefab is instantiated only if the troop is still current,
                               // nothing is loaded yet, and both this component and the container
                               // still exist; a load started by an earlier Setup is discarded.
                               if (loadingTroop == currentTroop && loadedTroop == null && this && container != null)
                               {
                                   Transform parent = container.transform;
                                   loadedTroop = Instantiate(prefab, parent.transform.position, Quaternion.identity) as GameObject;
                                   loadedTroop.transform.parent = parent;
                               }
                           }
                       },
                       (float progress)=> {
                           if(loadingTroop == currentTroop) {
                           }
                       },
                       null);
                }
                           
                // Set-up runs after either path; if the callback discarded the prefab, loadedTroop
                // stays null and it is skipped.
                if (loadedTroop != null) {

                    loadedTroop.transform.localRotation = Quaternion.identity;

                    float ui3DPortraitScale = currentTroop.troopUpgradePath.troopIdentity.ui3DPortraitScale;
                    int ui3DIdleCount = currentTroop.troopUpgradePath.ui3DIdleCount;

                    float troopViewScale = 1f;
                    if (GameFeatures.Instance.UI_TroopScale && TroopUtils.GetView(currentTroop) != null)
                        troopViewScale = TroopUtils.GetView(currentTroop).scaleFactor;

                    // For example, a portrait scale of 1.2 and a view scale factor of 0.5 give a
                    // uniform scale of 0.6; the view factor is applied only when the UI_TroopScale
                    // feature is on.
                    float scale = ui3DPortraitScale * troopViewScale;
                    loadedTroop.transform.localScale = new Vector3(scale, scale, scale);

                    // Every child, inactive ones included, takes the container's layer so the
                    // model draws on the same layer as its container.
                    foreach (Transform t in loadedTroop.GetComponentsInChildren<Transform>(true))
                        t.gameObject.layer = container.layer;
                    if (isStasisLocked)
                    {
                        // Legacy Animation components are stopped on locked troops.
                        Animation anims = loadedTroop.GetComponentInChildren<Animation>();
                        if(anims != null) {
                            foreach (Animation anim in loadedTroop.GetComponentsInChildren<Animation>())
                            {
                                anim.Stop();
                            }
                        }
                    }

                    troopViewComponent = loadedTroop.GetComponent<TroopViewComponent>();


                    if(troopViewComponent) {
                        // Uses the shared UI animator controller, or the baked config's when that
                        // one is null.
                        RuntimeAnimatorController baseController = ResourceLoader.Instance.Load<RuntimeAnimatorController>(Config.Shared.uiConfig.troopUiAnimator ?? Config.SharedBaked.uiConfig.troopUiAnimator);

                        if (troopViewComponent.MainSubView) {
                            mainAnimators = troopViewComponent.MainSubView.GetComponentsInChildren<Animator>(true);
                            if (mainAnimators != null) {
                                foreach (Animator anim in mainAnimators) {

                                    // Main animators are given the UI base controller; the
                                    // alternate ones below get none.
                                    SetupAnimator(anim, baseController);

                                    if (anim.isActiveAndEnabled) {

                                        // An animator that is not yet initialized is rebound
                                        // before its parameters are set.
                                        if (!anim.isInitialized)
                                            anim.Rebind();

                                        anim.SetBoolIfExists("enterAsOther", false);
                                        anim.SetBoolIfExists("unlocked", !isStasisLocked);
                                        
                                        if (anim.HasParam("numIdleAnims", AnimatorControllerParameterType.Int))
                                            anim.SetInteger("numIdleAnims", ui3DIdleCount);
                                    }
                                }
                            }
                            if (isStasisLocked)
                                SetChildRenderersToLockedMaterial(troopViewComponent.MainSubView);
                        }

                        if (troopViewComponent.AltSubView) {
                            altAnimators = troopViewComponent.AltSubView.GetComponentsInChildren<Animator>(true);
                            if (altAnimators != null) {
                                foreach (Animator anim in altAnimators) {

                                    SetupAnimator(anim);

                                    if (anim.isActiveAndEnabled) {
                                        if (!anim.isInitialized)
                                            anim.Rebind();

                                        anim.SetBoolIfExists("enterAsOther", true);
                                        anim.SetBoolIfExists("unlocked", !isStasisLocked);
                                    }
                                }
                            }
                            if (isStasisLocked)
                                SetChildRenderersToLockedMaterial(troopViewComponent.AltSubView);
                        }
                    }

                }


            }
        }
    }

    /// <summary>
    /// Holds a material whose application is deferred until the main sub view exists.
    /// </summary>
    Material queuedSetMaterial = null;

    /// <summary>
    /// Applies the material to the main sub view now, or queues it for Update to retry.
    /// </summary>
    public void SetMaterial(Material material) {
        if(troopViewComponent != null && troopViewComponent.MainSubView != null) {
            SetMaterial(troopViewComponent.MainSubView, material);
            queuedSetMaterial = null;
        } else {
            queuedSetMaterial = material;
        }
    }

    /// <summary>
    /// Each renderer in the children has every material slot replaced: a renderer with 3 slots gets
    /// an array holding the same material 3 times.
    /// </summary>
    void SetMaterial( Component go, Material material)
    {
        Renderer[] rs = go.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in rs) {
            r.sharedMaterial = material;
            if(r.sharedMaterials != null && r.sharedMaterials.Length > 0) {
                Material[] mats = new Material[r.sharedMaterials.Length];
                for(int i=0; i<mats.Length; i++) {
                    mats[i] = material;
                }
                r.sharedMaterials = mats;
            }
        }
    }

    /// <summary>
    /// Resolves the locked-material asset for the player's faction, loads it, and passes it to
    /// SetMaterial(Material).
    /// </summary>
    void SetChildRenderersToLockedMaterial(Component go)
    {
        var lockedMaterialAssetId = FactionUtils.Resolve(Config.UIConfig.lockedTroopMaterial, Session.Instance.Profile.Faction.Faction);
        var lockedMaterial = ResourceLoader.Instance.Load<Material>(lockedMaterialAssetId);
        SetMaterial(lockedMaterial);
    }

    /// <summary>
    /// Prefers the UI controller from AnimatorControllerAlternatives. Otherwise, for an override
    /// controller, it makes a copy whose base is the UI controller, so the clip overrides are kept
    /// while the original controller asset stays unchanged.
    /// </summary>
    static void SetupAnimator(Animator anim, RuntimeAnimatorController baseController = null)
    {
        AnimatorControllerAlternatives alts = anim.GetComponent<AnimatorControllerAlternatives>();
        if (alts && !string.IsNullOrEmpty(alts.UIController))
        {
            anim.runtimeAnimatorController = alts.GetController(TroopSubViewComponent.AnimatorControllerType.UI);
        }
        else if (baseController != null && anim.runtimeAnimatorController is AnimatorOverrideController)
        {
            AnimatorOverrideController overrideController = anim.runtimeAnimatorController as AnimatorOverrideController;
            var copy = Instantiate(overrideController);
            copy.runtimeAnimatorController = baseController;
            anim.runtimeAnimatorController = copy;
        }
    }

    bool IsCurrentlyVehicle() {
        return troopViewComponent && troopViewComponent.IsInAltForm;
    }

    /// <summary>
    /// Without an intercept, targets the opposite of the current form and lets the next Update
    /// start the change.
    /// </summary>
    public void HandleTap() {
        if (TapIntercept != null)
        {
            TapIntercept();
        }
        else
        {
            targetVehicle = !IsCurrentlyVehicle();
            changeInProgress = false;
        }
    }

    bool CanChangeForm() {
        return troopViewComponent != null && troopViewComponent.CanChangeForm(currentTroop);
    }

    public void SetChangeFormState(bool asVehicle) {
        if(CanChangeForm()) {
            targetVehicle = asVehicle;
            changeInProgress = false;
        }
    }

    void TryUpdateForm() {
        // Fires only when no change is pending, the troop can change form, and the target differs
        // from the current form.
        if (!changeInProgress && troopViewComponent && CanChangeForm() && targetVehicle != IsCurrentlyVehicle()) {
            changeInProgress = true;
            ChangeForm(!targetVehicle);
        }
    }

    /// <summary>
    /// Going from vehicle to robot triggers the alternate (vehicle) animators; the other way
    /// triggers the main ones, and each direction plays its own sound event.
    /// </summary>
    void ChangeForm(bool vehicleToRobot) {
        if (vehicleToRobot) {
            if(altAnimators != null) {
                foreach (Animator anim in altAnimators) {
                    if (anim)
                        anim.SetTriggerIfExists("uiTap");
                }
            }
        } else {
            if(mainAnimators != null) {
                foreach (Animator anim in mainAnimators) {
                    if(anim)
                        anim.SetTriggerIfExists("uiTap");
                }
            }
        }

        Sound.PostEvent(vehicleToRobot ? "change_asc" : "change_des");
    }

    public void PlayLevelledUp()
    {
        if (mainAnimators != null)
        {
            foreach (Animator anim in mainAnimators)
            {
                // idleRandom is reset to 0 before the "levelledUp" trigger fires.
                if (anim.HasParam("idleRandom", AnimatorControllerParameterType.Float))
                    anim.SetFloat("idleRandom", 0f);
                if (anim)
                    anim.SetTriggerIfExists("levelledUp");
            }
        }
    }
    public void PlayVictory()
    {
        if (mainAnimators != null)
        {
            foreach (Animator anim in mainAnimators)
            {
                if (anim)
                    anim.SetTriggerIfExists("victory");
            }
        }
    }

    /// <summary>
    /// Defaults to 2 units above this object, and uses the first transform whose name ends in
    /// "_chest01" when the model has one.
    /// </summary>
    public Vector3 GetBodyCentre()
    {
        Vector3 pos = transform.position + Vector3.up * 2f;
        if (loadedTroop != null)
        {
            foreach (Transform t in loadedTroop.GetComponentsInChildren<Transform>())
            {
                if (t.name.EndsWith("_chest01"))
                {
                    pos = t.position;
                    break;
                }
            }
        }
        return pos;
    }

    /// <summary>
    /// Sets the playback speed of the main animators only.
    /// </summary>
    public void SetSpeed(float speed)
    {
        if (mainAnimators != null)
        {
            foreach (Animator anim in mainAnimators)
            {
                if (anim)
                {
                    anim.speed = speed;
                }
            }
        }
    }

    /// <summary>
    /// Clears the loaded model and any other children when this container is destroyed.
    /// </summary>
    private void OnDestroy() {
        
        GameObjectUtils.DestroyChildren(container, false);

    }

}
