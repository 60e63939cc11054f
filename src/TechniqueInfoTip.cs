using UnityCode.AssetLoader;
using UnityEngine;

/// <summary>
/// Tooltip for a troop and its technique, filled from the troop template.
/// </summary>
public class TechniqueInfoTip : MonoBehaviour, Symbolic
{
    public UIScalingSprite InternalTroopSprite;

    public UISprite InternalTroopClassSprite;

    public UIScalingSprite InternalTechniqueSprite;

    /// <summary>
    /// Last template drawn; SetTroop compares it by reference, together with isTechnique, to decide
    /// whether a redraw can be skipped.
    /// </summary>
    private com.torvinex.wolf.config.TroopTemplate troopTemplate;

    private com.torvinex.wolf.config.TechniqueTemplate techniqueTemplate;

    public UILabel TransformPointLabel;

    public UILabel InternalNameLabel;

    public UILabel InternalTroopLevelLabel;

    public UIProgressBar InternalTroopXpBar;

    public UILabel InternalTroopClassLabel;

    public GameObject InternalCancelButton;

    public GameObject InternalTooltipHolder;
    private BattleDirector director;
    /// <summary>
    /// Mode of the last draw, where true means technique mode; it is part of the skip check with
    /// troopTemplate.
    /// </summary>
    private bool isTechnique;

    void Start()
    {
        // Hidden until a troop has been set.
        if (troopTemplate == null)
        {
            GameObjectUtils.SetActiveIfExists(InternalTooltipHolder, false);
        }
    }

    /// <summary>
    /// Writes text line index through a LabelSymbol on this GameObject; without that component the
    /// call does nothing, so every text line here is optional.
    /// </summary>
    protected void SetText(string text, int index = 0)
    {
        LabelSymbol labelSymbol = GetComponent<LabelSymbol>();
        if (labelSymbol)
        {
            labelSymbol.SetText(text, index);
        }
    }

    /// <summary>
    /// Order matters here: a full SetTroop redraw deactivates TransformPointLabel, so the cost text
    /// must be written and the label activated after it.
    /// </summary>
    public void SetTroopTechnique(TileEntity troop)
    {
        SetTroop(troop.TemplateAsTroop, true);
        if (TransformPointLabel != null)
        {
            // troop is dereferenced above, so the null check here does not prevent an exception
            // earlier.
            TransformPointLabel.text = (troop == null || troop.Technique == null) ? string.Empty : troop.Technique.GetManaCost().ToString();
            TransformPointLabel.gameObject.SetActive(true);
        }
    }

    public void SetTroop(com.torvinex.wolf.config.TroopTemplate temp, bool technique)
    {
        // Same troop and mode: nothing to redraw.
        if (troopTemplate == temp && isTechnique == technique)
        {
            // The holder is still shown on this path, since HideTooltip may have hidden it after
            // the last draw.
            GameObjectUtils.SetActiveIfExists(InternalTooltipHolder, true);
            return;
        }

        isTechnique = technique;
        troopTemplate = temp;
        if (temp != null)
        {
            // With a null template the previous technique template is kept.
            techniqueTemplate = EntityConfigUtils.GetTechnique(temp);
        }
        if (InternalCancelButton)
        {
            InternalCancelButton.SetActive(false);
        }

        SetText(string.Empty);
        if (InternalNameLabel != null)
        {
            if (troopTemplate != null)
            {
                InternalNameLabel.text = Lang.Tran(EntityTemplateCommonUtils.GetName(troopTemplate));
            }
            else
            {
                InternalNameLabel.text = string.Empty;				
            }
        }
        if (troopTemplate != null)
        {
            if (InternalTroopClassSprite != null)
            {
                ResourceLoader.Instance.LoadInto(InternalTroopSprite, TroopUtils.GetPortrait(troopTemplate));
            }
            if (TroopUtils.GetTroopClass(troopTemplate) != null)
            {
                if (InternalTroopClassSprite != null)
                {
                    ResourceLoader.Instance.LoadInto(InternalTroopClassSprite, TroopUtils.GetTroopClass(troopTemplate).icon);
                }
                if (InternalTroopClassLabel != null)
                {
                    PopulateUtil.Populate(InternalTroopClassLabel, Lang.Tran(TroopUtils.GetTroopClass(troopTemplate).name));
                }
            }
        }
        if (InternalTechniqueSprite != null && techniqueTemplate != null)
        {
            ResourceLoader.Instance.LoadInto(InternalTechniqueSprite, techniqueTemplate.icon);
        }

        // The cost label is hidden on every full redraw, and SetTroopTechnique turns it back on.
        GameObjectUtils.SetActiveIfExists(TransformPointLabel, false);
        GameObjectUtils.SetActiveIfExists(InternalTooltipHolder, true);
        if (troopTemplate != null)
        {
            if (InternalNameLabel != null)
            {
                InternalNameLabel.text = Lang.Tran(EntityTemplateCommonUtils.GetName(troopTemplate));
            }
            if (techniqueTemplate != null)
            {
                SetText(Lang.Tran(techniqueTemplate.name), 0);
                // Line 1 holds the troop description in troop mode and the technique description
                // in technique mode.
                if (!technique)
                {
                    SetText(Lang.TranDesc(EntityTemplateCommonUtils.GetName(troopTemplate)), 1);
                }
                else
                {
                    SetText(Lang.TranDesc(techniqueTemplate.name), 1);
                }
            }
            // The player's profile entry for this troop id; it is used only for the effective XP
            // below.
            var troop = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(troopTemplate.id);
            if (InternalTroopLevelLabel != null)
            {
                var nextCap = TroopUtils.GetNextCap(troopTemplate);
                // A non-positive cap means no further cap, so only the level is shown, e.g. "5"
                // rather than "5/10".
                InternalTroopLevelLabel.text = (nextCap <= 0) ? troopTemplate.level.ToString() : troopTemplate.level + "/" + nextCap;
            }
            if (InternalTroopXpBar != null)
            {
                // Bar fraction is effective XP over the next level's xpRequired, e.g. 30 effective
                // XP toward 120 required gives 0.25.
                int effectiveXp = TroopUtils.GetEffectiveXp(troop);
                var nextTroopTemplate = TroopUtils.GetNextLevel(troopTemplate);
                // With no next level the bar is shown full.
                InternalTroopXpBar.value = (nextTroopTemplate == null)
                    ? 1.0f
                    : ((float)effectiveXp / nextTroopTemplate.xpRequired);
            }
        }
    }

    /// <summary>
    /// Hides the panel but keeps the stored template and mode, so a later SetTroop with the same
    /// values only shows it again.
    /// </summary>
    public void HideTooltip()
    {
        GameObjectUtils.SetActiveIfExists(InternalTooltipHolder, false);
    }

    private void OnDestroy()
    {
    }
}
