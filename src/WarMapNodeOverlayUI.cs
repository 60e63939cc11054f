/*
 * Draws the overlay above a war map node. Populate sets the owner portrait, emblem and flag
 * colours, the counts of players attacking or beaten at the node, and the defeated state. Update
 * fades overview widgets in or out according to the main camera's field of view. A node counts as
 * defeated only when it is not a rival node and the player's win count exceeds its index.
 */
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

[RequireComponent(typeof(AllianceMemberPortrait))]
public class WarMapNodeOverlayUI: MapNodeOverlayUI
{
	[SerializeField] private UIWidget[] tintableObjects;
	[SerializeField] private UIWidget[] rivalTintableObjects;
	[SerializeField] private UILabel attackingPlayersLabel;
    [SerializeField] private UILabel defeatedPlayersLabel;
	[SerializeField] private UIWidget[] overviewWidgets;
	[SerializeField] private float overviewZoomThreshold;
	[SerializeField] private float fadingDelay;
	[SerializeField] private BooleanSwitcher defeatedSwitcher;
    [SerializeField] private Color defeatedColour;
	[SerializeField] private EmblemSymbol emblem;
    [SerializeField] private AutoFlagColour flagColour;
	[SerializeField] private AutoFlagColour rivalFlagColour;

    protected override void Populate()
	{
		var warNode = NodeView as WarMapNodeView;
		if(warNode && this)
		{
            if (warNode.Node != null && warNode.WarStage != null)
			{
                var playerProgress = warNode.WarStage.FindPlayerProgress(Session.Instance.Profile);
                // Example: with 2 wins, bases 0 and 1 are defeated and base 2 is not.
                bool defeated = !warNode.IsRival && playerProgress != null && playerProgress.wins > warNode.NodeIndex;

                var avatar = GetComponent<AllianceMemberPortrait>();
                if (!avatar) { return; }

                // The portrait, emblem and flag are set only when the node has owner progress.
                var playerProgressTo = warNode.GetOwnerProgress();
                var alliance = warNode.GetAlliance();

                if (playerProgressTo != null)
				{
						avatar.Setup(playerProgressTo, alliance.Info.Flag, warNode.Node.castleLevel);
						if (emblem) { emblem.Setup(alliance); }

						if (flagColour) {
                            // A defeated node's flag uses the serialized defeatedColour instead of
                            // the alliance colours.
                            if (!defeated) flagColour.Setup(alliance);
                            else flagColour.Setup(defeatedColour, Color.blue);
                        }
				}

                // The rival flag shows whichever alliance does not own this node.
                var rivalAlliance = alliance != Session.Instance.MyAlliance ? Session.Instance.MyAlliance : warNode.WarStage.GetRivalAlliance();
				if(rivalFlagColour) { rivalFlagColour.Setup(rivalAlliance); }

				ShowAttackingPlayerCount(warNode);
                ShowDefeatedPlayerCount(warNode);

                if(defeatedSwitcher != null) { defeatedSwitcher.SetSwitch(defeated); }
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
	
	// Called every frame
	protected override void Update()
	{
		base.Update();
		
		if(Camera.main != null)
		{
			var cameraFieldOfView = Camera.main.fieldOfView;
			foreach(var widget in overviewWidgets)
			{
				if(overviewZoomThreshold > 0)
				{
					// Widgets fade to visible while the field of view is below the threshold and
					// to hidden otherwise; a threshold of zero or less keeps them fully visible.
					TweenAlpha.Begin(widget.gameObject, fadingDelay, cameraFieldOfView < overviewZoomThreshold ? 1f : 0f);
				}
				else
				{
					widget.alpha = 1f;
				}
			}
		}
	}
	
	private void ShowAttackingPlayerCount(WarMapNodeView warNode)
	{
        if (attackingPlayersLabel != null)
        {
			var progress = warNode.WarStage.GetPlayerProgressAtNode(warNode.Node);
			// Players at this node who still have morale count as attackers, and the label hides
			// when there are none.
			var players = progress.FindAll(a => a.morale > 0);
			attackingPlayersLabel.text = players.Count.ToString();
			attackingPlayersLabel.gameObject.SetActive(players.Count > 0);
        }
	}

    private void ShowDefeatedPlayerCount(WarMapNodeView warNode)
    {
		if (defeatedPlayersLabel != null)
        {
			var progress = warNode.WarStage.GetPlayerProgressAtNode(warNode.Node);
			// Players with zero morale count as defeated.
			var players = progress.FindAll(a => a.morale == 0);
			defeatedPlayersLabel.text = players.Count.ToString();
			defeatedPlayersLabel.gameObject.SetActive(players.Count > 0);
        }
    }
}
