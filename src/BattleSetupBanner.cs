/*
 * A battle-setup slot that holds one committed troop and the shuttle it was given, and shows that
 * troop's portrait, name and empty-slot state. Initialise and ChangeTroop set the committed troop,
 * redraw the portrait and raise OnTroopChanged with the new and previous troop; ChangeTroop also
 * passes the swap to the shuttle first. While a troop is dragged over it, the banner previews that
 * troop instead. A static field tracks the one banner currently previewing, so UpdateHovered
 * clears any other banner's preview before showing its own, and ClearHover resets it.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public class BattleSetupBanner : MonoBehaviour
{
	public TroopSelectorDraggableTroop DraggableTroop;
	
	public UIWidget[] TroopSpaceUseds = new UIWidget[0];
	public UIWidget TroopSpaceBar;

	public GameObject HoveringHighlight;
	public GameObject SlotEmpty;
	public UILabel TroopCount;
	public ButtonSymbol Button;
	
	private TroopTemplate troop;
	private TroopTemplate hoveringTroop;
	
	private TroopShuttle shuttle;
	/// <summary>
	/// Shared by all banners, so at most one shows a hover preview at a time; UpdateHovered and
	/// ClearHover keep it in step.
	/// </summary>
	private static BattleSetupBanner currentlyHovered;
	
	public TroopTemplate GetTroop() {
		return troop;
	}
	
	public event Action<TroopTemplate, TroopTemplate, BattleSetupBanner> OnTroopChanged;

	public void Initialise(TroopTemplate troopTemp, TroopShuttle troopShuttle)
	{
		this.shuttle = troopShuttle;
		this.troop = troopTemp;
		UpdatePortrait();

		// Initialise reports null as the previous troop.
		if (OnTroopChanged != null)
		{
			OnTroopChanged(troopTemp, null, this);
		}
	}

	public void ChangeTroop(TroopTemplate troopTemp, int techniqueLevel)
	{
		// The shuttle is told before this.troop is overwritten, so it still receives the outgoing
		// troop; shuttle is set only in Initialise, which must run first.
		this.shuttle.SwapIn(troopTemp, techniqueLevel, this.troop);
		var oldTroop = this.troop;
		this.troop = troopTemp;
		UpdatePortrait();
		
		if (OnTroopChanged != null)
		{
			OnTroopChanged(troopTemp, oldTroop, this);
		}
	}
	
	public void Awake() {
		// The bar starts at zero width and each used-space widget hidden at zero width.
		if (TroopSpaceBar) {
			TroopSpaceBar.width = 0;
		}
		foreach (var temp in TroopSpaceUseds) {
			if (temp) {
				temp.gameObject.SetActive(false);
				temp.width = 0;
			}
		}
	}
	
	public void UpdateHovered(TroopTemplate hoveredBy) {
		if (currentlyHovered != null && currentlyHovered != this) {
			currentlyHovered.SetHovered(null);
		}
		// Hovering again with the same troop changes nothing here, though any other banner's
		// preview was already cleared above.
		if (this.hoveringTroop != hoveredBy) {
			SetHovered(hoveredBy);
			currentlyHovered = this;
		}
	}

	public static void ClearHover() {
		if (currentlyHovered != null) {
			currentlyHovered.SetHovered(null);
			currentlyHovered = null;
		}
	}

	/// <summary>
	/// Fades the highlight over 0.1 s to alpha 1 while a troop hovers and to 0 when cleared, then
	/// redraws so the preview swaps in or out.
	/// </summary>
	void SetHovered(TroopTemplate hoveredBy) {
		this.hoveringTroop = hoveredBy;
		if (hoveredBy != null) {
			TweenAlpha.Begin(HoveringHighlight, 0.1f, 1);
		} else {
			TweenAlpha.Begin(HoveringHighlight, 0.1f, 0);
		}
		UpdatePortrait();
	}

	private void UpdatePortrait()
	{
		// The preview wins over the committed troop: a banner holding A while B hovers shows B,
		// and SetHovered(null) falls back to A.
		var troopToUse = hoveringTroop ?? this.troop;
		BooleanSwitcher.SetSwitch(gameObject, troopToUse != null);

		if (DraggableTroop != null)
		{
			DraggableTroop.Troop = troopToUse;
		}

		GameObjectUtils.SetActiveIfExists(SlotEmpty, troopToUse == null);
		if (TroopCount != null)
		{
			if (troopToUse != null)
			{
				TroopCount.text = Lang.Tran(EntityTemplateCommonUtils.GetName(troopToUse), null);
			}
			else
			{
				TroopCount.text = string.Empty;
			}
		}
	}

	public TroopShuttle GetShuttle() {
		return shuttle;
	}
}
