/*
 * Builds and drives the war map scene. Awake caches the war stage and both alliances. Repopulate
 * then lays out one castle view plus one view per base for each alliance, placing them at child
 * transforms of spawn parents and storing them per alliance so that GetNodeAtIndex can find the
 * local alliance's bases by index. A selection change unhighlights the old view, highlights the
 * new one and moves the camera. The selected index is encoded as NodeIndex + 1, the same encoding
 * Awake reads from StartingNodeIndex. Update sends the player home once the war or either alliance
 * is gone, and OnBeforeMapViewLoaded holds loading until alliance members are loaded.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.common;

public class WarMap : MapView
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; node menus and overlays reach the live map through
	/// it.
	/// </summary>
	public static WarMap Current { get; private set; }
	
    /// <summary>
    /// Zero means no initial selection; otherwise the absolute value minus one is the base index to
    /// select, matching the value GetSelectionIndex produces.
    /// </summary>
    public static int StartingNodeIndex;
    /// <summary>
    /// The x coordinate of the vertical axis that GetSpawnPositions reflects positions across when
    /// mirroring.
    /// </summary>
    public float MirrorOffset = 0;
    /// <summary>
    /// Optional spawn parent for the local alliance's nodes; when it is unset, those positions are
    /// the mirrored main spawn positions.
    /// </summary>
    public Transform RivalSpawnPositions;

    private WarContestStage warStage;
    private Alliance rivalAlliance;
    private Alliance myAlliance;
	/// <summary>
	/// Node views per alliance, including each castle view; Populate rebuilds them.
	/// </summary>
	private Dictionary<Alliance, List<WarMapNodeView>> progressNodeViews;
	
	protected override void Awake()
    {
        WarMap.Current = this;
        warStage = Session.Instance.Contests.War;
        rivalAlliance = warStage.GetRivalAlliance();
        myAlliance = Session.Instance.MyAlliance;
		
        // Each non-null key is added before the null check, so the dictionary lookups in GetNodeAtIndex
        // find a list even when nothing was populated.
        progressNodeViews = new Dictionary<Alliance, List<WarMapNodeView>>();
        if (myAlliance != null) progressNodeViews.Add(myAlliance, new List<WarMapNodeView>());
        if (rivalAlliance != null) progressNodeViews.Add(rivalAlliance, new List<WarMapNodeView>());

        if(rivalAlliance != null && myAlliance != null)
        {
            Repopulate();

            // set initial selection and focus
            if(StartingNodeIndex != 0)
            {
                // Example: a StartingNodeIndex of 3 or -3 gives index 2, the third base of the
                // local alliance.
                var index = Mathf.Abs(StartingNodeIndex) - 1;
                var node = GetNodeAtIndex(index);
                if(node)
                {
                    this.Selection = node;
                    var pos = node.transform.position;
                    WarMap.Current.Camera.PanToPosition(pos.x, pos.z, 0, -1);
                }
            }
        }
        base.Awake();
    }
	
	private void Repopulate()
    {
        // Unity's overloaded equality reports a destroyed component as null, so this stops work on
        // a map that has already been destroyed.
        if(this == null)
        { return; }
		
		if(myAlliance == null || rivalAlliance == null)
		{ return; }

		// The rival alliance takes the main spawn positions; the local alliance takes
		// RivalSpawnPositions, or the main ones mirrored when that is unset.
		Populate(rivalAlliance, GetSpawnPositions(spawnPositions));
        Populate(myAlliance, RivalSpawnPositions != null ? GetSpawnPositions(RivalSpawnPositions) : GetSpawnPositions(spawnPositions, true));
   }

	/// <summary>
	/// Destroys the previous views of one alliance and empties its list in place, or creates the
	/// list if the alliance has none, so Populate can always index the dictionary afterwards.
	/// </summary>
	private void ResetProgressNodeViews(Alliance alliance)
	{
		List<WarMapNodeView> views = null;
		if(progressNodeViews.TryGetValue(alliance, out views))
		{
			foreach (WarMapNodeView view in views)
			{
				if(view)
				{ UnityEngine.Object.Destroy(view.gameObject); }
			}
			views.Clear();
		}
		else
		{
			progressNodeViews.Add(alliance, new List<WarMapNodeView>());
		}
	}
	
	private Alliance GetOtherAlliance(Alliance alliance)
	{
		// Any alliance other than the local one, including null, maps to the local alliance; the
		// local alliance maps to the rival.
		return alliance != myAlliance ? myAlliance : rivalAlliance;
	}
	
	/// <summary>
	/// Collects child world positions in child order, and that order decides which node lands where
	/// in Populate.
	/// </summary>
	private List<Vector3> GetSpawnPositions(Transform spawnsParent, bool mirror = false)
	{
		List<Vector3> positions = new List<Vector3>();
        var childCount = spawnsParent.childCount;
		for(var i = 0; i < childCount; i++)
		{
			var pos = spawnsParent.GetChild(i).position;
			if (mirror == true)
            {
                // Reflects x across MirrorOffset: with an offset of 10, x 4 becomes 16 and x 12
                // becomes 8.
                pos.x = MirrorOffset + (MirrorOffset - pos.x) ;
            }
			positions.Add(pos);
		}
		return positions;
	}

	private void Populate(Alliance attackingAlliance, List<Vector3> positions)
	{
		ResetProgressNodeViews(attackingAlliance);
		var views = progressNodeViews[attackingAlliance];

        var warStage = Session.Instance.Contests.War;
		var progress = warStage.GetProgressOfAlliance(attackingAlliance.Id);
		if(progress == null)
		{ return; }
		
		// There must be one position per base plus one for the castle; on a shortfall the alliance
		// is left with no views.
		if(progress.nodes.Length > positions.Count - 1)
		{
			Logger.Error(LoggingCategory.UI,
				string.Format("There are not enough positions ({0}) to fit the nodes returned from the server ({1}).",
					positions.Count, progress.nodes.Length)
			);
			return;
		}

		var nodes = progress.nodes;
		// The last position is the castle, and the leading extras among the rest are dropped so
		// exactly nodes.Length remain. For example, 8 positions and 5 bases put the castle at the
		// 8th and the bases at positions 3 through 7.
		var castlePosition = positions[positions.Count - 1];
		positions.Remove(castlePosition);
        positions.RemoveRange(0, positions.Count - nodes.Length);
		
		var playerProgress = GetPlayerProgress();
		// The player's win count, or -1 when the player has no progress, is passed to every view.
		var playerIndex = playerProgress != null ? playerProgress.wins : -1;

        var castleView = CreateNodeView<WarMapNodeView>(castlePosition);
		views.Add(castleView);
		// The castle is initialised with nodes.Length in the slot where each base gets its own
		// index, which places it after the last base.
		castleView.Init(progress, nodes.Length, playerIndex);
		castleView.Clicked += SetSelection;

		for(int index = 0, count = nodes.Length; index < count; index++)
		{
			var pos = positions[Mathf.Min(index, positions.Count - 1)];
			var view = CreateNodeView<WarMapNodeView>(pos);
			views.Add(view);
			view.Init(progress, index, playerIndex);
			view.Clicked += SetSelection;
		}

		// Clears any selection left over from before the rebuild.
		SetSelection(null);
	}
	
	public WarMapNodeView FindPlayerAttackableNode()
	{
        var playerProgress = GetPlayerProgress();
        if (playerProgress == null)
        { return null; }
        // With wins bases beaten, the next base to attack has index wins; the result is null when
        // no view of the local alliance carries that index.
        var node = GetNodeAtIndex(playerProgress.wins);
		return node;
	}
	
	public void GoToPlayerAttackableNode()
	{
		var node = FindPlayerAttackableNode();
		if(node != null)
		{
			Selection = node;
			var pos = node.transform.position;
			Camera.PanToPosition(pos.x, pos.z, 1, -1);
		}
	}
	
	public WarMapNodeView GetNodeAtIndex(int index)
	{
		// Requires an entry for the local alliance, which Awake adds only when that alliance
		// exists.
		var nodes = progressNodeViews[myAlliance];
		return nodes.Find(c => c.NodeIndex == index);
	}

    private WarPlayerProgressTO GetPlayerProgress()
    {
        var warStage = Session.Instance.Contests.War;
        var playerProgress = warStage.FindPlayerProgress(Session.Instance.Profile);
        return playerProgress;
    }

    private WarMapNodeView WarSelectionNode
    {
        get { return (Selection) as WarMapNodeView; }
    }

    public override void SetSelection(BaseMapNodeView value)
    {
        // Both the old and the new selection must be WarMapNodeView; the old one is unhighlighted
        // first.
        if (Selection) ((WarMapNodeView)Selection).SetSelected(false);
        if (value)
        {
            ((WarMapNodeView)value).SetSelected(true);

            var time = GameFeatures.Instance.Map_WarCameraPanTime;
            var zoomTime = GameFeatures.Instance.Map_WarCameraZoomTime;
            var zoomAmount = GameFeatures.Instance.Map_WarCameraZoomAmount;
            var p = value.transform.position;

            // Pans to the node shifted along x by the configured focus offset, then animates the
            // camera height for the zoom.
            this.Camera.SoftPanToPosition(p.x + GameFeatures.Instance.Map_WarCameraFocusOffset, p.z, time);
            this.Camera.AnimateCameraHeight(zoomAmount, zoomTime);
        }

        base.SetSelection(value);
    }

    public int GetSelectionIndex()
    {
        // 0 means nothing is selected, otherwise the value is NodeIndex + 1. For example, base 2
        // yields 3, which Awake turns back into index 2 when it is read from StartingNodeIndex.
        var index = 0;
        if (Selection)
        {
            index = WarSelectionNode.NodeIndex + 1;
        }

        return index;
    }

    public Action GetReturnToMapFunction()
    {
        // The index is read now, so the callback returns to the selection as it was when the
        // function was built.
        var index = WarMap.Current.GetSelectionIndex();
        return () => { Session.Instance.Scenes.GoToWarMap(index); };
    }

    public bool CanBattleNode(WarNodeTO node)
    {
        var playerMorale = warStage.GetPlayerMorale(Session.Instance.Profile);
        // Battling requires morale left plus the war stage's permission for this node.
        var canBattle = playerMorale > 0 && warStage.CanPlayerAttackNode(Session.Instance.Profile, node.nodeId);

        return canBattle;
    }

    public Alliance OtherAlliance
    {
        // Queried from the session on each read, rather than using the rival cached in Awake.
        get { return Session.Instance.Contests.War.GetRivalAlliance(); }
    }

    void Update()
    {
        // Leaves for the home world once either alliance is gone or the war has ended or not
        // started; disabling the component stops this from repeating every frame.
        if ((rivalAlliance == null) 
            || (Session.Instance.MyAlliance == null) 
            || (Session.Instance.Contests.War is WarStageFinished) 
            || (Session.Instance.Contests.War is WarStageNone)) 
        {
            Session.Instance.Scenes.GoToHomeWorld();
            this.enabled = false;
            return;
        }

        if(Session.Exists)
		{
	        var alliance = Session.Instance.MyAlliance;
			// Reloads member online status whenever it is no longer recent.
			if(alliance != null && !alliance.Members.HasRecentOnlineStatus())
			{
				alliance.Members.LoadOnlineStatus();
			}
		}
    }

    public override IEnumerator OnBeforeMapViewLoaded()
    {
        if (!UserProfile.Current.InAlliance)
        { yield break; }

        var members = UserProfile.Current.Alliance.Members;
        if (!members.Loaded)
        {
            bool failed = false;
            // Success needs no action because the loop below polls Loaded; failure sets the flag
            // so the loop ends, and sends the player home.
            members.Load(
                () => { },
                () =>
                {
                    failed = true;
                    Session.Instance.Scenes.GoToHomeWorld();
                }
            );
            while (!members.Loaded && !failed)
            { yield return null; }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the static reference so nothing reaches a destroyed map.
        WarMap.Current = null;
    }
}
