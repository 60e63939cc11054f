using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The menu of the home base building the player selects: it opens when exactly one building is
/// selected outside edit mode and closes when the selection goes. Opening or closing it tells
/// listeners. It shows the panel for the building's type (the default panel for a type with none
/// of its own); each panel is made once and kept. A panel that ends closes the menu and drops the
/// selection.
/// </summary>
public class CanvasContextMenu : MonoBehaviour
{
	[Serializable]
	public class TypePanel
	{
		public BuildingType type;
		public CanvasContextBase panel;
	}

	[SerializeField] private CanvasContextBase defaultPanel;
	[SerializeField] private TypePanel[] typePanels = new TypePanel[0];

	private WorldEditor editor;
	private readonly Dictionary<CanvasContextBase, CanvasContextBase> panels = new Dictionary<CanvasContextBase, CanvasContextBase>();

	/// <summary>
	/// The panel showing the open entity; null when closed or when no panel is set for it.
	/// </summary>
	public CanvasContextBase Panel { get; private set; }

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
		ShowPanel(entity);
		SetOpened(true);
	}

	public void Close()
	{
		Entity = null;
		HidePanel();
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

	/// <summary>
	/// The back button: the panel goes back a page when it can, otherwise the menu closes.
	/// </summary>
	public void BackClicked()
	{
		if (Panel == null || !Panel.TryGoBack())
		{
			HandlePanelEnded();
		}
	}

	private void ShowPanel(TileEntity entity)
	{
		CanvasContextBase prefab = FindPanelPrefab(entity.TemplateAsBuilding);
		CanvasContextBase panel = null;
		if (prefab != null && !panels.TryGetValue(prefab, out panel))
		{
			panel = NGUITools.AddChild(gameObject, prefab.gameObject).GetComponent<CanvasContextBase>();
			panel.Ended += HandlePanelEnded;
			panels[prefab] = panel;
		}
		if (Panel != panel)
		{
			HidePanel();
		}
		Panel = panel;
		if (Panel != null)
		{
			Panel.gameObject.SetActive(true);
			Panel.Populate(entity);
		}
	}

	private void HidePanel()
	{
		if (Panel != null && Panel)
		{
			Panel.gameObject.SetActive(false);
		}
		Panel = null;
	}

	private CanvasContextBase FindPanelPrefab(BuildingTemplate building)
	{
		if (building != null && typePanels != null)
		{
			foreach (TypePanel typePanel in typePanels)
			{
				if (typePanel != null && typePanel.type == building.type && typePanel.panel != null)
				{
					return typePanel.panel;
				}
			}
		}
		return defaultPanel;
	}

	private void HandlePanelEnded()
	{
		if (editor != null && editor.Selections.Count > 0)
		{
			// The selection change closes the menu.
			editor.Deselect();
		}
		if (Opened)
		{
			Close();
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
