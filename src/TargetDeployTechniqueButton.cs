/*
 * Technique button that floats in screen space over a troop's ability target. Init stores the
 * troop and callbacks, loads an icon, shows the mana cost and sets a highlight key. Each Update
 * finds an ability target near the troop's navigation target and records it in a static map shared
 * by all instances; SetTarget then spreads apart buttons aimed at the same entity by recomputing
 * their desired positions. LateUpdate eases each button toward its desired position and scales it
 * with camera zoom. Press and click forward to the callbacks and drive the info tip.
 */
using System;
using System.Collections.Generic;
using UnityCode.AssetLoader;
using UnityEngine;

public class TargetDeployTechniqueButton : MonoBehaviour
{
    public UIScalingSprite TroopSprite;
    public GameObject Container;
    public UILabel TransformPointLabel;
    private TileEntity troop;
    private Action<ButtonSymbol, bool> press;
    private Action<ButtonSymbol> click;
    /// <summary>
    /// Shared by every instance, this maps each button to its current target so buttons on one
    /// entity can be offset from each other. Entries are removed in OnDestroy.
    /// </summary>
    private static readonly Dictionary<TargetDeployTechniqueButton, TileEntity> activeButtons = new Dictionary<TargetDeployTechniqueButton, TileEntity>();
    private Vector3 currentPos;
    private Vector3 desiredPos;
    /// <summary>
    /// Stays false until a first target is found, and until then LateUpdate neither moves nor
    /// scales the button.
    /// </summary>
    private bool hasSetPos = false;
    private TileWorld world;
    private TechniqueInfoTip techniqueInfoTip;

    public void Init(TileEntity troopEntity, Action<ButtonSymbol, bool> pressCallback, Action<ButtonSymbol> clickCallback)
    {
        troop = troopEntity;
        if (troop != null)
        {
            world = troop.World;
        }
        press = pressCallback;
        click = clickCallback;
        if (troopEntity != null && troopEntity.TemplateAsTroop != null)
        {
            // The icon falls back to the troop portrait when the troop has no technique or the
            // technique has no icon.
            if (EntityConfigUtils.GetTechnique(troopEntity.TemplateAsTroop) != null && EntityConfigUtils.GetTechnique(troopEntity.TemplateAsTroop).icon != null)
            {
                ResourceLoader.Instance.LoadInto(
                  TroopSprite,
                  EntityConfigUtils.GetTechnique(troopEntity.TemplateAsTroop).icon,
                  true);
            }
            else
            {
                ResourceLoader.Instance.LoadInto(
                  TroopSprite,
                  TroopUtils.GetPortrait(troopEntity.TemplateAsTroop),
                  true);
            }

            if (TransformPointLabel && troopEntity.Technique != null)
            {
                TransformPointLabel.gameObject.SetActive(true);
                TransformPointLabel.text = StringUtils.AddCommasToNumber(troopEntity.Technique.GetManaCost());
            }

            if (troopEntity.Technique != null)
            {
                var highlighter = NGUITools.AddMissingComponent<ActionHighlightUi>(gameObject);
                var abilityId = troopEntity.Technique.GetTechniqueTemplate().id;
                Logger.DebugCh
                    (
                        "UI",
                        "Setting technique highlight: " + abilityId
                    );
                highlighter.SetHighlightKey(abilityId);
            }
        }
    }

    private void Start()
    {
        ButtonSymbol buttonSymbol = GetComponent<ButtonSymbol>();
        buttonSymbol.OnPress += HandleOnPress;
        buttonSymbol.OnClick += HandleOnClick;
    }

    /// <summary>
    /// Both callbacks receive null rather than the pressed button symbol.
    /// </summary>
    private void HandleOnClick(ButtonSymbol obj)
    {
        if (click != null)
        {
            click(null);
        }

        if (techniqueInfoTip != null)
        {
            techniqueInfoTip.HideTooltip();
        }
    }

    private void HandleOnPress(ButtonSymbol obj, bool pressed)
    {
        if (press != null)
        {
            press(null, pressed);
        }

        if (Container != null)
        {
            // The container hides while the button is held and reappears on release.
            Container.SetActive(!pressed);
        }

        if (techniqueInfoTip != null)
        {
            if (pressed)
            {
                // Reads troop, so setting a tip assumes Init was given a non-null troop.
                techniqueInfoTip.SetTroop(troop.TemplateAsTroop, true);
            }
            else
            {
                techniqueInfoTip.HideTooltip();
            }
        }
    }

