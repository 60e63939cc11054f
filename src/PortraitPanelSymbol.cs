/*
 * Fills a UI portrait panel from many kinds of game configuration objects, such as troops,
 * buildings, spells, shop items and rewards. Most public SetTemplate overloads store their source
 * object in the shared template field, then translate its fields into a TemplateData value. That
 * value goes to the private SetTemplateData, which writes the title, description, level labels,
 * sprite, stars, 3D portrait, fullscreen texture, cost widgets, faction and quantity, then raises
 * OnSetup. The 3D portrait prefab loads asynchronously, and its shaders are swapped using
 * per-panel replacement tables or two static fallback materials that are loaded once. A live 3D
 * portrait can be frozen into the sprite as a render-texture snapshot and shown again later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// LabelSymbol is required because Title, Desc and SetTemplateData read and write its text slots,
/// and SetTemplateData calls labels.GetLabel without checking for a missing component.
/// </summary>
[RequireComponent (typeof(LabelSymbol))]
public class PortraitPanelSymbol : MonoBehaviour, Symbolic {

    private const string COLOR_PROPERTY_NAME = "_Color";

	/// <summary>
	/// Optional widget references set on the prefab; SetTemplateData checks most of them for
	/// presence and skips any section whose widget is not assigned.
	/// </summary>
	[SymbolInternal] public UIScalingSprite ScalingSprite;
	[SymbolInternal] public UITexture FullscreenTexture;
	[SymbolInternal] public SAUICameraWidget ThreeDimensionalPortrait;
	/// <summary>
	/// When true, ScalingSprite stays visible while the 3D prefab loads and is hidden once the
	/// instance has been set up.
	/// </summary>
	[SymbolInternal] public bool ThreeDimensionalPortaitReplacesSprite;
	[SymbolInternal] public ResourceAmountSymbol Cost;
	[SymbolInternal] public ResourceAmountSymbol Cost2;
	[SymbolInternal] public UIGrid SpellsGrid;
	[SymbolInternal] public UISprite SpellsPrefab;
	[SymbolInternal] public UILabel LevelLabel;
	[SymbolInternal] public UILabel ShortLevelLabel;
	[SymbolInternal] public UILabel XQuantity;
	[SymbolInternal] public UISprite FactionIcon;
	[SymbolInternal] public UILabel FactionLabel;
	[SymbolInternal] public TroopStarComponent TroopStars;
	[SymbolInternal] public MultiCostButton CostsButton;
    /// <summary>
    /// Source object from the most recent SetTemplate overload that records it; the typed accessors
    /// below cast it with as. Reward, resource, chest-reward and alliance-role overloads do not
    /// assign it, so it can still hold an earlier object.
    /// </summary>
    private object template;
	[SymbolInternal] public RoosterSymbol Rooster;
	[SerializeField] [SymbolInternal] private UISprite troopClassIcon;
    
    /// <summary>
    /// Static, so the two config materials are loaded at most once and then shared by every panel.
    /// </summary>
    private static bool hasPreloaded;
    private static Material threeDimensionalGrayScaleMaterial;
    private static Material threeDimensionalMaterial;

    /// <summary>
    /// Pairs a shader with its substitute; lookups match the original by shader name, not by
    /// reference.
    /// </summary>
    [Serializable]
    public class ShaderReplacement {
        public Shader original;
        public Shader replacement;
    }

    /// <summary>
    /// The grayscale table is used instead of this one only when grayscale is requested and that
    /// table has at least one entry.
    /// </summary>
    [SerializeField] private ShaderReplacement[] threeDimensionalMaterialReplacements;
    [SerializeField] private ShaderReplacement[] threeDimensionalMaterialReplacementsGrayscale;

    /// <summary>
    /// Raised at the end of every SetTemplateData run; it starts with an empty delegate, so raising
    /// it needs no subscribers.
    /// </summary>
    public event Action OnSetup = delegate {};

    /// <summary>
    /// These accessors return null whenever template holds a different type or nothing.
    /// </summary>
    public TroopTemplate TroopTemplate {
        get {
            return template as TroopTemplate;
        }
    }
    
    public SpellTemplate SpellTemplate {
        get {
            return template as SpellTemplate;
        }
    }
    
    public InAppPurchaseBundle InAppPurchaseBundle {
        get {
            return template as InAppPurchaseBundle;
        }
    }

    public AllianceProjectTemplate AllianceProjectTemplate {
        get { return template as AllianceProjectTemplate; }
    }

    /// <summary>
    /// Looked up with GetComponent on every access rather than cached.
    /// </summary>
    public ButtonSymbol Button {
        get {
            return GetComponent<ButtonSymbol>();
        }
    }

    public MultiCostButton MultiButton {
        get {
            return CostsButton;
        }
    }

    /// <summary>
    /// Fetched on every access; Title, Desc and SetTemplateData all go through it.
    /// </summary>
    LabelSymbol labels {
        get {
            return GetComponent<LabelSymbol>();
        }
    }
    
    void Awake() {
    }
    
    void Update() {
    }
    
    /// <summary>
    /// Text slot 0 of the LabelSymbol; returns null and ignores writes when the component is
    /// missing.
    /// </summary>
    public string Title {
        get {
            return labels ? labels.GetText(0) : null;
        }
        set {
            if (labels) {
                labels.SetText(value, 0);
            }
        }
    }
    
    /// <summary>
    /// Text slot 1 of the LabelSymbol, with the same missing-component handling as Title.
    /// </summary>
    public string Desc {
        get {
            return labels ? labels.GetText(1) : null;
        }
        set {
            if (labels) {
                labels.SetText(value, 1);
            }
        }
    }

    /// <summary>
    /// Neutral description of what the panel shows. Text arrives either already translated (name,
    /// description) or as a language key (nameId, descriptionId), and the translated field wins.
    /// sprite takes priority over scalingSprite. A level below zero leaves both level labels
    /// untouched; default(TemplateData) has level 0, so overloads that want no level must set -1
    /// explicitly.
    /// </summary>
    internal struct TemplateData {
        internal string id;
        internal string nameId;
        internal string descriptionId;
        internal string descriptionLong;
        internal string name;
        internal string description;
        internal int level;
        internal string quantityStr;
        internal int quantity;
        internal string faction;
        internal int powerLevel;
        public UnityAsset sprite;
        internal ScalingSprite scalingSprite;
        internal Resource costTo;
        internal Resource costTo2;
        internal UnityAsset fullscreenTexture;
        internal UnityAsset threeDimensionalPortrait;
        internal TroopTemplate troopTemplate;
        internal float threeDimensionalScale;
		internal bool greyedOut;
    }

    /// <summary>
    /// Loads a sprite that carries its own bounds and keeps the widget's current scaling mode;
    /// passing null clears the sprite name.
    /// </summary>
    public void SetSprite(ScalingSprite scaleSprite) {
        if (ScalingSprite) {
            if (scaleSprite != null) {
                ResourceLoader.Instance.LoadInto(ScalingSprite, scaleSprite, true);
            } else {
                ScalingSprite.spriteName = null;
            }
        }
    }

    /// <summary>
    /// Unlike the ScalingSprite overload, this one switches the widget to ScaleToFit before loading
    /// the plain asset.
    /// </summary>
    public void SetSprite(UnityAsset scaleSprite) {
        if (ScalingSprite) {
            if (scaleSprite != null) {
                ScalingSprite.Mode = UIScalingSprite.ScalingMode.ScaleToFit;
                ResourceLoader.Instance.LoadInto(ScalingSprite, scaleSprite, true);
            } else {
                ScalingSprite.spriteName = null;
            }
        }
    }

    /// <summary>
    /// Loads the texture synchronously and casts it to Texture2D; passing null disables the widget
    /// but leaves its last texture assigned.
    /// </summary>
    public void SetFullscreenTexture(UnityAsset texture) {
        if (FullscreenTexture) {
            if (texture != null) {
                FullscreenTexture.enabled = true;
                FullscreenTexture.mainTexture = (Texture2D) ResourceLoader.Instance.Load(texture);
            } else {
                FullscreenTexture.enabled = false;
            }
        }
    }

    /// <summary>
    /// The strings are already translated, so they go into name and description and bypass
    /// Lang.Tran.
    /// </summary>
    public void SetTemplateDataTranslated(string id, string nameTran, string descriptionTran, int level, int powerLevel, ScalingSprite scalingSprite, Resource cost, UnityAsset fullscreenTexture = null, Resource cost2 = null) {
        SetTemplateData(new TemplateData {
            id = id,
            name = nameTran,
            description = descriptionTran,
            level = level,
            powerLevel = powerLevel,
            scalingSprite = scalingSprite,
            costTo = cost,
            costTo2 = cost2,
            fullscreenTexture = fullscreenTexture
        });
    }

    /// <summary>
    /// These strings are language keys, so they go into nameId and descriptionId and are translated
    /// in SetTemplateData.
    /// </summary>
    void SetTemplateData(string id, string nameTran, string descriptionTran, int level, int powerLevel, ScalingSprite scalingSprite, Resource cost = null, UnityAsset fullscreenTexture = null, Resource cost2 = null) {
        SetTemplateData(new TemplateData {
            id = id,
            nameId = nameTran,
            descriptionId = descriptionTran,
            level = level,
            powerLevel = powerLevel,
            scalingSprite = scalingSprite,
            costTo = cost,
            fullscreenTexture = fullscreenTexture,
            costTo2 = cost2
        });
    }

    /// <summary>
    /// Applies every section of the panel on each call, so fields left at their defaults clear or
    /// hide the matching widgets rather than keeping the previous template's values, with the level
    /// labels as the exception.
    /// </summary>
    void SetTemplateData(TemplateData data) {

        // Renames the GameObject after the template id; an empty or null id keeps the previous
        // name.
        if (!String.IsNullOrEmpty(data.id)) {
            name = data.id;
        }
        
        Title = data.name ?? Lang.Tran(data.nameId);

        // If both description fields are empty but a nameId exists, the description comes from
        // Lang.TranDesc on the name key. For example, the TroopClass overload sets only nameId, so
        // its description is derived from that name key.
        if (labels.GetLabel(1) != null) {
            if (string.IsNullOrEmpty(data.description ?? data.descriptionId) && !string.IsNullOrEmpty(data.nameId)) {
                Desc = Lang.TranDesc(data.nameId);
            } else {
                Desc = data.description ?? Lang.Tran(data.descriptionId);
            }
        }
        
        // A level of zero or more writes either the translated "Level N" text or the power level,
        // depending on the feature flag. For example, level 3 with power 120 shows "Level 3", or
        // "120" when power levels are shown. A negative level leaves the old text in place.
        if (LevelLabel && data.level >= 0) {
            if (!GameFeatures.Instance.Show_PowerLevels) {
                LevelLabel.text = Lang.Tran("level-n", "Level", data.level.ToString(), "Level [Level]");
            } else {
                LevelLabel.text = data.powerLevel.ToString();
            }
        }
        
        if (ShortLevelLabel && data.level >= 0) {
            if (!GameFeatures.Instance.Show_PowerLevels) {
                ShortLevelLabel.text = Lang.Tran("level-n-short", "Level", data.level.ToString(), "Lv [Level]");
            } else {
                ShortLevelLabel.text = data.powerLevel.ToString();
            }
        }
		
		// Grayscale is cleared before the new sprite loads and applied again afterwards when
		// greyedOut is set, so a previous grayscale never carries over and the new sprite is the
		// one that gets greyed.
		if (ScalingSprite) {
			if (!data.greyedOut)
				UIUtils.CleanGrayscale(ScalingSprite);
			if (data.sprite != null) {
				SetSprite(data.sprite);
			} else {
				SetSprite(data.scalingSprite);
			}
			if (data.greyedOut)
				UIUtils.Grayscale(ScalingSprite);
		}

        // An explicit troopTemplate wins. Otherwise the stars come from template when it is a
        // TroopUpgradePath, and in any other case the stars are left unchanged.
        if (TroopStars != null) {
            if (data.troopTemplate != null) {
                TroopStars.SetTroop(data.troopTemplate);
            } else if (template is TroopUpgradePath) {
                var troopUpgrade = template as TroopUpgradePath;
                TroopStars.SetStars(troopUpgrade.troopStars);
            }
        }

        // Hides the previous model and shows the sprite again first, so an old portrait does not
        // stay on screen while the next prefab loads, or when the new data has no prefab.
        if (ThreeDimensionalPortrait) {
            ThreeDimensionalPortrait.gameObject.SetActive(false);

            if (ThreeDimensionalPortaitReplacesSprite) {
                GameObjectUtils.SetActiveIfExists(ScalingSprite, true);
            }

            if (data.threeDimensionalPortrait != null) {
                // The callback runs later. It captures data as a struct copy, but reads
                // this.template at the moment it runs, so the object broadcast below is whatever
                // template holds at that point.
                ResourceLoader.Instance.LoadAsync(data.threeDimensionalPortrait.id, prefab => {
                    if (prefab != null) {
                        ThreeDimensionalPortrait.gameObject.SetActive(true);

                        GameObject instanceObj = Instantiate(prefab as GameObject);
                        if (instanceObj != null) {
                            // Greyed-out portraits get their animations disabled so the model
                            // stands still; AlwaysAnimate keeps the others playing regardless of
                            // culling.
                            Animation[] animations = instanceObj.GetComponentsInChildren<Animation>();
                            if (animations != null) {
                                foreach (Animation theAnim in animations) {
                                    theAnim.enabled = !data.greyedOut;
                                    theAnim.cullingType = AnimationCullingType.AlwaysAnimate;
                                }
                            }
                            
                            // Shaders are swapped before Setup so the camera widget first renders
                            // the model with its replaced materials.
                            ApplyThreeDimensionalMaterialOverrides(instanceObj, data.greyedOut, this);

                            ThreeDimensionalPortrait.Setup(instanceObj, data.threeDimensionalScale);

                            // DontRequireReceiver lets prefabs without a PrepareFor3DPortrait
                            // handler receive the message without raising an error.
                            instanceObj.BroadcastMessage("PrepareFor3DPortrait", template, SendMessageOptions.DontRequireReceiver);

                            if (ThreeDimensionalPortaitReplacesSprite) {
                                GameObjectUtils.SetActiveIfExists(ScalingSprite, false);
                            }
                            
                            var troopView = instanceObj.GetComponent<TroopViewComponent>();
                            if (troopView != null) {
                                troopView.activeSubView.TriggerChangeFormAnimation(false);
                            }
                        }
                    }
                });
            }
        }

        // Always applied, so data without a fullscreen texture disables the widget.
        SetFullscreenTexture(data.fullscreenTexture);

        // Each cost widget is shown only when its cost exists; otherwise it is hidden rather than
        // cleared.
        if (Cost != null) {
            if (data.costTo != null) {
                Cost.gameObject.SetActive(true);
                Cost.SetCost(data.costTo);
            } else {
                Cost.gameObject.SetActive(false);
            }
        }

        if (Cost2 != null) {
            if (data.costTo2 != null) {
                Cost2.gameObject.SetActive(true);
                Cost2.SetCost(data.costTo2);
            } else {
                Cost2.gameObject.SetActive(false);
            }
        }
        
        // Builds zero to two costs in order. When neither cost is set, an empty array is passed; a
        // costTo2 without a costTo becomes the first entry.
        if (CostsButton != null) {
            List<Resource> costs = new List<Resource>();
            if (data.costTo != null) {
                costs.Add(data.costTo);
            }
            if (data.costTo2 != null) {
                costs.Add(data.costTo2);
            }
            
            CostsButton.SetupCosts(costs.ToArray());
        }

        // The faction comes from a config lookup by id, and SetFaction hides both faction widgets
        // when that lookup yields null.
        if (FactionIcon || FactionLabel) {
            SetFaction(Config.Shared.GetFactionConfigById(data.faction));
        }

        // quantityStr wins when set. Otherwise a quantity of 0 or 1 passes null, and larger
        // amounts are formatted with AddCommasToNumber under the x-number key; for example, 1500
        // becomes the Number value inside the "x [Number]" pattern.
        XQuantity.Activate(data.quantityStr ?? (data.quantity <= 1 ? null : Lang.Tran("x-number", "Number", StringUtils.AddCommasToNumber(data.quantity), "x [Number]")));
        
        if (OnSetup != null) {
            OnSetup();
        }
    }

    /// <summary>
    /// Swaps shaders on every material of every renderer under instanceObj, inactive ones included.
    /// A matching entry in the panel's table, found by shader name, wins; any other material gets
    /// the fallback material's shader when one exists, so a fallback touches all materials. With no
    /// panel, only the fallback applies. Renderer.materials hands out per-renderer material
    /// instances, so shared material assets are not changed.
    /// </summary>
    public static void ApplyThreeDimensionalMaterialOverrides(GameObject instanceObj, bool greyscale = false, PortraitPanelSymbol portraitPanelSymbol = null) {
        if (!hasPreloaded) {
            PreloadThreeDimensionalMaterials();
        }

        Dictionary<string, Shader> replacementsByOriginalName = null;
        if (portraitPanelSymbol != null) {
            var replacements = portraitPanelSymbol.threeDimensionalMaterialReplacements;
            if (greyscale) {
                var grayscaleReplacements = portraitPanelSymbol.threeDimensionalMaterialReplacementsGrayscale;
                // A grayscale request with an empty grayscale table falls back to the normal table
                // rather than to no table.
                if (grayscaleReplacements != null && grayscaleReplacements.Length > 0) {
                    replacements = grayscaleReplacements;
                }
            }
            if (replacements != null && replacements.Length > 0) {
                // Keys are the original shader names, so each original must be non-null and have a
                // distinct name, because ToDictionary throws on a duplicate key.
                replacementsByOriginalName = replacements.ToDictionary(entry => entry.original.name, entry => entry.replacement);
            }
        }

        // Worked cases: if greyscale is false, the fallback is the normal material. If greyscale
        // is true, the fallback is the grayscale material, or the normal material when the
        // grayscale one is null.
        Material fallbackMaterial = (!greyscale ? null : threeDimensionalGrayScaleMaterial) ?? threeDimensionalMaterial;
        if (replacementsByOriginalName != null || fallbackMaterial != null) {
            foreach (Renderer renderer in instanceObj.GetComponentsInChildren<Renderer>(true)) {
                Logger.DebugCh("UI", "Checking shader for renderer ", renderer, "lookups", JsonWriter.Serialize(replacementsByOriginalName));
                foreach (Material m in renderer.materials) {
                    Shader replacementShader;
                    if (replacementsByOriginalName != null && replacementsByOriginalName.TryGetValue(m.shader.name, out replacementShader)) {
                        Logger.DebugCh("UI", "Replacing shaders for material ", m, "to", replacementShader);
                        m.shader = replacementShader;
                    } else if (fallbackMaterial != null && fallbackMaterial.shader != null) {
                        Logger.DebugCh("UI", "Replacing shaders for material ", m, "to fallback ", fallbackMaterial.shader);
                        m.shader = fallbackMaterial.shader;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Either config entry may be absent, leaving its static material null; hasPreloaded is set
    /// either way, so loading is not attempted again.
    /// </summary>
    public static void PreloadThreeDimensionalMaterials()
    {
        UnityAsset grayscaleReplacement = Config.Shared.uiConfig.threeDimensionalViewGreyscaleMaterial;
        if (grayscaleReplacement != null) {
            threeDimensionalGrayScaleMaterial = ResourceLoader.Instance.Load(grayscaleReplacement) as Material;
        }

        UnityAsset normalReplacement = Config.Shared.uiConfig.threeDimensionalViewOverrideMaterial;
        if (normalReplacement != null) {
            threeDimensionalMaterial = ResourceLoader.Instance.Load(normalReplacement) as Material;
        }

        hasPreloaded = true;
    }

    /// <summary>
    /// Works only when both widgets exist and the 3D object is active. It renders into a temporary
    /// RenderTexture sized to the sprite's width and height with a 16-bit depth buffer, hands that
    /// texture to an AutoReleaseTextureSprite on the sprite, swaps which object is visible and sets
    /// the flag that Restore checks.
    /// </summary>
    public bool SnapshotThreeDimensionalToScalingSprite() {
        bool ret = ThreeDimensionalPortrait && ScalingSprite && ThreeDimensionalPortrait.gameObject.activeSelf;
        if (ret) {
            AutoReleaseTextureSprite sprite = NGUITools.AddMissingComponent<AutoReleaseTextureSprite> (ScalingSprite.gameObject);
            RenderTexture snapshotTexture = RenderTexture.GetTemporary (ScalingSprite.width, ScalingSprite.height, 16);
            ThreeDimensionalPortrait.SnapshotToRenderTexture (snapshotTexture);
            sprite.Set (snapshotTexture);
            ThreeDimensionalPortrait.gameObject.SetActive (false);
            ScalingSprite.gameObject.SetActive (true);
            threeDimensionalSnapshotted = true;
        }
        return ret;
    }

    /// <summary>
    /// Does nothing unless a snapshot was taken; otherwise it swaps visibility back and clears the
    /// flag, leaving the snapshot texture on the sprite component.
    /// </summary>
    public void RestoreThreeDimensionalFromScalingSprite() {
        if (threeDimensionalSnapshotted) {
            ThreeDimensionalPortrait.gameObject.SetActive (true);
            ScalingSprite.gameObject.SetActive (false);
            threeDimensionalSnapshotted = false;
        }
    }

    /// <summary>
    /// Both faction widgets share one visibility, based on whether a faction was given; the icon
    /// and the translated name are loaded only when it is visible.
    /// </summary>
    public void SetFaction(FactionConfig faction) {
        if (FactionIcon || FactionLabel) {
            bool visible = faction != null;

            FactionIcon.SetActiveIfExists(visible);
            FactionLabel.SetActiveIfExists(visible);

            if (visible) {
                if (FactionIcon) {
                    ResourceLoader.Instance.LoadInto(FactionIcon, faction.icon, true);
                }

                if (FactionLabel) {
                    FactionLabel.Populate(Lang.Tran(faction.name));
                }
            }
        }
    }

    /// <summary>
    /// Wraps a plain sprite asset in a ScalingSprite whose bounds default to min (0,0) and size
    /// (1,1). Because data.sprite stays null, SetTemplateData takes the ScalingSprite path and
    /// keeps the widget's current scaling mode.
    /// </summary>
    void SetTemplateData(string id, string nameTran, string descriptionTran, int level, int powerLevel, UnityAsset sprite, Resource cost = null, Vector2f min = null, Vector2f size = null) {
        var data = new TemplateData();
        data.id = id;
        data.nameId = nameTran;
        data.descriptionId = descriptionTran;
        data.level = level;
        data.powerLevel = powerLevel;
        if (sprite != null) {
            data.scalingSprite = new ScalingSprite(Config.Root) {
                bounds = new() {
                    min = min ?? new Vector2f { x = 0, y = 0 },
                    size = size ?? new Vector2f { x = 1, y = 1 }
                },
                sprite_id = sprite.id
            };
        } else {
            data.scalingSprite = null;
        }
        data.costTo = cost;
        SetTemplateData(data);
    }

    /// <summary>
    /// Level is left at its default of 0, so any level label shows level 0 for techniques.
    /// </summary>
    public void SetTemplate(TechniqueTemplate template) {
        this.template = template;
        
        TemplateData data = new TemplateData {
        };

        if (template != null) {
            data.id = template.id;
            data.nameId = template.name;
            data.descriptionId = template.description;
            data.scalingSprite = template.icon;
        }
        
        SetTemplateData(data);
    }

    public void SetTemplate(TroopClass template) {
        this.template = template;
        
        TemplateData data = new TemplateData {
        };

        if (template != null) {
            data.id = template.id;
            data.nameId = template.name;
            data.sprite = template.icon;
        }
        
        SetTemplateData(data);
    }

    public void SetTemplate(FactionConfig template) {
        this.template = template;

        TemplateData data = new TemplateData {
        };

        if (template != null) {
            data.id = template.id;
            data.nameId = template.name;
            data.descriptionId = template.description;
            data.sprite = template.icon;
        }

        SetTemplateData(data);
    }

    /// <summary>
    /// Uses the building's own prefab, or else the prefab of the first shuttle entry that has a
    /// shuttleTemplate; this returns null when neither exists. template must be non-null.
    /// </summary>
    private static UnityAsset ResolvePrefab(BuildingTemplate template) {
        UnityAsset prefab = EntityTemplateCommonUtils.GetPrefab(template);
        if (prefab == null && template.providesShuttles != null) {
            ShuttleTemplate shuttle = ArrayUtils.Find(template.providesShuttles, shuttle1 => shuttle1 != null && shuttle1.shuttleTemplate != null);
            if (shuttle != null && shuttle.shuttleTemplate != null) {
                prefab = EntityTemplateCommonUtils.GetPrefab(shuttle.shuttleTemplate);
            }
        }
        return prefab;
    }

    /// <summary>
    /// A null template sets level -1 so the level labels keep their text, while quantity is applied
    /// either way. After the shared setup, force3d or a missing uiImage replaces the sprite through
    /// BuildingPortraitMaker.
    /// </summary>
    public void SetTemplate(BuildingTemplate template, int quantity = 1, bool force3d = false, bool greyscale = false) {
        this.template = template;
        
        TemplateData data = new TemplateData {
        };

        if (template != null) {
            data.id = template.id;
            data.nameId = DecideName(EntityTemplateCommonUtils.GetName(template), template.buildingUpgradePath);
            data.descriptionId = EntityTemplateCommonUtils.GetDescription(template);
            data.level = template.level;
            data.powerLevel = template.level; // = config level because no swaps needed in this context
            data.scalingSprite = template.uiImage;
            data.threeDimensionalPortrait = PortraitPanelSymbol.ResolvePrefab(template);
            if (template.buildingUpgradePath != null) {
                data.threeDimensionalScale = template.buildingUpgradePath.ui3DPortraitScale;
            }
            // ElementAtOrDefault returns null past the end of the list, so a building with a
            // single cost leaves Cost2 hidden.
            data.costTo = template.costs.ElementAtOrDefault(0);
            data.costTo2 = template.costs.ElementAtOrDefault(1);
			data.greyedOut = greyscale;
        } else {
            data.level = -1;
            data.powerLevel = -1;
        }
        data.quantity = quantity;
        SetTemplateData(data);
        if (ScalingSprite && template != null) {
            if (force3d || template.uiImage == null) {
                BuildingPortraitMaker.LoadInto(ScalingSprite, template);
            }
        }
    }

    /// <summary>
    /// Troops on an upgrade path use the identity name when a level label exists and that name has
    /// a translation. The class icon is handled after the shared setup because SetTemplateData does
    /// not touch it.
    /// </summary>
    public void SetTemplate(TroopTemplate template, bool greyedOut = false) {
        this.template = template;

        TemplateData data = new TemplateData {
        };

        if (template != null) {
            data.id = template.id;
            data.nameId = DecideName(EntityTemplateCommonUtils.GetName(template), template.troopUpgradePath);
            data.descriptionId = EntityTemplateCommonUtils.GetDescription(template);

            // When the troop has a named class, the description becomes a translated line built
            // from the class name, class description, troop name and troop description.
            // descriptionId is then cleared so SetTemplateData uses this text as it is.
            if (template.troopUpgradePath != null) {
                TroopClass troopClass = TroopUtils.GetTroopClass(template);
                if (troopClass != null && troopClass.name != null) {
                    var classDesc = Lang.TranDesc(troopClass.name);
                    data.description = Lang.Tran("troop-classDescription-line", new Dictionary<string, string>() {{"ClassName", Lang.Tran(troopClass.name)}, {"ClassDescription", classDesc}, {"TroopName", Lang.Tran(data.nameId)}, {"TroopDesc", Lang.Tran(data.descriptionId)}}, "[ClassName] -- [ClassDescription]");
                    data.descriptionId = null;
                }
            }

            data.level = template.level;
            data.powerLevel = TroopUtils.GetTroopPower(template);

            // An identity portraitSprite is a plain asset and is shown in ScaleToFit mode; without
            // one, the scaling portrait from TroopUtils is used.
            if (template.troopUpgradePath != null && template.troopUpgradePath.troopIdentity != null
                && template.troopUpgradePath.troopIdentity.portraitSprite != null) {
                data.sprite = template.troopUpgradePath.troopIdentity.portraitSprite;
            } else {
                data.scalingSprite = TroopUtils.GetPortrait(template);
            }

            data.costTo = template.costs.ElementAtOrDefault(0);
            data.costTo2 = template.costs.ElementAtOrDefault(1);

            if (TroopUtils.GetTroopFaction(template) != null) {
                data.faction = TroopUtils.GetTroopFaction(template).id;
            }

            data.threeDimensionalPortrait = EntityTemplateCommonUtils.GetPrefab(template);
            data.troopTemplate = template;
        }
        data.greyedOut = greyedOut;
        SetTemplateData(data);

        // The class icon is shown only when the template, its class and the class icon all exist,
        // and it is loaded only in that case.
        bool visible = template != null && TroopUtils.GetTroopClass(template) != null &&
                       TroopUtils.GetTroopClass(template).icon != null;
        troopClassIcon.SetActiveIfExists(visible);
        if (visible) {
            ResourceLoader.Instance.LoadInto(troopClassIcon, TroopUtils.GetTroopClass(template).icon, true);
        }
    }

    /// <summary>
    /// A null template passes nulls and -1 levels, which clears the text and sprite but leaves the
    /// level labels unchanged.
    /// </summary>
    public void SetTemplate(SpellTemplate template) {
        this.template = template;
        SetTemplateData(template == null ? null : template.id, template == null ? null : template.name, null, -1, -1, template == null ? null : template.uiImage);
    }

    public void SetTemplate(ShopCategory template) {
        this.template = template;
        SetTemplateData(template == null ? null : template.id, template == null ? null : template.name, null, -1, -1, template == null ? null : template.uiImage);
    }

    /// <summary>
    /// Unlike the spell and category overloads, this one also passes the bundle's spend resource as
    /// the first cost.
    /// </summary>
    public void SetTemplate(ResourceBundle template) {
        this.template = template;
        SetTemplateData(template == null ? null : template.id, template == null ? null : template.name, null, -1, -1, template == null ? null : template.uiImage, template == null ? null : template.GetSpendResource());
        
    }

    public void SetTemplate(CampaignGroup template) {
        this.template = template;
        
        TemplateData data = new TemplateData();

        if (template != null) {
            data.id = template.id;
            data.nameId = template.name;
            data.descriptionId = template.description;
            data.sprite = template.uiIcon;
        }

        SetTemplateData(data);
    }

    public void SetTemplate(CampaignNode template) {
        this.template = template;
        
        TemplateData data = new TemplateData {
        };

        if (template != null) {
            data.id = template.id;
            data.nameId = template.name;
        }

        SetTemplateData(data);
    }

    public void SetTemplate(ClientChestTemplate template) {
        this.template = template;
        
        TemplateData data = new TemplateData {
        };

        if (template != null) {
            data.id = template.id;
            data.nameId = template.name;
            data.descriptionId = template.descr;
            data.scalingSprite = template.uiImage;
            data.sprite = template.icon;

            ShopChestItem chestItem = ConfigUtils.GetShopChestItem(template);
            if (chestItem != null) {
                data.costTo = chestItem.cost;
            }
        }

        SetTemplateData(data);
    }

    /// <summary>
    /// Returns the reward of the first item whose reward is a CurrencyReward, or null when there is
    /// none.
    /// </summary>
    private CurrencyReward GetCurrencyReward(InAppPurchaseBundle template) {
        InAppPurchaseBundleItem item = ArrayUtils.Find(template.items, i => i.reward is CurrencyReward);
        return item == null ? null : (CurrencyReward) item.reward;
    }

    /// <summary>
    /// The shared setup passes no cost, so CostsButton first receives an empty cost array. This
    /// method then writes the translated description to label slot 3, hides both resource cost
    /// widgets and sets the button text to the price string for the bundle's sku.
    /// </summary>
    public void SetTemplate(InAppPurchaseBundle template) {
        this.template = template;
        SetTemplateData(template == null ? null : template.id, template == null ? null : template.bundleName, template == null ? null : template.description, -1, -1, template == null ? null : template.uiImage);
        
        if (template != null) {
            labels.SetText3(Lang.Tran(template.description));
        }

        if (Cost != null) {
            Cost.gameObject.SetActive(false);
        }
        if (Cost2 != null) {
            Cost2.gameObject.SetActive(false);
        }
        if (CostsButton != null) {
            CostsButton.SetText(WolfIAP.GetPriceStr(template.sku));
        }
        
    }

    /// <summary>
    /// A Premium cost of exactly 0 relabels the button with the claim text; any other cost keeps
    /// the text produced by SetupCosts.
    /// </summary>
    public void SetTemplate(ShopChestItem template) {
        this.template = template;
        SetTemplateData(template == null ? null : template.id, template == null ? null : template.name, null, -1, -1, template == null ? null : template.uiImage, template == null ? null : template.cost);
        
        if (CostsButton != null) {
            if (template.cost != null 
                && template.cost.type == ResourceType.Premium
                && template.cost.amount == 0) {
                CostsButton.SetText(Lang.Tran("shop-button-claim", "Claim Now"));
            }
        }
    }

    /// <summary>
    /// The project level fills both the level and the power level. The name and description fall
    /// back to the upgrade path through DecideName and DecideDescription, and resourceRequired
    /// becomes the first cost.
    /// </summary>
    public void SetTemplate(AllianceProjectTemplate template) {
        this.template = template;
        SetTemplateData(template == null ? null : template.id, template == null ? null : DecideName(template.name, template.upgradePath), template == null ? null : DecideDescription(template.description, template.upgradePath), template == null ? -1 : template.level, template == null ? -1 : template.level, template == null ? null : template.uiImage, template == null ? null : template.resourceRequired);
    }

    /// <summary>
    /// Dispatches on the runtime type, checking the types in order. Null and unlisted types do
    /// nothing, and TroopSparkReward only logs an error. quantity is forwarded only to the types
    /// that display it.
    /// </summary>
    public void SetTemplate(BaseReward template, int quantity, bool forceAmount = true) {
        if (template is CurrencyReward) {
            SetTemplate(((CurrencyReward) template), quantity, forceAmount);
        } else if (template is BattleBoosterReward) {
            SetTemplate((BattleBoosterReward) template, quantity);
        } else if (template is AllianceRoleReward) {
            SetTemplate((AllianceRoleReward) template);
        } else if (template is ChestReward) {
            SetTemplate((ChestReward) template, quantity);
        } else if (template is BuildingReward) {
            SetTemplate((BuildingReward) template, quantity);
        } else if (template is SwitchReward) {
            SetTemplate((SwitchReward) template);
        } else if (template is TroopSparkReward) {
            Logger.Error(ErrorCode.UnknownInput, "TroopSparkReward is deprecated");
        } else if (template is TroopUnlockReward) {
            SetTemplate((TroopUnlockReward) template);
        } else if (template is PlayerXPReward) {
            SetTemplate((PlayerXPReward)template, quantity);
        } else if (template is RefillStonesReward) {
            SetTemplate((RefillStonesReward)template);
        }
    }

    /// <summary>
    /// Shows the path's level-1 troop under a translated "Spark" title. quantityStr holds
    /// sparkOnDuplicateUnlock, so the badge shows that value directly instead of an x-number text.
    /// A missing path or level-1 troop logs an error and returns without changing the panel.
    /// </summary>
    public void SetTemplate(TroopUnlockReward template) {
        TroopUpgradePath troopUpgradePath = template.troopUpgradePath;
        if (troopUpgradePath == null) {
            Logger.Error(ErrorCode.DataItem, "Missing upgrade path " + template.troopUpgradePath_id);
            return;
        }
        TroopTemplate troop = TroopUtils.GetTroopLevel(troopUpgradePath, 1);
        if (troop == null) {
            Logger.Error(ErrorCode.DataItem, "Missing level 1 troop for upgrade path" + template.troopUpgradePath_id);
            return;
        }
        TemplateData data = new TemplateData {
        };
        data.id = troopUpgradePath.id;
        data.name = Lang.Tran("troop-spark", new Dictionary<string, string>() {{"Troop", Lang.Tran(troopUpgradePath.troopIdentity.name)}}, "[Troop] Spark");
        data.descriptionId = troopUpgradePath.troopIdentity.description;
        data.scalingSprite = troop.troopUpgradePath.portrait;
        data.quantityStr = troopUpgradePath.sparkOnDuplicateUnlock.ToString();
        SetTemplateData(data);
    }

    public void SetTemplate(BuildingReward template, int quantity) {
        SetTemplate(template.building, quantity);
    }

    public void SetTemplate(CurrencyReward template, int quantity, bool forceAmount = true) {
        SetTemplate(template.resource, quantity, forceAmount);
    }

    /// <summary>
    /// Uses fixed language keys and the Stones resource portrait; the level stays at its default of
    /// 0.
    /// </summary>
    public void SetTemplate(RefillStonesReward template) {
        SetTemplateData(new TemplateData {
            id = "stones-refill", 
            nameId = "stones-refill-title",
            descriptionId = "stones-refill-description",
            scalingSprite = ConfigUtils.GetResourceTemplateByType(ResourceType.Stones).portrait
        });
    }

    /// <summary>
    /// The XP amount becomes a PlayerXp resource, and forceAmount is true so the title includes the
    /// number.
    /// </summary>
    public void SetTemplate(PlayerXPReward template, int quantity) {
        SetTemplate(ConfigUtils.CreateResource(ResourceType.PlayerXp, template.xp), quantity, true);
    }
    
    /// <summary>
    /// With forceAmount, the title is the translated "[Number] [Resource]" line using the
    /// comma-formatted amount; without it, only the resource's name key is used. The resource
    /// template's portrait is preferred, and the type icon asset is used when there is none. Levels
    /// are always -1, so level labels keep their text.
    /// </summary>
    public void SetTemplate(Resource template, int quantity, bool forceAmount)  {
        TemplateData data = new TemplateData {
        };

        if (template != null) {
            data.id = template.type.ToString();
            if (!forceAmount) {
                data.nameId = WolfLang.GetNameId(template.type);
            } else {
                data.name = Lang.Tran("number-of-resource",  new Dictionary<string, string>() {{ "Number", StringUtils.AddCommasToNumber(template.amount) }, { "Resource", WolfLang.GetName(template.type)}}, "[Number] [Resource]");
            }
            data.descriptionId = WolfLang.GetDescId(template.type);
            ResourceTemplate resourceTemplate = ConfigUtils.GetResourceTemplateByType(template.type);
            if (resourceTemplate != null) {
                data.scalingSprite = resourceTemplate.portrait;
            }

            if (data.scalingSprite == null) {
                data.sprite = ResourceAmountSymbol.GetIconAsset(template.type);
            }
        }

        data.level = -1;
        data.powerLevel = -1;
        data.quantity = quantity;

        SetTemplateData(data);
    }

    public void SetTemplate(BattleBoosterReward template, int quantity) {
        SetTemplate(template.boost, quantity);
    }

    public void SetTemplate(AllianceRoleReward template) {
        SetTemplate(template.role);
    }

    /// <summary>
    /// Name and description keys are chosen by the current profile's IsFemale flag. This overload
    /// does not update template.
    /// </summary>
    public void SetTemplate(AllianceRole template) {
        bool isFemale = Session.Instance.Profile.IsFemale;
        SetTemplateData(template == null ? null : template.id, template == null ? null : AllianceUtils.GetNameIdSingular(template, isFemale), template == null ? null : AllianceUtils.GetDescId(template, isFemale), -1, -1, template == null ? null : template.icon);
    }

    /// <summary>
    /// The id comes from chestId_id even when the chest reference is unresolved; the name,
    /// description and image are filled only when chestId is set.
    /// </summary>
    public void SetTemplate(ChestReward template, int quantity) {
        TemplateData data = new TemplateData {
        };

        if (template != null) {
            data.id = template.chestId_id;
            if (template.chestId != null) {
                data.nameId = template.chestId.name;
                data.descriptionId = template.chestId.descr;
                data.scalingSprite = template.chestId.uiImage;
            }
        }

        data.quantity = quantity;
        data.level = -1;
        data.powerLevel = -1;
        SetTemplateData(data);
    }

    /// <summary>
    /// Rarity fills both level fields. Quantity is applied only for a non-null boost, so a null
    /// boost leaves quantity 0 and no badge.
    /// </summary>
    public void SetTemplate(BattleBoost boost, int quantity = 1) {
        template = boost;
        TemplateData data = new TemplateData {
        };

        if (boost != null) {
            data.id = boost.id;
            data.nameId = boost.name;
            data.descriptionId = boost.description;
            data.level = boost.rarity;
            data.powerLevel = boost.rarity;
            data.scalingSprite = boost.uiImage;
            data.sprite = boost.image;
            data.quantity = quantity;
        }

        SetTemplateData(data);
    }

    /// <summary>
    /// Shows the first quest whose showSwitch equals the reward's switch; when none matches, the
    /// quest overload receives null and clears the panel.
    /// </summary>
    public void SetTemplate(SwitchReward template) {
        SetTemplate(Config.Shared.quests.FirstOrDefault(q => q.showSwitch == template.playerSwitch));
    }

    public void SetTemplate(QuestTemplate template) {
        this.template = template;
        TemplateData data = new TemplateData {
        };

        if (template != null) {
            data.id = template.id;
            data.nameId = template.name;
            data.descriptionId = template.desc;
            data.sprite = template.icon;
        }

        SetTemplateData(data);
    }

    /// <summary>
    /// With a non-empty name, the upgrade path's name is used only when the panel has a level label
    /// and that path name has a translation; otherwise the given name is kept. An empty name falls
    /// back to the path name, or to null when there is no path.
    /// </summary>
    string DecideName(string name, BuildingUpgradePath upgradePath) {
        if (!string.IsNullOrEmpty(name)) {
            if (upgradePath == null) {
                return name;
            }
            if (ShortLevelLabel != null || LevelLabel != null) {
                if (Lang.HasTran(upgradePath.name)) {
                    return upgradePath.name;
                }
            }
            return name;
        }
        if (upgradePath != null) {
            return upgradePath.name;
        }
        return null;
    }

    /// <summary>
    /// Same rules as the building overload, using the troop identity's name and requiring both the
    /// path and the identity to be present.
    /// </summary>
    string DecideName(string name, TroopUpgradePath upgradePath) {
        if (!string.IsNullOrEmpty(name)) {
            if (upgradePath == null || upgradePath.troopIdentity == null) {
                return name;
            }
            if (ShortLevelLabel != null || LevelLabel != null) {
                if (Lang.HasTran(upgradePath.troopIdentity.name)) {
                    return upgradePath.troopIdentity.name;
                }
            }
            return name;
        }
        if (upgradePath != null && upgradePath.troopIdentity != null) {
            return upgradePath.troopIdentity.name;
        }
        return null;
    }

    /// <summary>
    /// A non-empty description wins; otherwise the upgrade path's description is used, or null when
    /// there is no path.
    /// </summary>
    string DecideDescription(string description, BuildingUpgradePath upgradePath) {
        if (!string.IsNullOrEmpty(description)) {
            return description;
        }
        if (upgradePath != null) {
            return upgradePath.description;
        }
        return null;
    }
    
    /// <summary>
    /// Set by SnapshotThreeDimensionalToScalingSprite and cleared by
    /// RestoreThreeDimensionalFromScalingSprite, so a restore only happens after a snapshot.
    /// </summary>
    private bool threeDimensionalSnapshotted;

    /// <summary>
    /// Toggles grayscale on the sprite only. It uses UnsetGrayscale, whereas SetTemplateData clears
    /// with CleanGrayscale.
    /// </summary>
    public void SetGrayScale(bool gray)
    {
        if (ScalingSprite != null)
        {
            if (gray)
            {
                UIUtils.Grayscale(ScalingSprite);
            }
            else
            {
                UIUtils.UnsetGrayscale(ScalingSprite);
            }
        }
    }
}
