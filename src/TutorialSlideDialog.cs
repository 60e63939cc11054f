/*
 * Shows a tutorial slideshow dialog. A slide, either found by id or passed in, supplies the dialog
 * prefab, the title, the button text and a panel prefab that the pooled table fills once per item.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class TutorialSlideDialog : BaseDialog
{


	[SerializeField]
	UILabel titleLabel;

	[SerializeField]
	ButtonSymbol button;

	[SerializeField]
	SAPooledUITable table;

    /// <summary>
    /// An id with no configured slide opens nothing.
    /// </summary>
    public static void ShowDialog(string slideId) {
        TutorialSlide tutorialSlide = Config.Shared.GetTutorialSlideById(slideId);
        if (tutorialSlide != null) {
            TutorialSlideDialog.ShowDialog(tutorialSlide);
        }
    }

    public static BaseDialog ShowDialog(TutorialSlide slide) {
        GameObject dialogWindow = (GameObject)ResourceLoader.Instance.Load(slide.dialogPrefab);
        TutorialSlideDialog tutorialSlideDialog = RootUI.AddDialogPrefab<TutorialSlideDialog>(dialogWindow);
        tutorialSlideDialog.Setup(slide);
        return tutorialSlideDialog;              
	}


	void Setup(TutorialSlide slide)
	{
		titleLabel.text = Lang.Tran(slide.title);
		button.SetText(Lang.Tran(slide.cta));

        // If no visibleItems are specified, use all of the items in the slideshow
        int itemsVisible = slide.visibleItems != 0 ? slide.visibleItems : slide.items.Length;
        table.CreateDragCollider = slide.items.Length > itemsVisible;
        itemsVisible = Mathf.Min(itemsVisible, slide.items.Length);

        GameObject panelPrefab = (GameObject)ResourceLoader.Instance.Load(slide.panelPrefab);
		TutorialSlidePanel basePanel = panelPrefab.GetComponent<TutorialSlidePanel>();

		this.table.Populate(basePanel, slide.items, (panel, item) => panel.Setup(item));
	}
}
