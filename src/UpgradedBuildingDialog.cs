/*
 * Base dialog shown when a building finishes an upgrade or is first built. ShowForBuilding loads
 * the prefab named by the building's info template and assigns the building. Unity runs Start
 * afterwards, which resolves the new template and the one a level below, then calls
 * StartPopulation and plays sounds. Subclasses override StartPopulation, call the base first, and
 * react to the markers that the dialog animation reports through OnAnimationMarker. Closing
 * schedules the building-complete trigger on the session.
 */
using UnityEngine;
using System.Collections;
using com.torvinex.wolf.config;
using Holoville.HOTween;
using System;
using com.torvinex.wolf.server;
using System.Collections.Generic;

public class UpgradedBuildingDialog : BaseDialog
{
    [SerializeField] protected UILabel titleLabel;
    [SerializeField] protected UILabel subTitleLabel = null;

    [SerializeField] UIScalingSprite oldBuildingSprite;
    [SerializeField] UIScalingSprite newBuildingSprite;

    [SerializeField] PortraitPanelSymbol oldBuildingPortrait;
    [SerializeField] PortraitPanelSymbol newBuildingPortrait;
    [SerializeField] Entity3DPortrait old3DPortrait;
    [SerializeField] Entity3DPortrait new3DPortrait;

    [SerializeField] protected UILabel updatedValueLabel = null;

    protected EntityBuilding building;
    protected BuildingTemplate thisTemplate;
    protected BuildingTemplate previousTemplate;
    /// <summary>
    /// Last marker index reported by the animation; subclasses compare against it to decide when to
    /// start their own tweens.
    /// </summary>
    protected int lastAnimationMarkerIndex;

    /// <summary>
    /// Backing value for UpdatedValue, which HOTween tweens by property name.
    /// </summary>
    private int _animatedUpdateValue;

    protected override void Start()
    {
        base.Start();

        // Without an assigned building nothing is populated; ShowForBuilding sets the building
        // right after instantiation, before Start runs.
        if (building == null)
            return;

        thisTemplate = building.TemplateAsBuilding;
        // This is null when the template is the lowest level of its path, and StartPopulation then
        // treats the dialog as a first build rather than an upgrade.
        previousTemplate = EntityConfigUtils.FindBuildingByPathAndLevel(thisTemplate.buildingUpgradePath, thisTemplate.level - 1, false);

        StartPopulation();
        PlaySound();
    }

    protected virtual void StartPopulation()
    {
        // name
        UILabel title = GetTitleLabel();
        string buildingName = EntityConfigUtils.GetName(thisTemplate);

        // upgraded-crgold
        if (previousTemplate != null)
        {
            // A path-specific key made from the path id overrides the generic upgraded-building
            // text when a translation for it exists.
            string key = "upgraded-" + thisTemplate.buildingUpgradePath.id;
            string titleText;
            if (Lang.HasTran(key))
            {
                titleText = Lang.Tran(key, "name", buildingName).ToUpper();
            }
            else
            {
                titleText = Lang.Tran("upgraded-building", "name", buildingName, "[name] Upgraded!").ToUpper();
            }

            PopulateUtil.Populate(title, titleText);
            if (Dialog) Dialog.Title = titleText;

            // upgraded-buildinglevel
            string subTitle = Lang.Tran("upgraded-buildinglevel", new Dictionary<string, string>() { { "name", buildingName }, { "level", StringUtils.AddCommasToNumber(thisTemplate.level) } }, "[name] Level [level] upgrade completed").ToUpper();
            PopulateUtil.Populate(subTitleLabel, subTitle);
            // The dialog frame gets the title and an empty description; the level text goes only
            // to the sub-title label.
            if (Dialog) Dialog.Desc = string.Empty;
        }
        else
        {
            // upgraded-firstcrgold
            string title1Key = "upgraded-first" + thisTemplate.buildingUpgradePath.id;
            if (Lang.HasTran(title1Key))
            {
                PopulateUtil.Populate(title, Lang.Tran(title1Key, "name", buildingName));
            }
            else
            {
                PopulateUtil.Populate(title, Lang.Tran("upgraded-firstbuilding", "name", buildingName, "[name] Build!").ToUpper());
            }

            // upgraded-firstbuildinglevel
            string subTitleText = Lang.Tran("upgraded-firstbuildinglevel", new Dictionary<string, string>() { { "name", buildingName }, { "level", StringUtils.AddCommasToNumber(thisTemplate.level) } }, "[name] Level [level] completed").ToUpper();
            PopulateUtil.Populate(subTitleLabel, subTitleText);
        }

        if (oldBuildingSprite)
        {
            if (previousTemplate != null)
            {
                BuildingPortraitMaker.LoadInto(oldBuildingSprite, previousTemplate);
            }
            else
            {
                // With no previous level there is no old building to show, so its sprite is
                // hidden.
                oldBuildingSprite.gameObject.SetActive(false);
            }
        }

        if (oldBuildingPortrait && previousTemplate != null)
        {
            oldBuildingPortrait.SetTemplate(previousTemplate, 1, false, false);
        }

		if (old3DPortrait && previousTemplate != null)
		{
			old3DPortrait.Setup(previousTemplate);
		}

        if (newBuildingSprite)
		{
			BuildingPortraitMaker.LoadInto(newBuildingSprite, thisTemplate);
		}

        if (newBuildingPortrait)
        {
            newBuildingPortrait.SetTemplate(thisTemplate, 1, false, false);
        }

		if (new3DPortrait && thisTemplate != null)
		{
			new3DPortrait.Setup(thisTemplate);
		}
	}