    public void SetTechniqueInfoTip(TechniqueInfoTip techniqueInfoTip)
    {
        this.techniqueInfoTip = techniqueInfoTip;
    }

    private void Update()
    {
        if (troop != null && troop.Navigation != null && troop.Navigation.TargetEntity != null)
        {
            var technique = EntityConfigUtils.GetTechnique(troop.TemplateAsTroop);
            if (technique != null)
            {
                var ability = technique.abilityToCast;
                if (ability != null)
                {
                    var target = troop.Navigation.FindTargetForAbility(ability, 0, false, troop.Navigation.TargetEntity.CenterPosition);
                    if (target != null)
                    {
                        SetTarget(this, target);

                        // On the first target, currentPos snaps straight to desiredPos so the
                        // button does not glide in from the zero vector.
                        if (!hasSetPos)
                        {
                            hasSetPos = true;
                            currentPos = desiredPos;
                        }
                    }
                }
            }
        }
        // The button deactivates itself once the battle director reports that the finish is
        // imminent.
        if (world != null && world.BattleDirector != null && world.BattleDirector.FinishImminent)
        {
            gameObject.SetActive(false);
        }

        // The mana cost is rewritten every frame, not only in Init.
        if (TransformPointLabel && troop != null && troop.Technique != null)
        {
            TransformPointLabel.gameObject.SetActive(true);
            TransformPointLabel.text = StringUtils.AddCommasToNumber(troop.Technique.GetManaCost());
        }
    }

    private void LateUpdate()
    {
        if (hasSetPos)
        {
            // Each frame covers 10 × deltaTime of the remaining gap; at 60 fps that is about a
            // sixth of the distance.
            currentPos = Vector3.Lerp(currentPos, desiredPos, Time.deltaTime * 10);
            this.transform.position = TileViewUtils.UIPositionFromWorldView(currentPos, this.transform);

            var camera = WorldView.Current.Camera;
            var currentZoom = camera.CameraHeight;
            var minZoom = camera.minZoom;
            var maxZoom = camera.maxZoom;
            // percent is 0 at minimum zoom and 1 at maximum zoom, and scale = max − (1 − minScale)
            // × percent. For example, with max 1, min 0.6 and zoom halfway: 1 − 0.4 × 0.5 = 0.8.
            var percent = (currentZoom - minZoom) / (maxZoom - minZoom);

            var scaleMax = GameFeatures.Instance.Hud_TechniqueWorldButtonMaxScale;
            var scaleMin = (1 - GameFeatures.Instance.Hud_TechniqueWorldButtonMinScale) * percent;

            var targetScale = scaleMax - scaleMin;

            transform.localScale = new Vector3(targetScale, targetScale, targetScale);
        }
    }

    private void OnDestroy()
    {
        if (activeButtons.ContainsKey(this))
        {
            activeButtons.Remove(this);
        }
    }

    private static void SetTarget(TargetDeployTechniqueButton button, TileEntity target)
    {
        // An unchanged target returns early, so the layout is recomputed only when some button's
        // target changes.
        if (activeButtons.ContainsKey(button) && activeButtons[button] == target)
        {
            return;
        }
        activeButtons[button] = target;

        var seen = new HashSet<TargetDeployTechniqueButton>();
        // Each pass collects every button sharing comparee's target and lays out that group around
        // the target's view position.
        foreach (var comparee in activeButtons.Keys)
        {
            if (seen.Contains(comparee) || activeButtons[comparee] == null)
            {
                continue;
            }
            var sameTargetButtons = new List<TargetDeployTechniqueButton>();

            sameTargetButtons.Add(comparee);
            foreach (var comparer in activeButtons.Keys)
            {
                if (comparer != comparee && activeButtons[comparer] == activeButtons[comparee])
                {
                    sameTargetButtons.Add(comparer);
                }
            }
            var entityPos = TileViewUtils.ModelToView(activeButtons[comparee].CenterPosition);
            // Offsets alternate around the target. For i = 0 the offset is 0, i = 1 gives +1.2, i
            // = 2 gives −1.2, i = 3 gives +2.4 and i = 4 gives −2.4, each applied equally to x and
            // z.
            float multiple = 0;
            for (int i = 0; i < sameTargetButtons.Count; i++)
            {
                if (i % 2 == 1)
                {
                    multiple += 1.2f * i;
                }
                else
                {
                    multiple -= 1.2f * i;
                }
                sameTargetButtons[i].desiredPos = new Vector3(entityPos.x + multiple, entityPos.y, entityPos.z + multiple);
            }
        }
    }
}
