/*
 * Shows one resource amount through an icon sprite, a number label or a row of counter objects,
 * with an optional bar, cap label, storage-full state and tooltip key. Set, SetCost and SetAmount
 * clamp the value into Amount, then either write DisplayedAmount at once or tween it by property
 * name, and its setter redraws the label, counters and bar. In Auto mode the symbol subscribes to
 * a UserProfile's resource, cap and contest events and pulls fresh values on each change;
 * OnDestroy detaches them. Every frame, Update re-runs UpdateFullLabel, which alternates the full
 * label between the amount and a storage-full text.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using com.torvinex.wolf.config;

public class ResourceAmountSymbol : MonoBehaviour, Symbolic
{
	/// <summary>
	/// Half of the 6-second cycle in UpdateFullLabel: the amount shows for the first 3 seconds and
	/// the storage-full text for the next 3.
	/// </summary>
	private const float fullToggleSecs = 3f;

	public GameObject[] InternalCounters;

	public GameObject[] InternalBackgroundCounters;

	public UISprite InternalSprite;

	public UILabel InternalLabel;

	public UILabel InternalFullLabel;

	public GameObject VisibleWhenFull;

	public GameObject VisibleWhenNotFull;

	public GameObject CounterSpendTarget;

	public bool Auto;

	public bool DeactivateIfZero;

	public ResourceType Type;

	[NonSerialized]
	public string AmountPostfix = string.Empty;

	public string InternalAmountPrefix = string.Empty;

	private int _amount;

	private int _cap;

	public UILabel CapLabel;

	public BoxCollider CapToggleCollider;

	private UserProfile autoUpdatingProfile;

	public bool ShowCapInValueLabel;

	public BarSymbol Bar;

	public InlineIconSymbol InlineIcon;

	private Tweener tweener;

	public bool TooltipEnabled = true;

	public TooltipAnchor TooltipAnchor;

	public bool TooltipCTAEnabled;

	/// <summary>
	/// Starts true so the first UpdateFullLabel runs its body once even when not full.
	/// </summary>
	private bool invalidated = true;

	private float totalTime;

	private int displayedAmount;

	/// <summary>
	/// These caches let UpdateTooltip and SetAmount skip rewriting the tooltip key and cap label
	/// when type, full state or cap have not changed; cachedCap starts at -1 so the first capped
	/// SetAmount always writes the label.
	/// </summary>
	private ResourceType? cachedResourceType = null;

	private bool? cachedCapReached = null;

	private int cachedCap = -1;

	public int Amount
	{
		get
		{
			return _amount;
		}
		private set
		{
			if (value != _amount)
			{
				_amount = value;
				invalidated = true;
			}
		}
	}

	public int Cap
	{
		get
		{
			return _cap;
		}
		private set
		{
			if (value != _cap)
			{
				_cap = value;
				invalidated = true;
			}
		}
	}

	public void OnSymbolUpdated()
	{
		if (Bar == null)
		{
			Bar = GetComponent<BarSymbol>();
		}
		if (InlineIcon == null)
		{
			InlineIcon = GetComponent<InlineIconSymbol>();
		}
		ForceSetType(Type);
	}

	private void Awake()
	{
		if (Bar == null)
		{
			Bar = GetComponent<BarSymbol>();
		}
		if (InlineIcon == null)
		{
			InlineIcon = GetComponent<InlineIconSymbol>();
		}
	}

	private void Start()
	{
		// Shrinking rather than clamping keeps long formatted numbers visible inside the label's
		// bounds.
		if (InternalLabel && InternalLabel.overflowMethod == UILabel.Overflow.ClampContent)
		{
			InternalLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		}
		UpdateBar();
		ForceSetType(Type);
		// The press handler goes on the tooltip anchor when it has a collider, otherwise on the
		// cap toggle collider, never on both.
		if (TooltipAnchor && TooltipAnchor.GetComponent<Collider>())
		{
			ButtonSymbolMessage buttonSymbolMessage = TooltipAnchor.gameObject.AddComponent<ButtonSymbolMessage>();
			buttonSymbolMessage.OnPressAction = OnColliderPress;
		}
		else if (CapToggleCollider)
		{
			ButtonSymbolMessage buttonSymbolMessage = CapToggleCollider.gameObject.AddComponent<ButtonSymbolMessage>();
			buttonSymbolMessage.OnPressAction = OnColliderPress;
		}
		if (Type == ResourceType.Premium && ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false))
		{
			TooltipCTAEnabled = false;
		}
		if (!TooltipEnabled && TooltipAnchor)
		{
			TooltipAnchor.gameObject.SetActive(false);
		}
		if (TooltipAnchor)
		{
			TooltipAnchor.CtaEnabled = TooltipCTAEnabled;
		}
		// Starts auto updating only if no profile was attached before Start and the session
		// already has one.
		if (Auto && autoUpdatingProfile == null && Session.Instance.Profile != null)
		{
			AutoUpdateFromProfile(Session.Instance.Profile);
		}
	}

	public void Set(ResourceType type, int amount, bool animated = false)
	{
		SetType(type);
		// A timer with no time left shows an empty label instead of "0".
		if (type == ResourceType.Timer && amount <= 0 && InternalLabel)
		{
			displayedAmount = 0;
			InternalLabel.text = string.Empty;
		}
		else
		{
			SetAmount(amount, animated);
		}
	}

	public void SetCost(Resource resource, bool animated = false)
	{
		if (resource != null)
		{
			SetType(resource.type);
			SetAmount(resource.amount, animated);
		}
		else
		{
			// A null resource zeroes the amount but keeps the current type and sprite.
			SetAmount(0, animated: false);
		}
	}

	public void SetType(ResourceType type)
	{
		if (Type != type)
		{
			ForceSetType(type);
		}
	}

	private void ForceSetType(ResourceType type)
	{
		Type = type;
		SetSprite(InternalSprite, type);
		UpdateBarColor();
		UpdateTooltip();
	}

	private void UpdateTooltip()
	{
		if (TooltipAnchor)
		{
			// The key is "resource-" plus the lowercased type name, with "-full" appended while
			// the cap is reached and stripped again once it is not.
			if (!cachedResourceType.HasValue || cachedResourceType.Value != Type)
			{
				TooltipAnchor.TooltipKey = "resource-" + Type.ToString().ToLower();
				cachedResourceType = Type;
			}
			bool capReached = IsCapReached();
			TooltipAnchor.CtaEnabled = (TooltipCTAEnabled && !capReached);
			if (!cachedCapReached.HasValue || (cachedCapReached.HasValue && cachedCapReached.Value != capReached))
			{
				string fullSuffix = "-full";
				cachedCapReached = capReached;
				if (capReached)
				{
					TooltipAnchor.TooltipKey += fullSuffix;
				}
				else if (TooltipAnchor.TooltipKey.Contains(fullSuffix))
				{
					TooltipAnchor.TooltipKey = TooltipAnchor.TooltipKey.Replace(fullSuffix, string.Empty);
				}
			}
		}
	}

	public void SetAmount(int value, int cap, bool animated = false)
	{
		// Cap is set before the amount so the clamp in SetAmount uses the new cap.
		Cap = cap;
		SetAmount(value, animated);
		if (CapLabel != null && cachedCap != cap)
		{
			CapLabel.text = "/ " + StringUtils.AddCommasToNumber(Cap);
			cachedCap = cap;
		}
	}

	private void StopTween()
	{
		if (tweener != null)
		{
			tweener.Kill();
			tweener = null;
		}
	}

	public void SetAmount(int value, bool animated = false)
	{
		StopTween();
		// A cap of 0 or less means uncapped; otherwise a value of 120 with cap 100 stores 100.
		if (Cap > 0)
		{
			Amount = Mathf.Min(value, Cap);
		}
		else
		{
			Amount = value;
		}
		if (animated)
		{
			// Kills earlier tweens on this symbol so two DisplayedAmount tweens never run at once.
			HOTween.Kill(this);
			TweenParms tweenParms = new TweenParms();
			tweenParms.NewProp("DisplayedAmount", Amount).Ease(EaseType.EaseOutQuad);
			// A clear bar colour means no bar is shown, so the white flash and the tween back to
			// the type colour happen only for a visible bar; the callback checks this because the
			// object may be destroyed before the tween ends.
			if (BarColor != Color.clear)
			{
				BarColor = Color.white;
				tweenParms.OnComplete(delegate(TweenEvent p_callbackData)
				{
					if (this)
					{
						tweenParms = new TweenParms();
						tweenParms.NewProp("BarColor", GetColor(Type)).Ease(EaseType.EaseOutQuad);
						tweener = HOTween.To(this, Config.UIConfig.resourceAnimation, tweenParms);
					}
				});
			}
			tweener = HOTween.To(this, Config.UIConfig.resourceAnimation, tweenParms);
			if (InternalCounters != null)
			{
				for (int i = 0; i < InternalCounters.Length; i++)
				{
					GameObject counter = InternalCounters[i];
					// When the value fits in the counter row, the first value counters pop in with
					// a scale-up and the rest burst outward, fade and deactivate, flying toward
					// CounterSpendTarget in the parent's local space if one is set.
					if (value <= InternalCounters.Length)
					{
						if (i < value)
						{
							if (!counter.activeSelf || HOTween.IsTweening(counter))
							{
								counter.transform.localScale = Vector3.zero;
								counter.SetActive(true);
								TweenAlpha.Begin(counter, 0.1f, 1f);
								TweenScale.Begin(counter, 0.25f, Vector3.one);
							}
						}
						else if (counter.activeSelf)
						{
							TweenScale tweenScale = TweenScale.Begin(counter, 0.5f, new Vector3(3f, 3f, 1f));
							TweenAlpha.Begin(counter, 0.5f, 0f);
							if (CounterSpendTarget != null)
							{
								TweenPosition.Begin(counter, 0.5f, counter.transform.parent.worldToLocalMatrix.MultiplyPoint3x4(CounterSpendTarget.transform.position));
							}
							tweenScale.AddOnFinished(delegate
							{
								counter.SetActive(false);
							});
						}
					}
					else
					{
						// Too large a value for the row falls back to the non-animated counter
						// layout.
						UpdateCounters(value);
					}
				}
			}
		}
		else
		{
			DisplayedAmount = value;
			UpdateCounters(value);
		}
		UpdateTooltip();
		UpdateStorageVisuals();
	}

	private void UpdateStorageVisuals()
	{
		bool isFull = IsCapReached() && Auto;
		ShowFull(isFull);
	}

	public void ShowFull(bool isFull = true)
	{
		if (VisibleWhenFull)
		{
			VisibleWhenFull.SetActive(isFull);
			if (InternalFullLabel)
			{
				InternalFullLabel.text = StringUtils.AddCommasToNumber(Amount) + AmountPostfix;
			}
		}
		if (VisibleWhenNotFull)
		{
			VisibleWhenNotFull.SetActive(!isFull);
		}
		UpdateFullLabel();
	}

	private void UpdateFullLabel()
	{
		// invalidated is only set by Amount/Cap changes; while the full label is shown, totalTime
		// advances every frame.
		if (!invalidated && !(VisibleWhenFull && VisibleWhenFull.activeSelf && InternalFullLabel && IsCapReached() && Auto))
		{
			return;
		}
		invalidated = false;
		if (VisibleWhenFull && VisibleWhenFull.activeSelf && InternalFullLabel && IsCapReached() && Auto)
		{
			totalTime += Time.deltaTime;
			// Wraps the timer into a 6-second cycle: a totalTime of 7.2 becomes 1.2 and shows the
			// amount, while 4.0 shows the storage-full text.
			totalTime %= 6f;
			if (totalTime < fullToggleSecs)
			{
				InternalFullLabel.text = StringUtils.AddCommasToNumber(Amount);
			}
			else
			{
				InternalFullLabel.text = Lang.Tran("storage-full");
			}
			if (CapLabel != null)
			{
				// The cap label is cleared because the full label already carries the amount.
				CapLabel.text = string.Empty;
			}
		}
		UpdateTooltip();
	}

	private void Update()
	{
		UpdateFullLabel();
	}

	private bool IsCapReached()
	{
		return Cap > 0 && Amount >= Cap;
	}

	private void UpdateCounters(int value)
	{
		if (InternalCounters == null)
		{
			return;
		}
		bool showAllBackgrounds = true;
		// When the value exceeds the counter row and a label exists, the label shows the number
		// instead; only one counter and one background stay on. With 5 counters and value 8,
		// counter 0 is shown and backgrounds 1 to 4 are hidden.
		if (value > InternalCounters.Length && InternalLabel != null)
		{
			value = 1;
			showAllBackgrounds = false;
		}
		for (int i = 0; i < InternalCounters.Length; i++)
		{
			GameObject counter = InternalCounters[i];
			// Stops running counter tweens first so they cannot re-enable a counter after it is
			// set here.
			HOTween.Kill(counter);
			counter.SetActive(i < value);
			if (InternalBackgroundCounters != null && i < InternalBackgroundCounters.Length)
			{
				InternalBackgroundCounters[i].SetActive(showAllBackgrounds || i < value);
			}
		}
	}

	/// <summary>
	/// Public with a setter so HOTween can tween it by the name "DisplayedAmount" in SetAmount.
	/// </summary>
	public int DisplayedAmount
	{
		get
		{
			return displayedAmount;
		}
		set
		{
			displayedAmount = value;
			if (InternalLabel)
			{
				// The number label is used when there are no counters or too few of them. With 3
				// counters, a value of 2 hides the label and lets the counters show it, while 4
				// shows "4".
				if (InternalCounters == null || InternalCounters.Length == 0 || value > InternalCounters.Length)
				{
					string text = StringUtils.AddCommasToNumber(displayedAmount);
					if (ShowCapInValueLabel)
					{
						text = text + " / " + StringUtils.AddCommasToNumber(Cap);
					}
					InternalLabel.text = InternalAmountPrefix + text + AmountPostfix;
					InternalLabel.gameObject.SetActive(true);
				}
				else if (InternalCounters.Length > 0)
				{
					InternalLabel.gameObject.SetActive(false);
				}
			}
			if (InlineIcon)
			{
				InlineIcon.Reposition();
			}
			UpdateBar();
			if (DeactivateIfZero)
			{
				// With DeactivateIfZero, a value of 0 or below hides the whole symbol.
				base.gameObject.SetActive(value > 0);
			}
		}
	}

	private void UpdateBar()
	{
		if (Bar)
		{
			// Without a cap the maximum equals the value, so the bar draws full.
			Bar.SetValue(DisplayedAmount, (Cap > 0) ? Cap : DisplayedAmount);
		}
	}

	private void UpdateBarColor()
	{
		BarColor = GetColor(Type);
	}

	/// <summary>
	/// Also tweened by name in SetAmount; the getter returns clear when there is no bar, which
	/// turns the animated flash off.
	/// </summary>
	public Color BarColor
	{
		get
		{
			return Bar && Bar.InternalMainBar ? Bar.InternalMainBar.color : Color.clear;
		}
		set
		{
			if (Bar)
			{
				UIWidget internalMainBar = Bar.InternalMainBar;
				if (internalMainBar)
				{
					internalMainBar.color = value;
					// Setting clear hides the main bar, and any other colour shows it again.
					if (value == Color.clear)
					{
						internalMainBar.gameObject.SetActive(false);
					}
					else
					{
						internalMainBar.gameObject.SetActive(true);
					}
				}
			}
		}
	}

	public void AutoUpdateFromProfile(UserProfile profile)
	{
		// Unsubscribes from the previous profile before switching, so passing null, as OnDestroy
		// does, detaches all handlers.
		if (autoUpdatingProfile != null)
		{
			autoUpdatingProfile.Resources.Changed -= AutoUpdateProfileOnResourceAmountChanged;
			if (autoUpdatingProfile.EntitiesOwner != null)
			{
				autoUpdatingProfile.EntitiesOwner.StorageCapChanged -= AutoUpdateProfileOnResourceCapChanged;
			}
			autoUpdatingProfile.Contests.StageChanged -= HandleContestStageChanged;
		}
		autoUpdatingProfile = profile;
		if (autoUpdatingProfile != null)
		{
			autoUpdatingProfile.Resources.Changed += AutoUpdateProfileOnResourceAmountChanged;
			if (autoUpdatingProfile.EntitiesOwner != null)
			{
				autoUpdatingProfile.EntitiesOwner.StorageCapChanged += AutoUpdateProfileOnResourceCapChanged;
			}
			// Morale is not read from the resource store, so it listens for contest stage changes
			// and pulls once at once through the war branch.
			if (Type == ResourceType.Morale)
			{
				autoUpdatingProfile.Contests.StageChanged += HandleContestStageChanged;
				HandleContestStageChanged(ContestType.War);
			}
			else
			{
				UpdateForAutoProfile(false);
			}
		}
	}

	private void HandleContestStageChanged(ContestType contestType)
	{
		// The this check is false once the Unity object is destroyed, so late events do nothing.
		if (this && Type == ResourceType.Morale && contestType == ContestType.War)
		{
			UpdateForAutoProfile(false);
		}
	}

	private void AutoUpdateProfileOnResourceCapChanged()
	{
		if (autoUpdatingProfile != null)
		{
			int cap = autoUpdatingProfile.Resources.GetCap(Type);
			if (cap != Cap)
			{
				// Re-applies the current amount with the new cap so it is clamped and the cap
				// label refreshed.
				SetAmount(Amount, cap);
			}
		}
	}

	private void AutoUpdateProfileOnResourceAmountChanged(ResourceType type, int total, int delta)
	{
		if (Type == type)
		{
			UpdateForAutoProfile(true);
		}
	}

	private void UpdateForAutoProfile(bool animated)
	{
		if (this && autoUpdatingProfile != null)
		{
			int amount;
			if (Type == ResourceType.Morale)
			{
				// Morale is shown only while a war stage is in progress; otherwise the symbol
				// hides and nothing else updates.
				if (autoUpdatingProfile.Contests.War is WarStageInProgress)
				{
					base.gameObject.SetActive(true);
					amount = autoUpdatingProfile.Contests.War.GetPlayerMorale(autoUpdatingProfile);
				}
				else
				{
					base.gameObject.SetActive(false);
					return;
				}
			}
			else
			{
				amount = autoUpdatingProfile.Resources.Get(Type);
			}
			bool visible = true;
			// A zero or negative amount hides the symbol only when its resBarVisibility entry has
			// a requirement that currently fails.
			if (amount <= 0)
			{
				ResBarVisibility resBarVisibility = ArrayUtils.Find(Config.Globals.resBarVisibility, (ResBarVisibility r) => r.type == Type);
				if (resBarVisibility != null && resBarVisibility.requirement != null && !Requirements.Eval(resBarVisibility.requirement))
				{
					visible = false;
				}
			}
			if (visible)
			{
				base.gameObject.SetActive(true);
				Cap = autoUpdatingProfile.Resources.GetCap(Type);
				if (CapLabel != null)
				{
					CapLabel.text = "/ " + StringUtils.AddCommasToNumber(Cap);
				}
				SetAmount(amount, animated);
			}
			else
			{
				base.gameObject.SetActive(false);
			}
			// Visibility may have changed, so a SpreadElements parent re-lays out its children.
			SpreadElements componentInParent = GetComponentInParent<SpreadElements>();
			if (componentInParent)
			{
				componentInParent.Spread();
			}
		}
	}

	private void OnColliderPress(bool pressed)
	{
		// Only symbols with a cap and no separate cap label show the cap on press.
		if (pressed && Cap > 0 && CapLabel == null)
		{
			// Restarting by name resets the 5-second display on each press.
			StopCoroutine("DisplayCapTask");
			StartCoroutine("DisplayCapTask");
		}
	}

	private IEnumerator DisplayCapTask()
	{
		// Re-assigning DisplayedAmount redraws the label with, then without, the cap. Resetting
		// totalTime restarts the full-label cycle on the amount.
		totalTime = 0f;
		ShowCapInValueLabel = true;
		DisplayedAmount = displayedAmount;
		yield return new WaitForSeconds(5f);
		ShowCapInValueLabel = false;
		DisplayedAmount = displayedAmount;
	}

	public void OnDestroy()
	{
		StopTween();
		if (InternalCounters != null)
		{
			for (int i = 0; i < InternalCounters.Length; i++)
			{
				HOTween.Kill(InternalCounters[i]);
			}
		}
		AutoUpdateFromProfile(null);
	}

	public static UnityAsset GetIconAsset(ResourceType type)
	{
		UnityAsset result = null;
		ResourceTemplate resourceTemplateByType = ConfigUtils.GetResourceTemplateByType(type);
		if (resourceTemplateByType != null)
		{
			result = resourceTemplateByType.icon;
		}
		return result;
	}

	public static void SetSprite(UISprite sprite, ResourceType type)
	{
		// Custom types keep whatever sprite was set by hand, and a type without an icon disables
		// the sprite.
		if (!sprite || type == ResourceType.Custom)
		{
			return;
		}
		UnityAsset iconAsset = GetIconAsset(type);
		if (iconAsset != null)
		{
			sprite.enabled = true;
			ResourceLoader.Instance.LoadInto(sprite, iconAsset);
		}
		else
		{
			sprite.enabled = false;
		}
	}

	public static Color GetColor(ResourceType type)
	{
		ResourceTemplate resourceTemplateByType = ConfigUtils.GetResourceTemplateByType(type);
		if (resourceTemplateByType != null && resourceTemplateByType.barColor != null)
		{
			return StringUtils.GetColorFromHexString(resourceTemplateByType.barColor);
		}
		// A clear colour here hides the bar through the BarColor setter.
		return Color.clear;
	}

	public void SetChest(ChestReward chest)
	{
		if (InternalSprite)
		{
			if (chest != null)
			{
				InternalSprite.enabled = true;
				ResourceLoader.Instance.LoadInto(InternalSprite, Config.UIConfig.chestIcon);
			}
			else
			{
				InternalSprite.enabled = false;
			}
		}
		if (InternalLabel)
		{
			// Switching to Custom goes through SetType, whose SetSprite returns early for Custom,
			// so the chest icon loaded above stays in place.
			SetType(ResourceType.Custom);
			displayedAmount = 0;
			// A null chest shows the "no chest" text.
			PopulateUtil.Activate(InternalLabel, (chest != null) ? ConfigUtils.GetChestName(chest.chestId_id) : Lang.Tran("chest-none", "No chest"));
		}
		GameObjectUtils.SetActiveIfExists(InternalFullLabel, false);
	}

	public void SetChest(ClientChestTemplate chest)
	{
		if (InternalSprite)
		{
			if (chest != null && chest.icon != null)
			{
				InternalSprite.enabled = true;
				ResourceLoader.Instance.LoadInto(InternalSprite, chest.icon);
			}
			else
			{
				InternalSprite.enabled = false;
			}
		}
		if (InternalLabel)
		{
			// Sets Type directly, so the sprite, bar colour and tooltip are not refreshed for the
			// Custom type.
			Type = ResourceType.Custom;
			displayedAmount = 0;
			InternalLabel.text = ((chest != null) ? ((chest.name != null) ? Lang.Tran(chest.name) : string.Empty) : Lang.Tran("chest-none", "No chest"));
		}
		GameObjectUtils.SetActiveIfExists(InternalFullLabel, false);
	}

	public void Hide()
	{
		// Only the label and sprite are toggled; counters, bar and full-state objects keep their
		// state.
		GameObjectUtils.SetActiveIfExists(InternalLabel, false);
		GameObjectUtils.SetActiveIfExists(InternalSprite, false);
	}

	public void Show()
	{
		GameObjectUtils.SetActiveIfExists(InternalLabel, true);
		GameObjectUtils.SetActiveIfExists(InternalSprite, true);
	}
}
