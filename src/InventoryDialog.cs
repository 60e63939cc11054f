/*
 * Shows the player's inventory as a sectioned table with a detail portrait and a use button.
 * Populate rebuilds three sections from the profile: currency rewards, chest rewards and owned
 * battle boosts. It lays them out through the two table callbacks and selects the first real item,
 * and SelectItem then fills the portrait and the button. Populate runs again when the inventory
 * reports a change, and on the next Update after UseItem succeeds, through the dirty flag.
 */
using System;
using comms;
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

public class InventoryDialog : BaseDialog
{
	[SerializeField]
	private SAPooledUITable table;
	[SerializeField]
    private InventoryHeader header;
	[SerializeField]
	private InventoryCell cell;
    [SerializeField]
    GameObject Button;
    [SerializeField]
    UILabel countLbl;
    [SerializeField]
    PortraitPanelSymbol Portrait;
    [SerializeField]
    UISprite Background;
    [SerializeField] 
    GameObject emptyPanel;
    [SerializeField]
    GameObject inventoryPanel;

    protected BaseInventoryItem selectedItem;
    protected UserProfile profile;

    /// <summary>
    /// Set by UseItem and cleared by Populate; Update rebuilds the table while it is true.
    /// </summary>
    bool dirty = true;

    List<List<BaseInventoryItem>> sections = new List<List<BaseInventoryItem>>();

    protected override void Start()
    {
        base.Start();

        profile = Session.Instance.InitUserProfile();
        Populate();

        Dialog.CloseClicked += Close;

        profile.Inventory.InventoryChanged += OnInventoryChange;
        profile.RoosterData.SetRoosterToCurrentTime(RoosterType.InventoryViewTime, true);

    }

    public void OnDestroy()
    {
        // Unsubscribing stops the profile from calling Populate on a destroyed dialog.
        profile.Inventory.InventoryChanged -= OnInventoryChange;
    }

    public void OnInventoryChange()
    {
        Populate();
    }

    protected void Populate()
    {
        // Rebuilt from scratch each time, so repeated calls never duplicate entries.
        sections.Clear();

        // Counts only real items and excludes placeholders, so zero means nothing the player owns
        // is listed.
        int itemCount = 0;
        int currentSection = 0;
        int currentSectionRow = 0;
        // Resources
        var items = new List<BaseInventoryItem>();
        foreach (InventoryItemTO inventoryItem in profile.Inventory.Items)
        {
            if (inventoryItem.reward is CurrencyReward)
            {
                var newItem = new InventoryItem(profile, inventoryItem, currentSection, currentSectionRow);
                newItem.SelectionChangeListener = SelectItem;
                items.Add(newItem);
                currentSectionRow++;
                itemCount++;
            }
        }
        if (items.Count == 0)
        {
            // An empty section gets a placeholder, so its header and an empty cell still appear.
            items.Add(new NoInventoryItem(currentSection, currentSectionRow));
        }
        sections.Add(items);

        // Chests
        currentSectionRow = 0;
        currentSection++;

        items = new List<BaseInventoryItem>();
        foreach (InventoryItemTO inventoryItem in profile.Inventory.Items)
        {
            if (inventoryItem.reward is ChestReward)
            {
                ClientChestTemplate chestTemplate = Config.Shared.GetClientChestById((inventoryItem.reward as ChestReward).chestId_id);
                // Chests whose template is missing are still listed; only supply-drop chests are
                // left out.
                if(chestTemplate == null || !chestTemplate.supplyDrop)
                {
                    var newItem = new InventoryItem(profile, inventoryItem, currentSection, currentSectionRow);
                    newItem.SelectionChangeListener = SelectItem;
                    items.Add(newItem);
                    itemCount++;
                }
            }
        }
        if (items.Count == 0)
        {
            items.Add(new NoInventoryItem(currentSection, currentSectionRow));
        }
        sections.Add(items);

        // Battle Boosts
        currentSectionRow = 0;
        currentSection++;

        items = new List<BaseInventoryItem>();
        if (profile != null && profile.Boosts != null)
        {
            foreach (var boost in profile.Boosts.GetOwnedBoosts(null))
            {
                // Boosts are not inventory records, so a record is built around a booster reward
                // to let InventoryItem handle boosts like any other entry.
                InventoryItemTO inventoryItemTO = new InventoryItemTO();
                BattleBoosterReward boostReward = new BattleBoosterReward(Config.Root);
                boostReward.boost_id = boost.boost.id;
                inventoryItemTO.reward = boostReward;
                inventoryItemTO.count = boost.Count;
                
                var item = new InventoryItem(profile, inventoryItemTO, currentSection, currentSectionRow);
                item.SelectionChangeListener = SelectItem;
                items.Add(item);
                itemCount++;
            }
        }
        if (items.Count == 0)
        {
            items.Add(new NoInventoryItem(currentSection, currentSectionRow));
        }
        sections.Add(items);

        table.PopulateSections(sections, PopulateSectionHandle, PopulateSectionRowHandle);

        // With nothing owned, the empty panel replaces the table and no item is selected.
        if (itemCount == 0)
        {
            GameObjectUtils.SetActiveIfExists(emptyPanel, true);
            GameObjectUtils.SetActiveIfExists(inventoryPanel, false);
        }
        else
        {
            GameObjectUtils.SetActiveIfExists(emptyPanel, false);
            GameObjectUtils.SetActiveIfExists(inventoryPanel, true);

            UpdateSelected();
        }

        dirty = false;
    }

