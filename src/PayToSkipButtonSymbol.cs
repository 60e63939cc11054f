/*
 * Drives a countdown button that either pays premium currency to skip the remaining time or
 * finishes once the timer runs out. Setup stores the target server time and the cost parameters.
 * Each Update recomputes the remaining duration and its cost through TimeCost. It swaps the
 * countdown and finished object sets and the label only when the finished or free state changes.
 * Clicks raise FinishClicked or PayToSkipClicked, depending on the last evaluated state.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

[RequireComponent(typeof(ButtonSymbol))]
[RequireComponent(typeof(ResourceAmountSymbol))]
public class PayToSkipButtonSymbol : MonoBehaviour, Symbolic
{
	public event Action PayToSkipClicked;
	public event Action FinishClicked;

	[SerializeField, UnityReferenceAttribute("langConfig", "Translation")]
	string finishKey = "button-finish";

	[SerializeField, UnityReferenceAttribute("langConfig", "Translation")]
	string skipForFreeKey = "skip-for-free";
	
	[SymbolInternal, SerializeField]
	GameObject[] countdownActiveObjects;

	[SymbolInternal, SerializeField]
	GameObject[] countdownFinishedObjects;

	ButtonSymbol button;
	ResourceAmountSymbol resourceAmount;

	/// <summary>
	/// Until Setup runs this is DateTime.MinValue, so the remaining duration is negative and the
	/// button reads as finished.
	/// </summary>
	DateTime targetServerTime = DateTime.MinValue;
	bool wasFinishedLastFrame = false;
	bool wasFreeSkipLastFrame = false;
	float multiplier;
	int timeSkipFreeSecs;

	void Awake()
	{
		CacheComponentReferences();
	}

	void CacheComponentReferences()
	{
		if (!button) {
			button = GetComponent<ButtonSymbol>();
			button.ResetOnClick(HandleClick);
		}

		if (!resourceAmount) {
			resourceAmount = GetComponent<ResourceAmountSymbol>();
		}
	}

	public void Setup(DateTime targetServerTime, float multiplier = 1f, int timeSkipFreeSecs = -1)
	{
		// References are cached here as well, so Setup works even when it is called before Awake.
		CacheComponentReferences();

		this.targetServerTime = targetServerTime;
		this.multiplier = multiplier;
		this.timeSkipFreeSecs = timeSkipFreeSecs;
		UpdateTime(true);
	}
	
	void Update()
	{
		UpdateTime(false);
	}

	void UpdateTime(bool forceSetup)
	{
		var duration = targetServerTime - ServerTime.Instance.GetCurrentTime();
		bool isFinished = duration < TimeSpan.Zero;

		int adjustedCost = TimeCost.GetAdjustedCostForTime(duration, multiplier, timeSkipFreeSecs);
		bool isFreeSkip = adjustedCost == 0;

		if (forceSetup
			|| isFinished != wasFinishedLastFrame
			|| isFreeSkip != wasFreeSkipLastFrame) {

			if (countdownActiveObjects != null) {
				foreach (GameObject countdownActive in countdownActiveObjects) {
					countdownActive.SetActiveIfExists(!isFinished && !isFreeSkip);
				}
			}
			if (countdownFinishedObjects != null) {
				foreach (GameObject countdownFinished in countdownFinishedObjects) {
					countdownFinished.SetActiveIfExists(isFinished || isFreeSkip);
				}
			}

			button.SetText(Lang.Tran(isFinished ? finishKey : skipForFreeKey));
			wasFinishedLastFrame = isFinished;
			wasFreeSkipLastFrame = isFreeSkip;
		}

		// The cost is pushed every frame while a paid skip applies, because the duration it is
		// computed from changes each frame.
		if (!isFinished && !isFreeSkip) {
			resourceAmount.SetType(ResourceType.Premium);
			resourceAmount.SetAmount(adjustedCost);
		}
	}

	void HandleClick(ButtonSymbol obj)
	{
		if (wasFinishedLastFrame) {
			if (FinishClicked != null) {
				FinishClicked();
			}

		} else {
			if (PayToSkipClicked != null) {
				PayToSkipClicked();
			}
		}
	}
}
