/*
 * Runs a tabbed building panel. Populate gives each tab button a highlight key numbered from 1 and
 * listens for tab changes. It builds the upgrade page from its prefab once, then populates that
 * page and every tab content that has a context panel, and any of them ending closes this panel.
 * The active tab, counted from 1, is written into the world's canvas context and pushed to the
 * session on change or enable; disabling resets it to 0.
 */
using UnityEngine;

public class CanvasCtxTabs : CanvasContextBase
{
	[SerializeField] private SATabbedUI tabs;	//configured in the inspector
	[SerializeField] private CanvasContextUpgrade upgradePrefab;
	[SerializeField] private UIWidget upgradePageArea;

	private CanvasContextUpgrade upgradePage;

	private com.torvinex.wolf.config.MyCanvasContext canvasContext;

	public override void Populate(TileEntity entity)
	{
		base.Populate(entity);

		if(tabs)
		{
			CanvasDirector director = entity.World.FindComponent<CanvasDirector>();
			canvasContext = (director == null) ? null : director.context;

			int index = 1;
			foreach(var item in tabs.Tabs)
			{
				if(item)
				{
					WolfButton btn = item.GetComponent<WolfButton>();
					if(btn)
					{
						btn.SetHighlightKey("context-tab-" + index);
					}
				}

				++index;
			}

			tabs.TabChanged += HandleTabChanged;
			tabs.SetActiveTab(0);
		}

		if(!upgradePage && upgradePageArea && upgradePrefab)
		{
			GameObject go = NGUITools.AddChild(upgradePageArea.gameObject, upgradePrefab.gameObject);
			upgradePage = go.GetComponent<CanvasContextUpgrade>();
			
			UIWidget wid = go.GetComponent<UIWidget>();
			if(wid)
			{
				wid.SetAnchor(upgradePageArea.gameObject, 0, 0, 0, 0);
			}
		}

		if(upgradePage)
		{
			upgradePage.Ended -= HandleTabEnded;
			upgradePage.Ended += HandleTabEnded;
			upgradePage.Populate(entity);
		}

		if(tabs)
		{
			foreach(var go in tabs.TabContents)
			{
				if(go)
				{
					CanvasContextBase ctx = go.GetComponent<CanvasContextBase>();
					if(ctx)
					{
						ctx.Ended -= HandleTabEnded;
						ctx.Ended += HandleTabEnded;

						ctx.Populate(entity);
					}
				}
			}
		}
	}

	private void HandleTabChanged(int index)
	{
		UpdateContext();
	}

	private void OnEnable()
	{
		UpdateContext();
	}

	private void OnDisable()
	{
		if(canvasContext != null)
		{
			canvasContext.contextTab = 0;
		}
	}

	private void UpdateContext()
	{
		// Example: the second tab has index 1 and is stored as 2. The push happens only when the
		// stored value differs, so selecting the same tab again pushes nothing.
		int tab = tabs.ActiveTabIndex + 1;
		if(canvasContext != null && canvasContext.contextTab != tab)
		{
			canvasContext.contextTab = tab;
			Session.Instance.Context.PushContext(canvasContext);
		}
	}

	private void HandleTabEnded()
	{
		End();
	}
}
