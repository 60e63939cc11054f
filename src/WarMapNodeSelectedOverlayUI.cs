/*
 * Fills the overlay shown for the selected war map node. Populate writes the owner name and reward
 * points, and turns one button into either a battle button with its morale cost or a scout button,
 * depending on WarMap.Current.CanBattleNode. BattleClicked repeats that decision at click time,
 * either attacking the node or visiting its owner, while ReplayClicked plays a stored replay of
 * the node. A node view without node data hides the overlay.
 */
using UnityEngine;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class WarMapNodeSelectedOverlayUI: MapNodeOverlayUI
{
    private WarContestStage warStage;
    private WarMapNodeView nodeView;

    [SerializeField] private ButtonSymbol battleButton;
    [SerializeField] private ResourceAmountSymbol battleCost;
    [SerializeField] private ButtonSymbol replayButton;
    [SerializeField] private UILabel pointsLabel;

    protected override void Populate()
    {
        nodeView = NodeView as WarMapNodeView;
        warStage = Session.Instance.Contests.War;

        if (nodeView)
        {
            if (nodeView.Node != null)
            {
                PopulateUtil.Populate(nameLabel, nodeView.Node.playerName);
                PopulateUtil.Populate(pointsLabel, 
                    WolfLang.String(warStage.ContestTemplate.currency, nodeView.Node.rewardPoints));

                if (battleButton)
                {
                    // The same button attacks when allowed and scouts otherwise, so its label and
                    // cost change with this check.
                    if (CanBattleNode())
                    {
                        battleButton.SetText(Lang.Tran("war-battle", "Battle"), 0);
                        if (battleCost)
                        {
                            battleCost.Set(ResourceType.Morale, 1);
                            battleCost.Show();
                        }
                    }
                    else
                    {
                        battleButton.SetText(Lang.Tran("war-scout", "Scout"), 0);
                        if (battleCost)
                        {
                            battleCost.Hide();
                        }
                    }
                }

                if (replayButton)
                {
                    // The replay button stays visible but is disabled when the node has no
                    // replays.
                    replayButton.Enabled = warStage.FindReplaysForNode(nodeView.Node.nodeId).Count > 0;
                }
            }
            else
            {
                gameObject.SetActive(false); // node is destroyed
            }
        }
    }

    public bool CanBattleNode()
    {
        return WarMap.Current.CanBattleNode(nodeView.Node);
    }

    public void BattleClicked()
    {
        if (nodeView != null && nodeView.Node != null)
        {
            var playerMorale = warStage.GetPlayerMorale(Session.Instance.Profile);
            // Uses the same conditions as WarMap.CanBattleNode, read afresh so that a state change
            // since Populate still picks the right action.
            if (playerMorale > 0 && warStage.CanPlayerAttackNode(Session.Instance.Profile, nodeView.Node.nodeId))
            {
				comms.AttackWarNodeCommand.StartCoroutine(nodeView.Node);
            }
            else
            {
                comms.GetPlayerCommand.StartVisitCoroutine(nodeView.Node.clide, WarMap.Current.GetReturnToMapFunction());
            }
        }
    }

    public void ReplayClicked()
    {
        if (nodeView != null)
        {
            var replays = warStage.FindReplaysForNode(nodeView.Node.nodeId);
            if (replays.Count > 0)
            {
                // Replays are filtered by the attacker's progress within the alliance of this
                // node's progress data.
                var allianceId = (NodeView as WarMapNodeView).Progress.alliance.id;
                var filteredReplays = replays.FindAll(r =>
                {
                    var progress = warStage.FindPlayerProgress(r.AttackClide, allianceId);
                    // Keeps replays whose attacker has passed this node; when none qualify, all
                    // replays remain candidates.
                    return progress != null && progress.wins > nodeView.NodeIndex;
                });
                if (filteredReplays.Count > 0)
                {
                    Debug.Log("Replays = " + replays.Count + " wins = " + filteredReplays.Count);
                    replays = filteredReplays;
                }

                // Random.Range excludes its int upper bound, and the list is non-empty here, so
                // the chosen index is always valid.
                var replayId = replays[UnityEngine.Random.Range(0, replays.Count)];
				comms.ReplayAttackCommand.StartCoroutine(replayId, WarMap.Current.GetReturnToMapFunction());                
            }
        }
    }
}
