/*
 * Alliance map node that holds its node type and plays a bounce animation on request.
 */
using Holoville.HOTween;
using UnityEngine;

[DisallowMultipleComponent]
public class AllianceMapNodeView : MapNodeView<AllianceMapNodeOverlayUI>
{
	public AllianceMapNodeType NodeType;

	private Sequence bounceSeq;

	public void DoBounceAnimation()
	{
		this.bounceSeq = TileViewUtils.DoBounceAnimation(base.transform, this.bounceSeq, 1.2f, 0.3f, 1f);
	}
}
