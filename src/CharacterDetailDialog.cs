/*
 * Opens a detail popup for one troop upgrade path and shows that troop's state in its portraits,
 * its status enablers and the shared 3D background scene. Show loads the prefab, adds it to the
 * root UI and then calls Setup. Setup positions the background scene, stores the path, refreshes
 * the status and ties the rotater's drag start and stop to the scene's camera animation. Close
 * runs the base close first and then resets the scene's change-form state.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using UnityEngine;

public class CharacterDetailDialog : BaseDialog
{
    [SerializeField]
    private PortraitPanelSymbol[] portraits = null;
    [SerializeField]
    private TroopStatusEnabler[] enablers = null;
    [SerializeField]
    private ViewRotater     viewRotater = null;
    private TroopUpgradePath    upgradePath = null;

    public static void Show(TroopUpgradePath upgradePath)
    {
        // When the live config has no prefab set, the baked config's prefab is used instead.
        UnityAsset      asset = Config.Shared.uiConfig.troopDetailDialogPrefab ?? Config.SharedBaked.uiConfig.troopDetailDialogPrefab;
        UnityEngine.Object popup = (UnityEngine.Object)ResourceLoader.Instance.Load(asset);
        CharacterDetailDialog comp = RootUI.AddDialogPrefab<CharacterDetailDialog>(popup);
        comp.Setup(upgradePath);
    }

    public void Setup(TroopUpgradePath upgradePath)
    {
        // If already exist, let the CharacterDialog handle it. Else create our own
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
        {
            // When the background scene already exists it is reused with
            // SetupCentralPosition(true). Otherwise Ensure creates it and the call gets false.
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetupCentralPosition(true);
        }
        else
        {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Ensure(Config.Shared.uiConfig.teamScreenBackground, true);
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetupCentralPosition(false);
        }
        
        // The path must be stored before UpdateTroopStatus runs, because that method reads this
        // field.
        this.upgradePath = upgradePath;

        UpdateTroopStatus();

        if (viewRotater)
        {
            var sceneView = DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance;
            viewRotater.Setup(sceneView.Camera.transform, sceneView.TroopContainer.transform, true);
            viewRotater.OnDragStart += sceneView.DisableCameraAnimation;
            viewRotater.OnDragStop += sceneView.EnableCameraAnimation;
        }
    }

    void UpdateTroopStatus()
    {
        UserProfile profile = Session.Instance.Profile;

        // Shows the owned template for the path, or level 1 of the path when the player owns none.
        TroopTemplate   displayTemplate = profile.Troops.GetOwnedTroopTemplate(upgradePath) ?? TroopUtils.GetTroopLevel(upgradePath, 1);
        TroopLevelTO    troopLevel = profile.Troops.GetTroopLevelByUpgradePathId(upgradePath.id);
        TroopUtils.TroopState   troopState = TroopUtils.GetTroopState(troopLevel);


        // Portraits
        if (portraits != null)
        {
            foreach (var p in portraits)
            {
                p.SetTemplate(displayTemplate, false);
            }
        }

        // Status enable/disable
        if (enablers != null)
        {
            foreach (var e in enablers)
            {
                e.Setup(troopState, true);
            }
        }

        // 3D
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
        {
            // The second argument is true only when the troop state includes the StasisLocked
            // flag.
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetTroop(displayTemplate, TroopUtils.HasState(troopState, TroopUtils.TroopState.StasisLocked));
        }
    }

    public void TroopViewTapped()
    {
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
        {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.HandleTap();
        }
    }

    public override void Close()
    {
        base.Close();
        
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
        {
            // Only runs when a background scene instance still exists.
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetChangeFormState(false);
        }
    }
}
