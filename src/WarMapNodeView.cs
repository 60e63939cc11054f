/*
 * Draws one stop on an alliance's war track and the player emblems standing on it. Init stores the
 * track progress and node index, subscribes to the war stage's ProgressUpdated, and builds emblems
 * and 3D visuals. Each later update rebuilds the emblems, repopulates the overlay and fires
 * OnRefresh, until OnDestroy unsubscribes. An index at or past the end of the node array marks a
 * finish slot: Node is null, the sprite is hidden and the emblems show players who finished.
 * Emblems go to spawn points near the node, picked with a random seed built from alliance id and
 * node position, so the layout repeats.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using SA.Common.Unity;
using UnityEngine;
using UnityEngine.Serialization;

public class WarMapNodeView : MapNodeView<WarMapNodeOverlayUI>
{
    public WarProgressItemTO Progress { get; private set; }
    public int NodeIndex { get; private set; }
    /// <summary>
    /// Null when NodeIndex is at or past the node count; with 5 nodes, index 5 is the finish slot,
    /// so callers must check for null.
    /// </summary>
    public WarNodeTO Node { get { return NodeIndex >= Progress.nodes.Length ? null : Progress.nodes[NodeIndex]; } }
    public WarContestStage WarStage { get; private set; }
    public bool IsRival { get; private set; }
    public WarPlayerProgressTO PlayerProgress { get; private set; }
    /// <summary>
    /// Invoked at the end of Init's visual setup and after every progress update that reaches a
    /// live view.
    /// </summary>
    public Action OnRefresh;

    [SerializeField] SpriteRenderer sprite;
    [SerializeField] Sprite singleSprite;
    [SerializeField] Sprite multiSprite;
    [SerializeField] Transform emblemContainer;
    [SerializeField] Transform playerTransform;
    /// <summary>
    /// Every descendant of this transform, but not the transform itself, is a candidate emblem
    /// position.
    /// </summary>
    [SerializeField] internal Transform playerSpawns;
    [SerializeField] WarMapPlayerNodeView playerNodePrefab;
    /// <summary>
    /// Exclusive upper bound of the random pick among the nearest free spawns; 3 means one of the
    /// three nearest.
    /// </summary>
    [SerializeField] int playerSpread;
    /// <summary>
    /// Zero or less removes this cap, leaving only the spawn count as a limit.
    /// </summary>
    [SerializeField] int maxVisiblePlayers;
    [SerializeField] BooleanSwitcher rivalAllianceSwitcher;

    [SerializeField, Header("3D Visuals")] CastleLevelVisuals[] castleLevelVisuals;
    [Serializable]
    class CastleLevelVisuals
    {
        [SerializeField] public int minCastleLevel;
        [SerializeField] public GameObject prefab;
    }

    [SerializeField] RoleVisuals[] roleVisuals;
    [Serializable]
    class RoleVisuals
    {
        [SerializeField] public AllianceRoleReference role;
        [SerializeField] public GameObject prefab;
    }

    /// <summary>
    /// The built visuals are kept so each rebuild can destroy the previous instance first.
    /// </summary>
    GameObject currentRoleVisuals;
    GameObject currentCastleLevelVisuals;
    GameObject selectedGo;

    private void Awake()
    {
        // The shared config's prefab wins, and the baked config is used only when it is null.
        var selectedPrefab = Config.Shared.globals.warOutpostSelectedPrefab ?? Config.SharedBaked.globals.warOutpostSelectedPrefab;
        if (selectedPrefab != null)
        {
            // Built once at the node's position, parented to it and hidden until
            // SetSelected(true).
            selectedGo = Instantiate(ResourceLoader.Instance.Load(selectedPrefab) as GameObject, transform.position, Quaternion.identity) as GameObject;
            selectedGo.transform.parent = transform;
            selectedGo.SetActive(false);
        }
    }

    /// <summary>
    /// playerProgress is the index of the node the player has reached; it sets the tint, with the
    /// current node white, passed nodes light grey and later nodes a darker green-grey.
    /// </summary>
    public void Init(WarProgressItemTO progress, int nodeIndex, int playerProgress)
    {
        Progress = progress;
        NodeIndex = nodeIndex;

        WarStage = Session.Instance.Contests.War;
        // Paired with the removal in Reset, which OnDestroy calls.
        WarStage.ProgressUpdated += HandleProgressUpdated;

        // True when the track belongs to an alliance other than the session's own.
        IsRival = progress.alliance.id != Session.Instance.MyAlliance.Id;
        UpdateEmblems();
        Update3DVisuals();
        if (OnRefresh != null)
            OnRefresh();
        if (rivalAllianceSwitcher != null)
            rivalAllianceSwitcher.SetSwitch(IsRival);

        if (nodeIndex < Progress.nodes.Length)
        {
            Color col;
            if (nodeIndex == playerProgress)
            {
                col = Color.white;
            }
            else if (nodeIndex < playerProgress)
            {
                col = new Color(0.9f, 0.9f, 0.9f);
            }
            else
            {
                col = new Color(0.5f, 0.55f, 0.5f);
            }

            if (sprite)
            {
                sprite.color = col;
                // The last real node is scaled to 1.5; other nodes grow along the track as 1 +
                // 0.25 * index / count, so index 2 of 4 gets 1.125 and every earlier node stays
                // below 1.25.
                if (nodeIndex == progress.nodes.Length - 1)
                {
                    sprite.transform.localScale = Vector3.one * 1.5f;
                }
                else
                {
                    sprite.transform.localScale = Vector3.one * (1f + 0.25f * ((float)nodeIndex / (float)progress.nodes.Length));
                }
            }
        }
        else if (sprite)
        {
            // The finish slot has no node of its own, so the marker sprite is hidden.
            sprite.enabled = false;
        }

        SetSelected(false);
    }

    private void HandleProgressUpdated()
    {
        // Unity's overloaded bool is false for a destroyed object, so a handler still attached
        // after destruction does nothing.
        if (this)
        {
            UpdateEmblems();
            if (overlayUi != null) overlayUi.Repopulate();
            if (OnRefresh != null)
                OnRefresh();
        }
    }

    void OnDestroy()
    {
        Reset();
    }

    /// <summary>
    /// Reset is also a Unity editor message sent when the component is reset; WarStage is unset
    /// then, so nothing happens.
    /// </summary>
    void Reset()
    {
        if (WarStage != null)
        {
            WarStage.ProgressUpdated -= HandleProgressUpdated;
        }
    }

    public void SetSelected(bool selected)
    {
        GameObjectUtils.SetActiveIfExists(selectedGo, selected);
    }

    public Alliance GetAlliance()
    {
        // Returns the side opposite to the track's owner: the session's alliance for a rival
        // track, and the rival alliance for our own.
        return Progress.alliance.id != Session.Instance.MyAlliance.Id ? Session.Instance.MyAlliance : WarStage.GetRivalAlliance();
    }

    /// <summary>
    /// Finds, in the war progress of GetAlliance's side, the player whose clide matches this node's
    /// clide; null when any lookup along the way is missing.
    /// </summary>
    public WarPlayerProgressTO GetOwnerProgress()
    {
        var alliance = GetAlliance();
        if (alliance != null && Node != null)
        {
            var warProgress = WarStage.GetProgressOfAlliance(alliance.Id);
            if (warProgress != null && warProgress.playerProgress != null)
            {
                return ArrayUtils.Find(warProgress.playerProgress, (a) => a.clide == Node.clide);
            }
        }

        return null;
    }

    List<WarPlayerProgressTO> GetPlayerProgress()
    {
        return WarStage.GetPlayerProgressAtNode(Node);
    }

    void UpdateEmblems()
    {
        // Skips destroyed views and views whose container or prefab is not assigned.
        if (!this || emblemContainer == null || playerNodePrefab == null)
        {
            return;
        }

        WarPlayerProgressTO[] players;
        if (Node != null)
        {
            players = GetPlayerProgress().ToArray();
        }
        else
        {
            // At the finish slot, the emblems show the players who have finished this track.
            players = WarStage.GetPlayersWhoFinished(Progress);            
        }

        GenerateEmblemSymbols(players);        
    }

    void GenerateEmblemSymbols(WarPlayerProgressTO[] players)
    {
        //Destroy old Emblems but keep placeholder
        var transforms = emblemContainer.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren includes the container itself, which is kept; Destroy takes
        // effect at the end of the frame.
        for (int i = 0; i < transforms.Length; i++)
        {
            var t = transforms[i];
            if (t != emblemContainer.transform)
            {
                Destroy(t.gameObject);
            }
        }

        //Sort most relevant role to the front
        Array.Sort(players, (l, r) => GetRoleRelevance(r.role) - GetRoleRelevance(l.role));

        //Get player spawns
        var availableSpawns = new List<Transform>(playerSpawns.GetComponentsInChildren<Transform>());
        availableSpawns.Remove(playerSpawns.transform);
        // Nearest spawn first by squared distance; the difference is cast to int, so spawns whose
        // squared distances differ by less than 1 compare as equal.
        availableSpawns.Sort((l, r) =>
        {
            var leftDiff = l.position - transform.position;
            return (int)(leftDiff.sqrMagnitude - (r.position - transform.position).sqrMagnitude);
        });

        //random seed per alliance id, so every relevant user sees the same node emblems
        UnityEngine.Random.seed = GetAlliance().Id.GetHashCode() + transform.position.GetHashCode();

        // For example, with a cap of 5, 8 spawns and 3 players the count goes 5, then 3, then 3;
        // with a cap of 0, 10 players and 6 spawns it goes 10, then 6.
        int playerCount = Mathf.Min(this.maxVisiblePlayers, availableSpawns.Count);
        if (this.maxVisiblePlayers <= 0)
        {
            playerCount = players.Length;
        }
        else
        {
            playerCount = Mathf.Min(players.Length, playerCount);
        }
        playerCount = Mathf.Min(playerCount, availableSpawns.Count);

        for (int i = 0; i < playerCount; i++)
        {
            //implement variation by choosing from different positions
            var player = players[i];
            // The clamp keeps the index valid once fewer spawns remain than playerSpread.
            int index = Mathf.Clamp(UnityEngine.Random.Range(0, playerSpread), 0, availableSpawns.Count - 1);
            var spawn = availableSpawns[index];

            var playerNode = Instantiate(playerNodePrefab, spawn.position, Quaternion.identity) as WarMapPlayerNodeView;
            playerNode.transform.parent = emblemContainer;
            playerNode.Setup(player, IsRival);

            // The session player's own emblem is moved to the fixed playerTransform spot.
            if (player.clide == Session.Instance.Profile.Clide && playerTransform)
            {
                playerNode.transform.position = playerTransform.position;
            }

            // Removing the used spawn stops two emblems from sharing one point.
            availableSpawns.RemoveAt(index);
        }

    }

    int GetRoleRelevance(string roleId)
    {
        var role = Config.Shared.GetAllianceRoleConfigById(roleId);
        // Roles missing from the config rank -1.
        return (role != null) ? role.warRelevance : -1;
    }

    void Update3DVisuals()
    {
        UpdateRoleVisuals();
        UpdateCastleLevelVisuals();
    }

    void UpdateRoleVisuals()
    {
        if (currentRoleVisuals != null)
            Destroy(currentRoleVisuals);

        var ownerProgress = GetOwnerProgress();
        if (ownerProgress == null)
            return;

        // Matches the owner's role id, then falls back to the configured default role's entry.
        var roleVisual = Array.Find<RoleVisuals>(roleVisuals, a => a.role.id == ownerProgress.role);

        if (roleVisual == null) //Fallback to Without Alliance role visuals
            roleVisual = Array.Find<RoleVisuals>(roleVisuals, a => a.role.id == Config.Shared.globals.allianceDefaultRole.id);

        if (roleVisual != null && roleVisual.prefab != null)
        {
            currentRoleVisuals = ResourceLoader.Instantiate(roleVisual.prefab) as GameObject;
            currentRoleVisuals.transform.parent = transform;
            currentRoleVisuals.transform.localPosition = Vector3.zero;
        }
    }

    void UpdateCastleLevelVisuals()
    {
        if (currentCastleLevelVisuals != null)
            Destroy(currentCastleLevelVisuals);

        // The finish slot has no castle level, so it gets no castle visuals.
        if (Node == null)
            return;

        var castleVisual = castleLevelVisuals.GetElementAtLastPassedPredicate(a => a.minCastleLevel <= Node.castleLevel);

        if (castleVisual != null && castleVisual.prefab != null)
        {
            currentCastleLevelVisuals = ResourceLoader.Instantiate(castleVisual.prefab) as GameObject;
            currentCastleLevelVisuals.transform.parent = transform;
            currentCastleLevelVisuals.transform.localPosition = Vector3.zero;

            var outpostView = currentCastleLevelVisuals.GetComponent<WarMapOutpostView>();
            if (outpostView != null)
            {
                // The outpost picks its faction look from the same alliance that GetAlliance
                // returns.
                outpostView.SetAlliance(GetAlliance());
            }
        }
    }

    void  OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        if ((playerSpawns != null))
        {
            // Only direct children get spheres, while emblem placement also uses deeper
            // descendants.
            for (var i = 0; i < playerSpawns.childCount; i++)
            {
                var spawn = playerSpawns.GetChild(i);
                Gizmos.DrawSphere(spawn.position, 0.1f);
            }
        }
    }

}
