/*
 * Sets up one category tile in the shop by evaluating the category's requirement. When the
 * IAP-disable flag resolves true, it also treats a category whose items are all in-app bundles or
 * timelines as not permitted, matching the filter in ShopDialog.Show. Permitted tiles open a
 * ShopCategoryDialog as a sub-dialog on click. The two GameObject arrays switch between permitted
 * and not-permitted visuals.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class ShopDialogCategory : MonoBehaviour
{
	public PortraitPanelSymbol Portrait;
    public GameObject CategoryDialogPrefab;
    public ActionHighlightUi Highlight;
    public RoosterSymbol Rooster;

    [SerializeField] GameObject[] enableIfPermitted;
    [SerializeField] GameObject[] enableIfNotPermitted;
    ShopCategory category;

    void Awake()
    {
        if (Highlight == null)
        {
            Highlight = GetComponentInChildren<ActionHighlightUi>();
        }
    }

	public void Setup(BaseDialog container, ShopCategory category)
	{
        bool permitted = Requirements.Eval(category.requirement);
        if (permitted)
        {
            // A category counts only if at least one item is neither an in-app bundle nor a
            // timeline; null items leave it not permitted.
            if (ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false))
            {
                bool isB1G1Cat = false;
                if (category.items != null)
                {
                    foreach (var item in category.items)
                    {
                        if (item.inAppPurchaseBundle == null && item.inAppPurchaseTimeline == null)
                        {
                            isB1G1Cat = true;
                        }
                    }
                }
                if (!isB1G1Cat)
                {
                    permitted = false;
                }
            }
        }

		// The template is set whether or not the category is permitted, so blocked tiles still
		// show their art.
		Portrait.SetTemplate(category);
        GameObjectUtils.SetAllActive(permitted, enableIfPermitted);
        GameObjectUtils.SetAllActive(!permitted, enableIfNotPermitted);

        if (permitted)
        {
            // Only permitted tiles get a click handler; the new dialog receives the container, not
            // the tile.
            Portrait.Button.ResetOnClick( symbol => {
                var categoryDialog = container.OpenSubDialog<ShopCategoryDialog>(CategoryDialogPrefab);
                categoryDialog.Setup(container, category);
            });
        }

        if (Highlight != null) {
            Highlight.SetHighlightKey(category.id);
        }
        
        this.category = category;

        SetUpRooster();
    }

    private void SetUpRooster()
    {
        if (Rooster != null) {
            // The rooster count is computed by the category through a formula stored on the
            // rooster, so Setup must run first to assign the category.
            Rooster.SetRoosterFormula(CalcRoosterNumber);
        }
    }

    private int CalcRoosterNumber()
    {
        return category.GetRoosterCountForShopCategory();
    }
}
