/*
 * Overlay for one player emblem: shows a portrait, tints widgets with the alliance colour or a
 * defeated colour, and fills a morale bar. It hides above a camera height threshold.
 */
using com.torvinex.wolf.config;
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class WarMapPlayerNodeOverlayUI : MapNodeOverlayUI{

    float zoomThreshold;

    [SerializeField] private AllianceMemberPortrait memberPortrait;

    [SerializeField, Header("Morale Bar")] private UISprite moraleBar;
    [SerializeField] private UIWidget[] tintableObjects;
    [SerializeField] private MoraleBarColour[] moraleBarColours;
    [SerializeField] private Color defeatedColour;

    UIWidget widget;

    protected override void Awake()
    {
        // A threshold of zero or less turns off zoom fading, and Update then keeps alpha at 1.
        zoomThreshold = GameFeatures.Instance.Map_WarZoomThreshold_Player;
        base.Awake();
        widget = GetComponent<UIWidget>();

        if (memberPortrait == null)
            memberPortrait = GetComponent<AllianceMemberPortrait>();
        // Sets the starting alpha at once, so the first tween does not begin from the widget's
        // default.
        if (widget != null)
            widget.alpha = GetTargetAlpha();
    }

    [SerializeField] float fadingDelay = 0.2f;
    protected override void Update()
    {
        base.Update();
        if (widget != null && Camera.main != null)
        {
            if (zoomThreshold > 0)
            {
                // Restarts a tween toward the target alpha every frame.
                TweenAlpha.Begin(widget.gameObject, fadingDelay, GetTargetAlpha());
            }
            else
            {
                widget.alpha = 1;
            }
        }
    }

    float GetTargetAlpha()
    {
        if (WarMap.Current == null || WarMap.Current.Camera == null)
            return 0;
        // Hidden at or above the threshold; with threshold 20, a camera height of 25 gives 0 and a
        // height of 10 gives 1. With no war map camera it returns 0.
        return zoomThreshold > 0 && WarMap.Current.Camera.CameraHeight >= zoomThreshold ? 0 : 1;
    }

    [System.Serializable]
    private struct MoraleBarColour
    {
        public float MoralePercentageThreshold;
        public Color Colour;
    }

    protected override void Populate()
    {
        var targetNode = NodeView as WarMapPlayerNodeView;
        if (memberPortrait != null && targetNode != null && Session.Exists && Session.Instance.MyAlliance != null && targetNode.Progress != null)
        {
            if (!targetNode.IsRival)
            {
                AllianceMember member = Session.Instance.MyAlliance.Members.Find(targetNode.Progress.clide);
                if (member != null)
                {
                    var isMe = member.Clide == Session.Instance.Profile.Clide;
                    memberPortrait.Setup(member, isMe);
                    if (isMe)
                    {
                        // Clearing the threshold keeps the session player's own overlay always
                        // visible.
                        zoomThreshold = 0;
                    }
                }
            }
            else
            {
                memberPortrait.Setup(targetNode.Progress, Session.Instance.Contests.War.GetRivalAlliance().Info.Flag, 1);
            }

            var alliance = targetNode.IsRival ? Session.Instance.Contests.War.GetRivalAlliance() : Session.Instance.MyAlliance;
            foreach (var tintableObject in tintableObjects)
            {
                if (tintableObject != null)
                {
                    // Morale of zero or below counts as defeated.
                    tintableObject.color = targetNode.Progress.morale > 0
                        ? AllianceUtils.GetBackgroundColour(alliance)
                        : defeatedColour;
                }
            }

            if (Session.Exists && Session.Instance.Contests != null && Session.Instance.Contests.War != null && Session.Instance.Contests.War.ContestTemplate != null)
            {
                var contestConfig = Session.Instance.Contests.War.ContestTemplate.contestConfig as AllianceWarConfig;
                if (moraleBar != null && contestConfig != null)
                {
                    // For example, morale 30 against an initial 120 gives a ratio of 0.25, which
                    // sets both the fill and the colour entry chosen by threshold.
                    var ratio = (float)targetNode.Progress.morale / contestConfig.initialMorale;
                    moraleBar.fillAmount = ratio;
                    moraleBar.color = moraleBarColours.GetElementAtLastPassedPredicate(a => a.MoralePercentageThreshold < ratio).Colour;
                }
            }
        }
    }


}