	public static InventoryDialog Show()
	{
		UnityAsset name = Config.Shared.uiConfig.inventoryDialog;
		UnityEngine.Object prefab = ResourceLoader.Instance.Load(name);
		var inventoryDialog = RootUI.AddDialogPrefab<InventoryDialog>(prefab);
		return inventoryDialog;
	}

    public override bool IsBlocking 
    {
        get
        {
            return false;
        }
    }

    public void Battle()
    {
        Close();
        Session.Instance.Scenes.GoToWorldMap();
    }

    protected void UpdateSelected()
    {
        // Selects the first non-placeholder item in section order, currency first; if every entry
        // is a placeholder the selection is left unchanged.
        foreach (List<BaseInventoryItem> list in sections)
        {
            foreach (var item in list)
            {
                if(!(item is NoInventoryItem))
                {
                    SelectItem(item);
                    return;
                }
            }
        }

    }

	private GameObject PopulateSectionHandle(SAPooledUITable table, int sectionIndex)
	{
        // Header keys follow section order. For example, index 1 translates
        // Inventory-heading-chests, and an index past the list shows a question mark.
        string[] sections = new string[]{ "currency", "chests", "boosts", "spark" };

        var headerUi = table.GetPooledInstance<InventoryHeader>(this.header);
        if (sectionIndex < sections.Length)
        {
            string tag = "Inventory-heading-" + sections[sectionIndex];
            headerUi.Populate(Lang.Tran(tag));
        }
        else
        {
            headerUi.Populate("?");
        }
        return headerUi.gameObject;
	}

    private GameObject PopulateSectionRowHandle(SAPooledUITable table, BaseInventoryItem item, int sectionIndex, int cellIndex)
    {
        var cellUi = table.GetPooledInstance<InventoryCell>(this.cell);
        // Indices given at construction are overwritten with the table's own, so they always match
        // the row that shows the item.
        item.CellIndex = cellIndex;
        item.SectionIndex = sectionIndex;
        item.Populate(cellUi);
        return cellUi.gameObject;
    }

	public void SelectItem(BaseInventoryItem baseInventoryItem)
	{
        selectedItem = baseInventoryItem;
        // Either field may be unset, so each is checked before use.
        if (Portrait)
        {
            selectedItem.Populate(Portrait);
        }
        if (Button != null)
        {
            // The button shows only when ShouldShowButton is true, so booster and placeholder
            // items hide it.
            Button.SetActive(selectedItem.ShouldShowButton());
        }
	}

	public void UseItem()
    {
        if (selectedItem != null)
        {
            // Use also returns true when it only opens a confirmation, so the table is rebuilt
            // even if the player then cancels.
            if (selectedItem.Use())
            {
                dirty = true;
            }
        }
	}

	protected override void Update () {
		base.Update ();
		if (dirty)
		{
			Populate();
		}
	}
}
