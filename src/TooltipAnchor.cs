/*
 * Shows a tooltip for a UI widget and keeps it placed beside the widget every frame. ShowTooltip
 * takes the prefab from the config for TooltipKey, or the default prefab when only a requirement
 * is set, parents it under the shared overlay and replaces any tooltip this anchor already showed.
 * UpdatePosition picks a side, places the tooltip just outside the widget bounds with a margin,
 * and can clamp it horizontally to the screen. Static debug state cycles through the active
 * anchors, showing each for half a second.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class TooltipAnchor : MonoBehaviour, Symbolic
{

	public Tooltip DisplayedTooltip;
	[SymbolInternal]
	public string TooltipKey;
	[SymbolInternal]
	public string RequirementTitle;
	public BasePredicate TooltipRequirement;

	[SymbolInternal]
	public bool CtaEnabled, IgnoreContextForCTA;
	[SymbolInternal]
	public int Margin = 10;

	[SymbolInternal]
	public bool ConstrainWithinViewport;	// The tooltip cannot appear outside the main UI frame

	public enum TooltipPosition
	{
		Auto,
		RightAndUp,
		LeftAndUp,
		RightAndDown,
		LeftAndDown,
		BelowLeft, BelowRight,
		AboveLeft, AboveRight
	}
	public TooltipPosition Position;
	public static bool debugShow;
	static int lastUpdateFrame = -1;
	static TooltipAnchor activeAnchor;
	static float activeTime;
	static int debugShowIndex = -1;


	public virtual void ShowTooltip()
	{
		TooltipConfig config = Config.Shared.GetTooltipConfigById(TooltipKey);

		// A requirement alone is enough to show a tooltip; when a config exists, Setup uses the
		// config instead.
		if (config != null || TooltipRequirement != null)
		{
			Analytics.TrackEvent("app.tooltip", "ig_item", TooltipKey);
			UnityAsset asset = config != null ? config.prefab : null;
			if (asset == null)
			{
				asset = Config.Shared.uiConfig.defaultTooltipPrefab;
			}


			GameObject prefab = (GameObject)ResourceLoader.Instance.Load(asset);
			if (!prefab)
			{
				Logger.WarnCh("config", "Failed to load prefab " + asset);
				return;
			}

			TooltipOverlay overlay = TooltipOverlay.Show();
			GameObject go = NGUITools.AddChild(overlay.gameObject, prefab);
			// Each anchor tracks only one tooltip, so the previous instance is destroyed before
			// the new one is stored.
			if (DisplayedTooltip)
				Destroy(DisplayedTooltip.gameObject);
			DisplayedTooltip = go.GetComponent<Tooltip>();

			DisplayedTooltip.IgnoreContextForCTA = IgnoreContextForCTA;
			if (config != null)
			{
				DisplayedTooltip.Setup(config, CtaEnabled);
			}
			else if (TooltipRequirement != null)
			{
				DisplayedTooltip.Setup(RequirementTitle, TooltipRequirement, CtaEnabled);
			}


			UpdatePosition();

		}
		else
		{
			Logger.InfoCh("tooltips", "Missing tooltip", TooltipKey);
		}
	}

	void Update()
	{
		if (DisplayedTooltip)
			UpdatePosition();

		if (debugShow)
			UpdateDebugShow();
	}

	void OnDisable()
	{
		if (DisplayedTooltip)
			Destroy(DisplayedTooltip.gameObject);

	}

	void OnDestroy()
	{
		if (DisplayedTooltip)
			Destroy(DisplayedTooltip.gameObject);
	}
	protected void UpdatePosition()
	{
		var parent = NGUIMath.CalculateRelativeWidgetBounds(RootUI.Instance.transform, this.transform);
		var bounds = NGUIMath.CalculateRelativeWidgetBounds(DisplayedTooltip.transform);

		TooltipPosition position = this.Position;

		Vector3 pos = transform.position;
		UICamera cam = RootUI.Instance.Camera;
		if (cam != null)
		{
			Camera ncam = cam.GetComponent<Camera>();
			if (ncam != null)
				pos = ncam.WorldToScreenPoint(pos);
		}

		float halfWidth = Screen.width * 0.5f;
		float halfHeight = Screen.height * 0.5f;

		// Example: on a 1920x1080 screen, an anchor at screen point (200, 700) is left of centre
		// and in the upper half, so it becomes RightAndDown.
		if (position == TooltipPosition.Auto)
		{
			// left or right side of the widget?
			if (pos.x < halfWidth)
			{
				// attach to the top or bottom
				position = pos.y > halfHeight ? TooltipPosition.RightAndDown : TooltipPosition.RightAndUp;
			}
			else
			{
				position = pos.y > halfHeight ? TooltipPosition.LeftAndDown : TooltipPosition.LeftAndUp;
			}
		}

		DisplayedTooltip.SetPosition(position);
		Vector3 newPosition = new Vector3(0, 0, 0);

		// The first switch pushes the tooltip off the widget along one axis, and the second aligns
		// the other axis to a widget edge.
		switch (position)
		{
			case TooltipPosition.LeftAndUp:
			case TooltipPosition.LeftAndDown:
				// Example: a widget left edge at -100, Margin 10 and tooltip bounds max.x 150 give
				// x = -260, so the tooltip's right edge sits at -110, 10 units left of the widget.
				newPosition.x = parent.min.x - Margin - bounds.max.x;
				break;
			case TooltipPosition.RightAndDown:
			case TooltipPosition.RightAndUp:
				newPosition.x = parent.max.x + Margin - bounds.min.x;
				break;
			case TooltipPosition.BelowLeft:
			case TooltipPosition.BelowRight:
				newPosition.y = parent.min.y - Margin - bounds.max.y;
				break;
			case TooltipPosition.AboveLeft:
			case TooltipPosition.AboveRight:
				newPosition.y = parent.max.y + Margin - bounds.min.y;
				break;
		}

		switch (position)
		{
			case TooltipPosition.RightAndDown:
			case TooltipPosition.LeftAndDown:
				// Down variants line up the tooltip's top with the widget's top, so the tooltip
				// hangs downward.
				newPosition.y = parent.max.y - bounds.max.y;
				break;
			case TooltipPosition.RightAndUp:
			case TooltipPosition.LeftAndUp:
				newPosition.y = parent.min.y - bounds.min.y;
				break;
			case TooltipPosition.BelowLeft:
			case TooltipPosition.AboveLeft:
				newPosition.x = parent.min.x - bounds.min.x;
				break;
			case TooltipPosition.BelowRight:
			case TooltipPosition.AboveRight:
				newPosition.x = parent.max.x - bounds.max.x;
				break;
		}

		if (ConstrainWithinViewport && RootUI.Exists)
		{
			float extentsX = bounds.size.x * .5f;

			Vector2 halfScreenSize = new Vector2(Screen.width, Screen.height) * -.5f;
			// Half the screen size, negated and converted to UI units, gives the left limit; the
			// right limit is its negation.
			float minExtentsX = RootUI.Instance.ScreenPositionToUIPosition(halfScreenSize).x;
			float maxExtentsX = -minExtentsX;

			// Only x is clamped: the position stays half the tooltip width plus Margin inside each
			// limit.
			newPosition.x = Mathf.Clamp(newPosition.x, minExtentsX + extentsX + Margin, maxExtentsX - extentsX - Margin);
		}


		this.DisplayedTooltip.transform.localPosition = newPosition;
	}

	public static void UpdateDebugShow()
	{
		int frame = Time.frameCount;
		// Every anchor calls this during Update, so the frame check makes the timer tick once per
		// frame rather than once per anchor.
		if (lastUpdateFrame == frame)
			return;
		lastUpdateFrame = frame;
		activeTime -= Time.deltaTime;
		if (activeAnchor == null || activeTime <= 0)
			DebugShowNextTooltip();
	}

	public static void DebugShowNextTooltip()
	{
		TooltipAnchor[] anchors = UnityEngine.Object.FindObjectsOfType<TooltipAnchor>();
		TooltipAnchor[] active = System.Array.FindAll(anchors, x => x.gameObject.activeInHierarchy);
		if (active.Length > 0)
		{
			if (activeAnchor != null && activeAnchor.DisplayedTooltip != null)
			{
				Destroy(activeAnchor.DisplayedTooltip.gameObject);
				activeAnchor = null;
			}
			// The index wraps by the current count of active anchors, so it stays in range even
			// when that count changes between calls.
			debugShowIndex = (debugShowIndex + 1) % active.Length;
			activeAnchor = active[debugShowIndex];
			activeAnchor.ShowTooltip();
			activeTime = 0.5f;
		}
	}
}
