/*
 * Storage upgrade dialog. It counts the player's total resource cap up from its value before this
 * upgrade to the current cap, and shows a description chosen by the building's upgrade path.
 */
using UnityEngine;
using Holoville.HOTween;
using com.torvinex.wolf.config;
using System;

public class UpgradedStorageDialog : UpgradedBuildingDialog
{
    private int thisTotalCap;

    [SerializeField] UpgradePathInfo[] pathInfos = null;
    [SerializeField] UILabel description = null;

    [Serializable]
    internal class UpgradePathInfo
    {
        [UnityReference("gameConfig", "UpgradePath"), SerializeField]
        internal string upgradePathKey;
        [UnityReference("langConfig", "Translation"), SerializeField]
        internal string textKey;
    }

    protected override void StartPopulation()
    {
        base.StartPopulation();

        thisTotalCap = Session.Instance.Profile.Resources.GetCap(thisTemplate.resourceStorageType);

        int renderedValue = 0;
        if (previousTemplate != null)
        {
            // Subtracts only this level's added storage: a cap of 10000 with 4000 now and 3000
            // before starts the count at 9000. For a first build, the whole storage amount is
            // subtracted.
            renderedValue = thisTotalCap - (thisTemplate.resourceStorageAmount - previousTemplate.resourceStorageAmount);
        }
        else
        {
            renderedValue = thisTotalCap - thisTemplate.resourceStorageAmount;
        }
        UpdatedValue = renderedValue;

        if(description && pathInfos != null) {
            // Paths without a matching entry keep the description's existing text.
            UpgradePathInfo pathInfo = Array.Find(pathInfos, (pi) => pi.upgradePathKey == thisTemplate.buildingUpgradePath_id);
            if(pathInfo != null) {
                description.text = Lang.Tran( pathInfo.textKey );
            }
        }
    }

	public override void OnAnimationMarker(int markIndex)
    {
		base.OnAnimationMarker(markIndex);
        if (markIndex == 1)
        {
            AnimateUpdatedValue(thisTotalCap);
        }
    }
}
