using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Lets the player choose the boost to take into battle from the boosts owned, one button each;
/// the choice is passed on and the dialog closes. Closing it otherwise counts as cancelling.
/// </summary>
public class BoostSelectorDialog : BaseDialog
{
	public const string PREFAB_PATH = "UI/dialogs/BoostSelector";

	public UIGrid Grid;
	public ButtonSymbol ItemPrefab;

	private Action<BattleBoost> onSelected;
	private Action onCancelled;
	private bool chosen;

	public static BoostSelectorDialog Show(Action<BattleBoost> onSelected, Action onCancelled)
	{
		BoostSelectorDialog dialog = RootUI.AddDialogPrefab<BoostSelectorDialog>(Resources.Load(PREFAB_PATH));
		if (dialog != null)
		{
			dialog.onSelected = onSelected;
			dialog.onCancelled = onCancelled;
			dialog.Populate();
		}
		return dialog;
	}

	private void Populate()
	{
		if (ItemPrefab == null || !Session.HasProfile)
		{
			return;
		}
		GameObject parent = Grid != null ? Grid.gameObject : gameObject;
		foreach (OwnedBoost owned in Session.Instance.Profile.Boosts.GetOwnedBoosts())
		{
			ButtonSymbol button = NGUITools.AddChild(parent, ItemPrefab.gameObject).GetComponent<ButtonSymbol>();
			button.SetText(Lang.Tran(owned.boost.name, owned.boost.name) + " x" + owned.Count);
			BattleBoost boost = owned.boost;
			button.ResetOnClick(b => Select(boost));
		}
		if (Grid != null)
		{
			Grid.Reposition();
		}
	}

	private void Select(BattleBoost boost)
	{
		chosen = true;
		if (onSelected != null)
		{
			onSelected(boost);
		}
		Close();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (!chosen && onCancelled != null)
		{
			onCancelled();
		}
	}
}
