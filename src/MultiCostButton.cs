/*
 * Wraps three alternative button variants, for zero, one or two resource costs, behind one click
 * callback and shows only the variant that matches the cost count. Awake routes each present
 * variant's click into HandleClick, which forwards the clicked ButtonSymbol to Clicked. SetText
 * writes the same text to all variants, so switching costs keeps the label.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class MultiCostButton : MonoBehaviour, Symbolic
{
	public ButtonSymbol InternalNoCostButton;

	public ButtonSymbol InternalOneCostButton;

	public ResourceAmountSymbol InternalOneCostResource;

	public ButtonSymbol InternalTwoCostButton;

	public ResourceAmountSymbol InternalTwoCostResourceOne;

	public ResourceAmountSymbol InternalTwoCostResourceTwo;

	public Action<ButtonSymbol> Clicked;

	private ButtonSymbol activeButton;

	public void Awake()
	{
		if (InternalNoCostButton)
		{
			InternalNoCostButton.ResetOnClick(HandleClick);
		}
		if (InternalOneCostButton)
		{
			InternalOneCostButton.ResetOnClick(HandleClick);
		}
		if (InternalTwoCostButton)
		{
			InternalTwoCostButton.ResetOnClick(HandleClick);
		}
	}

	/// <summary>
	/// Picks the variant by cost count and fills its cost symbols. With three or more costs,
	/// activeButton keeps whatever the last call chose, so the previous variant stays shown.
	/// </summary>
	public void SetupCosts(Resource[] costs)
	{
		if (costs == null || costs.Length == 0)
		{
			activeButton = InternalNoCostButton;
		}
		else if (costs.Length == 1)
		{
			activeButton = InternalOneCostButton;
			InternalOneCostResource.SetCost(costs[0]);
		}
		else if (costs.Length == 2)
		{
			activeButton = InternalTwoCostButton;
			InternalTwoCostResourceOne.SetCost(costs[0]);
			InternalTwoCostResourceTwo.SetCost(costs[1]);
		}
		GameObjectUtils.SetActiveIfExists(InternalNoCostButton, InternalNoCostButton == activeButton);
		GameObjectUtils.SetActiveIfExists(InternalOneCostButton, InternalOneCostButton == activeButton);
		GameObjectUtils.SetActiveIfExists(InternalTwoCostButton, InternalTwoCostButton == activeButton);
	}

	public void SetText(string translatedText)
	{
		if (InternalNoCostButton)
		{
			InternalNoCostButton.SetText(translatedText);
		}
		if (InternalOneCostButton)
		{
			InternalOneCostButton.SetText(translatedText);
		}
		if (InternalTwoCostButton)
		{
			InternalTwoCostButton.SetText(translatedText);
		}
	}

	private void HandleClick(ButtonSymbol button)
	{
		if (Clicked != null)
		{
			Clicked(button);
		}
	}

	public void ResetOnClick(Action<ButtonSymbol> newOnClick = null)
	{
		// Clears every earlier subscriber before adding the new one, so calling with no argument
		// leaves clicks unhandled.
		Clicked = null;
		if (newOnClick != null)
		{
			Clicked += newOnClick;
		}
	}
}
