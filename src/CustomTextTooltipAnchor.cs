/*
 * Shows a tooltip built from a title and description stored by Set, not from tooltip config.
 * ShowTooltip loads the shared default prefab when none is assigned, spawns it under the overlay,
 * replaces any tooltip already shown, raises OnTooltipShown and then positions it.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class CustomTextTooltipAnchor : TooltipAnchor
{
    public Tooltip ToolTipPrefab;

    private string title;
    private string desc;

    public event Action OnTooltipShown;

    public void Set(string title, string desc)
    {
        this.title = title;
        this.desc = desc;
    }

    public override void ShowTooltip()
    {
        // Nothing is shown only when both strings are null or empty; one non-empty string is
        // enough.
        if (string.IsNullOrEmpty(title) && string.IsNullOrEmpty(desc))
            return;

        if (ToolTipPrefab == null)
        {
            var tooltip = Config.Shared.uiConfig.defaultTooltipPrefab;
            ToolTipPrefab = ((GameObject)ResourceLoader.Instance.Load(tooltip)).GetComponent<Tooltip>();
        }

        if (!ToolTipPrefab)
        {
            Logger.WarnCh("config", "Failed to load tooltip due to prefab being null.");
            return;
        }

        var overlay = TooltipOverlay.Show();
        var tooltipObject = NGUITools.AddChild(overlay.gameObject, ToolTipPrefab.gameObject);

        // The new instance is created before the old one is destroyed, so DisplayedTooltip ends up
        // holding the latest tooltip.
        if (DisplayedTooltip)
            Destroy(DisplayedTooltip.gameObject);

        DisplayedTooltip = tooltipObject.GetComponent<Tooltip>();
        DisplayedTooltip.SetUpTextDirectly(title, desc);

        if (OnTooltipShown != null)
            OnTooltipShown();

        this.UpdatePosition();
    }
}
