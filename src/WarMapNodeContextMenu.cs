/*
 * Fills a context menu for one war map node. Setup reads the node view and the war stage, writes
 * the title, owner, role, reward and emblem, and decides which of the battle, replay and scout
 * buttons appear. The buttons start hidden in Awake, so a menu whose node view is missing shows
 * none of them. The click handlers start commands through the shared comms helpers, using
 * WarMap.Current for battle checks and for the callback that returns to the map with the same
 * selection. Close runs OnClosed and then destroys the menu.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.net.config;

public class WarMapNodeContextMenu: MonoBehaviour
{
    /// <summary>
    /// Invoked by Close just before the menu is destroyed.
    /// </summary>
    public Action OnClosed;

    [SerializeField] private UILabel titleLabel;
    [SerializeField] private ButtonSymbol battleButton;
    [SerializeField] private ResourceAmountSymbol battleCost;
    [SerializeField] private ButtonSymbol replayButton;
    [SerializeField] private ButtonSymbol scoutButton;
    [SerializeField] private UILabel pointsLabel;
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UILabel roleLabel;
    [SerializeField] private EmblemSymbol playerEmblem;
    [SerializeField] private ResourceAmountSymbol resourceReward;
    [SerializeField] private GameObject[] rewardObjects;

    private WarContestStage warStage;
    private WarMapNodeView nodeView;

    void Awake()
    {
        if (battleButton != null)
        {
            battleButton.gameObject.SetActive(false);
        }

        if (replayButton != null)
        {
            replayButton.gameObject.SetActive(false);
        }

        if (scoutButton != null)
        {
            scoutButton.gameObject.SetActive(false);
        }
    }

    public void Setup(WarMapNodeView node)
    {
        nodeView = node;
        warStage = Session.Instance.Contests.War;

        if (nodeView)
        {
            if (nodeView.Node != null)
            {
                if (titleLabel != null)
                {
                    // Nodes owned by the alliance creator role are titled as the castle; others
                    // show a one-based base number, so index 0 displays as Base 1.
                    var title = nodeView.Node.role == Config.Shared.globals.allianceCreatorRole.id
                        ? Lang.Tran("war-context-menu-title-king", "Castle")
                        : Lang.Tran("war-context-menu-title-base", "BaseIndex", (nodeView.NodeIndex + 1).ToString(), "Base [BaseIndex]");
                    titleLabel.text = title;
                }

                PopulateUtil.PopulateAlliance(roleLabel, nodeView.Node.role, nodeView.Node.castleLevel);

                PopulateUtil.Populate(nameLabel, nodeView.Node.playerName);

                if (resourceReward != null)
                {
                    resourceReward.Set(warStage.ContestTemplate.currency, nodeView.Node.rewardPoints);
                }

                var clide = node.Node.clide;
                var alliance = node.GetAlliance();
                // Looks up the node owner's progress within the node's alliance so their emblem
                // can be drawn.
                var playerProgress = node.WarStage.FindPlayerProgress(clide, alliance.Id);
                if (playerProgress != null && playerEmblem != null)
                {
                    playerEmblem.Setup(playerProgress.flag, playerProgress.clide);
                }

                if (battleButton)
                {
                    var status = ShouldShowRewards(nodeView);
                    // Reward widgets follow ShouldShowRewards, but only when a battle button
                    // exists.
                    Array.ForEach(rewardObjects, a => GameObjectUtils.SetActiveIfExists(a, status));

                    var canBattleNode = CanBattleNode();
                    battleButton.gameObject.SetActive(canBattleNode);
                    if (canBattleNode)
                    {
                        if (battleCost)
                        {
                            // An attack costs one morale.
                            battleCost.Set(ResourceType.Morale, 1);
                            battleCost.Show();
                        }
                    }
                }

                if (replayButton)
                {
                    // Visible only when the node has at least one stored replay.
                    replayButton.gameObject.SetActive(warStage.FindReplaysForNode(nodeView.Node.nodeId).Count > 0);
                }

                if (scoutButton)
                {
                    scoutButton.gameObject.SetActive(true);
                }
            }
            else
            {
                gameObject.SetActive(false); // node is destroyed, close menu
            }
        }
    }

    public bool CanBattleNode()
    {
        return WarMap.Current.CanBattleNode(nodeView.Node);
    }

    public void BattleClicked()
    {
        // Ignores clicks while the button component is disabled. The battle rules are checked
        // again because they may have changed since Setup.
        if(!battleButton.enabled)
        { return; }
        
        if (nodeView != null && nodeView.Node != null)
        {
            if (CanBattleNode())
            {
                comms.AttackWarNodeCommand.StartCoroutine(nodeView.Node);
            }
        }
    }

    /// <summary>
    /// Rewards show only for a non-rival base the player has not yet passed, and only while the
    /// player has morale. For example, with 3 wins, bases 0 to 2 count as defeated.
    /// </summary>
    private bool ShouldShowRewards(WarMapNodeView warNode)
    {
        var playerProgress = nodeView.WarStage.FindPlayerProgress(Session.Instance.Profile);

        if (playerProgress == null)
        {
            return false;
        }

        var isDefeated = playerProgress.wins > warNode.NodeIndex;
        return !isDefeated && playerProgress.morale > 0 && !warNode.IsRival;
    }

    public void ReplayClicked()
    {
        if (!replayButton.Enabled)
        { return; }

        if (nodeView != null)
        {
            var replays = warStage.FindReplaysForNode(nodeView.Node.nodeId);
            if (replays.Count > 0)
            {
                var allianceId = nodeView.Progress.alliance.id;
                // Prefers replays whose attacker has more wins in this alliance than this node's
                // index, meaning the attacker has moved beyond it; when none qualify, all replays
                // stay candidates.
                var filteredReplays = replays.FindAll(r =>
                {
                    var progress = warStage.FindPlayerProgress(r.AttackClide, allianceId);
                    return progress != null && progress.wins > nodeView.NodeIndex;
                });
                if(filteredReplays.Count > 0)
                {
                    Debug.Log("Replays = " + replays.Count + " wins = " + filteredReplays.Count);
                    replays = filteredReplays;
                }

                // Random.Range with int bounds excludes the upper bound, so the index stays within
                // the list.
                var replayId = replays[UnityEngine.Random.Range(0, replays.Count)];
				comms.ReplayAttackCommand.StartCoroutine(replayId, WarMap.Current.GetReturnToMapFunction());                
            }
        }
    }

    public void ScoutClicked()
    {
        if (!scoutButton.Enabled)
        { return; }

        // Visits the node owner's player, with a callback that returns to the map with the current
        // selection.
        comms.GetPlayerCommand.StartVisitCoroutine(nodeView.Node.clide, WarMap.Current.GetReturnToMapFunction());
    }

    public void Close()
    {
        if (OnClosed != null)
        {
            OnClosed();
        }

        Destroy(gameObject);
    }
}
