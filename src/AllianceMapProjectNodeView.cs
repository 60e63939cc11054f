/*
 * Renders one alliance project as a 3D model on the alliance map and keeps it in step with the
 * alliance's project progress. Awake resolves the serialized project reference to its template.
 * Start then chooses among three modes: live display that subscribes to ProjectsUpdated, a preview
 * model while alliances are still locked, or hiding the node. Setup and Refresh rebuild the model
 * from the current upgrade status, and GetProjectStatusPair sets currentProject, which Setup reads
 * afterwards. The focus callbacks add a bouncing selection marker and remove it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

[DisallowMultipleComponent]
public class AllianceMapProjectNodeView : MapNodeView<AllianceMapNodeOverlayUI>
{
    /// <summary>
    /// Serialized id that Awake, Start and GetProjectStatusPair each resolve through Config.Shared.
    /// </summary>
    [SerializeField]
    private AllianceProjectReference project;
    /// <summary>
    /// Inclusive level window for the displayed project; a value of 0 disables that bound.
    /// </summary>
    [SerializeField]
    private int minLevel;
    [SerializeField]
    private int maxLevel;
    [SerializeField]
    public AllianceRoleReference associatedRole;
    [SerializeField]
    public Transform modelParent;
    [SerializeField]
    public bool isPreviewable;

    /// <summary>
    /// Resolved once in Awake, so Start, Refresh and SetupOverlay can rely on it.
    /// </summary>
    private AllianceProjectTemplate projectTemplate;
    public AllianceProjectTemplate ProjectTemplate
    {
        get { return projectTemplate; }
    }
    /// <summary>
    /// Set either by GetProjectStatusPair or by Setup's no-upgrade-path branch, and read later in
    /// Setup for the level check and prefab choice.
    /// </summary>
    private AllianceProjectTemplate currentProject;
    /// <summary>
    /// Sticky flag: only the upgrade-path branch of Setup assigns it.
    /// </summary>
    private bool isUpgrading;
    private GameObject model;
    private GameObject selectedModel;
    private Holoville.HOTween.Sequence focusBounceSeq;
    private Holoville.HOTween.Sequence bounceSeq;

    private void Awake()
    {
        projectTemplate = Config.Shared.GetAllianceProjectById(project.id);
    }

    protected override void Start()
    {
        base.Start();

        // The ProjectsUpdated subscription is made only here, and OnDestroy checks the same
        // condition before unsubscribing.
        if (Session.HasProfile && Session.Instance.Profile.Alliance != null)
        {
            // Hide the project interim status
            var allianceInfo = Session.Instance.Profile.Alliance;
            SetVisible(allianceInfo != null && allianceInfo.Projects.Loaded);

            if (allianceInfo.Projects.Loaded)
            {
                Setup(Config.Shared.GetAllianceProjectById(project.id));
            }
            Session.Instance.Profile.Alliance.Projects.ProjectsUpdated += Refresh;
        }
        else if (isPreviewable && !AllianceUtils.AreAlliancesUnlocked())
        {
            SetupPreview(Config.Shared.GetAllianceProjectById(project.id));
        }
        else
        {
            SetVisible(false);
        }
    }

    public bool isMain()
    {
        return projectTemplate != null && projectTemplate.mainProject;
    }

    private void OnDestroy()
    {
        if (Session.HasProfile && Session.Instance.Profile.Alliance != null)
        {
            Session.Instance.Profile.Alliance.Projects.ProjectsUpdated -= Refresh;
        }

        if (selectedModel != null)
        {
            Destroy(selectedModel);
        }
    }

    private void Refresh()
    {
        // Unity's overloaded bool on `this` skips the refresh if the event fires after the
        // component has been destroyed.
        if (this && gameObject != null)
        {
            Setup(projectTemplate);
        }
    }

    /// <summary>
    /// Used by Start when the node is previewable but alliances are still locked; it shows the base
    /// prefab and hides the overlay.
    /// </summary>
    public void SetupPreview(AllianceProjectTemplate project)
    {
        if (model != null)
        {
            Destroy(model);
            model = null;
        }
        SetVisible(true);

        if (project == null)
        {
            SetVisible(false);
            Logger.WarnCh("alliance", "Project is not valid");
            return;
        }

        Transform parent = modelParent != null ? modelParent : transform;
        model = Instantiate(ResourceLoader.Instance.Load(project.prefab), parent.position, parent.rotation) as GameObject;
        model.transform.parent = parent;
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;

        if (overlayUi != null)
        {
            // Hide the overlay too
            overlayUi.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the model from scratch. A null project hides the node and logs a warning.
    /// </summary>
    public void Setup(AllianceProjectTemplate project)
    {
        if (model != null)
        {
            Destroy(model);
            model = null;
        }
        SetVisible(true);

        if (project == null)
        {
            SetVisible(false);
            Logger.WarnCh("alliance", "Project is not valid");
            return;
        }

        Transform parent = modelParent != null ? modelParent : transform;

        // The check reads the field projectTemplate rather than the parameter; Refresh passes that
        // same field.
        if (overlayUi != null && projectTemplate.mainProject)
        {
            overlayUi.SetZoomThreshold(0);
        }

        if (project.upgradePath != null)
        {
            // Determine upgrade state
            var allianceProjectPair = GetProjectStatusPair();
            var status = allianceProjectPair.Current ?? allianceProjectPair.Next;
            // A project that is not built (no current status, or current at level 0) and has no
            // progress on the next step shows the zero-progress prefab and stops. Interactivity is
            // not turned on in that case.
            if (allianceProjectPair.Current == null || allianceProjectPair.Current.Template.level == 0)
            {
                if (allianceProjectPair.Next != null && allianceProjectPair.Next.Progress == 0)
                {
                    // Show default state
                    SetupOverlay();
                    if (projectTemplate.zeroProgressPrefab != null)
                    {
                        model = Instantiate(ResourceLoader.Instance.Load(projectTemplate.zeroProgressPrefab), parent.position, parent.rotation) as GameObject;
                        model.transform.parent = parent;
                    }
                    return;
                }
            }
            // Progress strictly between 0 and 1 counts as upgrading. For example, 0.5 gives true,
            // while 0 and 1 both give false.
            isUpgrading = status.Progress != 1 && status.Progress > 0;
        }
        else
        {
            currentProject = projectTemplate;
        }

        if (currentProject != null)
        {
            // For example, with minLevel 2 and maxLevel 4, level 1 or level 5 hides the node, and
            // level 3 shows it.
            if ((minLevel > 0 && currentProject.level < minLevel) || (maxLevel > 0 && currentProject.level > maxLevel))
            {
                SetVisible(false);
                return;
            }
        }

        // While upgrading, upgradingPrefab is used and falls back to prefab when it is null.
        var modelAsset = isUpgrading ? currentProject.upgradingPrefab ?? currentProject.prefab : currentProject.prefab;

        if (modelAsset != null)
        {
            model = Instantiate(ResourceLoader.Instance.Load(modelAsset), parent.position, parent.rotation) as GameObject;
            model.transform.parent = parent;
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
        }
        SetupOverlay();
        // Clickable colliders are enabled only on the path that reaches here.
        SetInteractivity(true);
    }

    private void SetupOverlay()
    {
        // The portrait symbol shows the current status template, or the next one when nothing is
        // built yet.
        if (overlayUi != null && overlayUi.GetComponent<PortraitPanelSymbol>() != null && projectTemplate != null && projectTemplate.upgradePath != null)
        {
            var allianceProjectPair = GetProjectStatusPair();
            overlayUi.GetComponent<PortraitPanelSymbol>().SetTemplate( (allianceProjectPair.Current ?? allianceProjectPair.Next).Template );
        }
    }

    public void SetupContextMenu(AllianceProjectContextMenu contextMenu)
    {
        contextMenu.Setup(GetProjectStatusPair());
    }

    /// <summary>
    /// Returns the projectStatus that ends up being displayed in the table.
    /// </summary>
    private AllianceProjects.ProjectStatusPair GetProjectStatusPair()
    {
        // Finds or creates the current status for this project's upgrade path. It then returns the
        // pair whose Current or Next template id matches that status's template.
        AllianceProjectTemplate template = Config.Shared.GetAllianceProjectById(project.id);
        AllianceProjects allianceProjects = Session.Instance.Profile.Alliance.Projects;
        AllianceProjectStatus status = allianceProjects.FindOrCreateCurrentStatusByUpgradePath(template.upgradePath.id);
        currentProject = status.Template;

        List<AllianceProjects.ProjectStatusPair> projectPairs = Session.Instance.Profile.Alliance.Projects.GetProjectStatusPairs();
        var allianceProjectPair = projectPairs.Find(a =>
        {
            return (a.Current != null && a.Current.Template.id == currentProject.id) || (a.Next != null && a.Next.Template.id == currentProject.id);
        });

        return allianceProjectPair;
    }

    private void SetVisible(bool visible)
    {
        // Deactivating the GameObject also stops this component, and the overlay is toggled
        // separately.
        gameObject.SetActive(visible);
        if (overlayUi != null)
        {
            overlayUi.gameObject.SetActive(visible);
        }
    }

    private void SetInteractivity(bool isClickable)
    {
        // The search includes inactive children, so children of the spawned model are covered as
        // well.
        Collider[] colliders = this.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = isClickable;
        }
    }

    public override void GainedFocus()
    {
        base.GainedFocus();
        // The marker is spawned only when the model sits directly under this transform and no
        // marker exists yet. It is placed at the model's position with bounce scale 1.3.
        if (modelParent == null && model != null && selectedModel == null && Config.Shared.globals.projectSelectedPrefab != null)
        {
            selectedModel = Instantiate(ResourceLoader.Instance.Load(Config.Shared.globals.projectSelectedPrefab), model.transform.position, Quaternion.identity) as GameObject;
            if (selectedModel)
            {
                focusBounceSeq = TileViewUtils.DoBounceAnimation(selectedModel.transform, focusBounceSeq, 1.3f);
            }
        }
    }

    public override void LostFocus()
    {
        base.LostFocus();
        // The tween is killed before the marker is destroyed so it does not keep animating a
        // destroyed transform.
        if (focusBounceSeq != null)
        {
            focusBounceSeq.Kill();
            focusBounceSeq = null;
        }
        if (selectedModel != null)
        {
            Destroy(selectedModel);
        }
    }

    public void DoBounceAnimation()
    {
        // Passes the previous sequence back in so the helper can handle an animation that is
        // already running.
        bounceSeq = TileViewUtils.DoBounceAnimation(transform, bounceSeq, 1.2f);
    }
}
