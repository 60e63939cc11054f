/*
 * Fills a tooltip's labels and optional call-to-action button, and shows the arrow matching where
 * the tooltip sits relative to its anchor. Text comes from raw strings, from a translated
 * TooltipConfig, or from a requirement predicate's short message. The button appears only when the
 * caller allows it and the session is not in battle, unless IgnoreContextForCTA is set. A click
 * runs the config's actions or the predicate's action.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public class Tooltip : MonoBehaviour
{
    public UILabel Title;
    public UILabel Desc;
    public UILabel SecondaryDesc;
    public ButtonSymbol CtaButton;

    public GameObject ArrowToAboveLeft;
    public GameObject ArrowToAboveRight;
    public GameObject ArrowToLeftTop;
    public GameObject ArrowToLeftBottom;
    public GameObject ArrowToRightTop;
    public GameObject ArrowToRightBottom;
    public GameObject ArrowToBelowLeft;
    public GameObject ArrowToBelowRight;

    public bool IgnoreContextForCTA { get; set; }

    public void SetUpTextDirectly(string title, string desc, string secondaryDesc = "")
    {
        PopulateUtil.Populate(Title, title);
        PopulateUtil.Populate(Desc, desc);
        // Direct text always hides the button, and the secondary line defaults to empty.
        PopulateUtil.Populate(SecondaryDesc, secondaryDesc);

        if (CtaButton)
        {
            CtaButton.gameObject.SetActive(false);
        }
    }

    public void Setup(TooltipConfig tooltipConfig, bool allowCta)
    {
        PopulateUtil.Populate(Title, Lang.Tran(tooltipConfig.title, string.Empty));
        PopulateUtil.Populate(Desc, Lang.Tran(tooltipConfig.description, string.Empty));
        if (CtaButton)
        {
            // Besides the battle check, the button also needs non-null CTA text and at least one
            // action. The click handler is attached only when the button ends up active.
            CtaButton.gameObject.SetActive(allowCta && IsCtaAllowed() && tooltipConfig.ctaText != null
                && tooltipConfig.actions.Length > 0);

            if (CtaButton.gameObject.activeSelf)
            {
                CtaButton.SetText(Lang.Tran(tooltipConfig.ctaText));
                CtaButton.ResetOnClick(sym =>
                {
                    Session.Instance.Actions.Run(tooltipConfig.actions);
                });
            }
        }
    }

    public void Setup(string name, BasePredicate predicate, bool allowCta)
    {
        PopulateUtil.Populate(Title, name);
        // The same context object serves both the message and the click action.
        var context = new RequirementContext();
        PopulateUtil.Populate(Desc, predicate.GetShortMessage(context));
        if (CtaButton)
        {
            bool ctaAllowed = allowCta && IsCtaAllowed();
            CtaButton.gameObject.SetActive(ctaAllowed);
            if (ctaAllowed)
            {
                CtaButton.SetText(Lang.Tran("button-show-me", "Show me"));
                CtaButton.ResetOnClick(sym =>
                {
                    predicate.Act(context, null);
                });
            }
        }
    }

    private bool IsCtaAllowed()
    {
        return IgnoreContextForCTA || !Session.Instance.Context.Contains(c => c is InBattleContext);
    }

    /// <summary>
    /// Each arrow mirrors the position so it points back at the anchor: a tooltip placed
    /// below-right shows the arrow to above-left. At most one arrow is active per position, and
    /// unassigned arrows are skipped.
    /// </summary>
    public void SetPosition(TooltipAnchor.TooltipPosition position)
    {
        if (ArrowToAboveLeft)
            ArrowToAboveLeft.SetActive(position == TooltipAnchor.TooltipPosition.BelowRight);

        if (ArrowToAboveRight)
            ArrowToAboveRight.SetActive(position == TooltipAnchor.TooltipPosition.BelowLeft);

        if (ArrowToBelowLeft)
            ArrowToBelowLeft.SetActive(position == TooltipAnchor.TooltipPosition.AboveRight);

        if (ArrowToBelowRight)
            ArrowToBelowRight.SetActive(position == TooltipAnchor.TooltipPosition.AboveLeft);

        if (ArrowToLeftTop)
            ArrowToLeftTop.SetActive(position == TooltipAnchor.TooltipPosition.RightAndDown);

        if (ArrowToLeftBottom)
            ArrowToLeftBottom.SetActive(position == TooltipAnchor.TooltipPosition.RightAndUp);

        if (ArrowToRightTop)
            ArrowToRightTop.SetActive(position == TooltipAnchor.TooltipPosition.LeftAndDown);

        if (ArrowToRightBottom)
            ArrowToRightBottom.SetActive(position == TooltipAnchor.TooltipPosition.LeftAndUp);
    }
}
