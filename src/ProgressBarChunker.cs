using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Progress in whole steps as a row of chunks, e.g. the steps of a technique level: as many
/// chunks as there are steps, the first ones (as many as are done) in the filled sprite and the
/// rest in the empty one. Chunks are made from the prefab under the grid and kept for reuse.
/// </summary>
public class ProgressBarChunker : MonoBehaviour
{
	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private UISprite chunkPrefab;
	[SerializeField]
	private string filledSpriteName;
	[SerializeField]
	private string emptySpriteName;

	private readonly List<UISprite> chunks = new List<UISprite>();

	public int Current { get; private set; }

	public int Total { get; private set; }

	public void Setup(int current, int total)
	{
		Current = current;
		Total = total;
		GameObject parent = grid != null ? grid.gameObject : gameObject;
		while (chunks.Count < total && chunkPrefab != null)
		{
			chunks.Add(NGUITools.AddChild(parent, chunkPrefab.gameObject).GetComponent<UISprite>());
		}
		for (int i = 0; i < chunks.Count; i++)
		{
			chunks[i].gameObject.SetActive(i < total);
			chunks[i].spriteName = i < current ? filledSpriteName : emptySpriteName;
		}
		if (grid != null)
		{
			grid.Reposition();
		}
	}
}
