/*
 * Holds one player emblem's war progress and rival flag, which Setup stores for the overlay to
 * read.
 */
using System;
using com.torvinex.wolf.model;
using UnityEngine;

public class WarMapPlayerNodeView : MapNodeView<WarMapPlayerNodeOverlayUI>
{
	public WarPlayerProgressTO Progress { get; private set; }
	public bool IsRival { get; private set; }

	public void Setup(WarPlayerProgressTO playerProgress, bool isRival)
	{
		Progress = playerProgress;
		IsRival = isRival;
	}
}
