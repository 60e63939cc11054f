using System;
using UnityEngine;

/// <summary>
/// The menu of the home base building the player selects: it opens when exactly one building is
/// selected outside edit mode and closes when the selection goes. Opening or closing it tells
/// listeners.
/// </summary>
public class CanvasContextMenu : MonoBehaviour
{
	private WorldEditor editor;

	public bool Opened { get; private set; }
	public TileEntity Entity { get; private set; }

	public event Action<bool> OpenStateChanged;

	private void Start()
	{
		editor = TileWorld.Primary != null ? TileWorld.Primary.Editor : null;
		if (editor != null)
		{
			editor.SelectionsChanged += HandleSelectionsChanged;
		}
		gameObject.SetActive(Opened);
	}

	private void HandleSelectionsChanged()
	{
		if (editor.EditMode || editor.Selections.Count != 1 || editor.Selections[0].Building == null)
		{
			Close();
		}
		else
		{
			Open(editor.Selections[0]);
		}
	}

	public void Open(TileEntity entity)
	{
		Entity = entity;
		gameObject.SetActive(true);
		SetOpened(true);
	}

	public void Close()
	{
		Entity = null;
		SetOpened(false);
		if (this)
		{
			gameObject.SetActive(false);
		}
	}

	private void SetOpened(bool opened)
	{
		if (Opened != opened)
		{
			Opened = opened;
			if (OpenStateChanged != null)
			{
				OpenStateChanged(opened);
			}
		}
	}

	private void OnDestroy()
	{
		if (editor != null)
		{
			editor.SelectionsChanged -= HandleSelectionsChanged;
		}
	}
}