    public override void CloseFromBackground()
    {
        Animation animation = GetComponent<Animation>();
        if (animation && animation.clip != null)
        {
            // Makes the current clip run to its end almost at once; this method does not close the
            // dialog itself.
            animation[animation.clip.name].normalizedSpeed = 1000.0f;
        }
    }

	public virtual void OnAnimationMarker(int markIndex)
    {
        lastAnimationMarkerIndex = markIndex;
    }

    protected void AnimateUpdatedValue(int value)
    {
        // Tweens the UpdatedValue property over one second. HOTween finds it by its string name,
        // so renaming the property breaks the tween.
        HOTween.To(this, 1.0f, "UpdatedValue", value);
    }

    public int UpdatedValue
    {
        get { return _animatedUpdateValue; }
        // Each tween step lands here and rewrites the label, so the number visibly counts toward
        // the target.
        set
        {
            _animatedUpdateValue = value;
            if (updatedValueLabel)
            {
                updatedValueLabel.text = StringUtils.AddCommasToNumber(value);
            }
        }
    }

    public static UpgradedBuildingDialog ShowForBuilding(EntityBuilding building)
    {
        BuildingInfoTemplate buildingInfo = EntityConfigUtils.FindInfoTemplate(building.TemplateAsBuilding);
        if (buildingInfo != null)
        {
            UnityEngine.Object opb = ResourceLoader.Instance.Load(buildingInfo.upgradedPrefab);
            if (opb != null)
            {
                UpgradedBuildingDialog d = RootUI.AddDialogPrefab<UpgradedBuildingDialog>(opb);
                d.building = building;
                return d;
            }
        }

        // When no info template or prefab is found, no dialog is shown, the session context is
        // invalidated and null is returned.
        Session.Instance.Context.InvalidateContext();
        return null;
    }

    public override void Close()
    {
        base.Close();

        // The coroutine runs on the session rather than on this dialog, so it keeps going after
        // the dialog closes.
        Session.Instance.StartCoroutine(WaitAndTriggerEvent());
    }

    IEnumerator WaitAndTriggerEvent()
    {
        yield return 0.5f;
        // The profile and world are checked before firing the building-complete trigger, because
        // either may be gone by the time the coroutine resumes.
        if (Session.HasProfile && Session.Instance.Profile.World != null)
        {
            Session.Instance.Profile.World.Triggers.TriggerBuildingCompleteEvent();
        }
    }

    void PlaySound()
    {
        if (thisTemplate != null && thisTemplate.buildingUpgradePath != null)
        {
            FactionUtils.PostSoundEvent(thisTemplate.buildingUpgradePath.onUpgradeSound, true);
        }

        // The general construction sound plays even when the template or its path is missing.
        Sound.PostEvent("construction_display");
    }

    /// <summary>
    /// Prefers the dialog's own title label, falls back to the framing Dialog's label, and returns
    /// null when neither exists.
    /// </summary>
    UILabel GetTitleLabel()
    {
        if (titleLabel != null)
        {
            return titleLabel;
        }
        else if (Dialog != null)
        {
            return Dialog.TitleLabel;
        }

        return null;
    }
}
