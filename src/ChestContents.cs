/*
 * Shows one possible reward on a chest-contents object and moves that object along paths with
 * HOTween. SetContent picks a handler by reward type. Every handler loads or reuses the single
 * boost prefab from the UI config through GetBoostChestContent and SetPrefab, then passes the
 * reward to that prefab's BoostChestContent. StartOnPath drives the object along a local-space
 * curve. FlyToChest sends it to a world position with a scale pulse. IsAvailable reports when the
 * path tween has finished, so a caller can reuse the object, and KillTweens stops both tweens
 * before new ones start and on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using com.torvinex.wolf.config;

public class ChestContents : MonoBehaviour {
    /// <summary>
    /// Instance of the loaded reward prefab, parented under this object and replaced only when a
    /// different prefab is requested.
    /// </summary>
    private GameObject contentAsset;
    /// <summary>
    /// Movement tween set by StartOnPath or FlyToChest. IsAvailable checks it.
    /// </summary>
    private Tweener tween;
    /// <summary>
    /// Scale pulse that only FlyToChest creates.
    /// </summary>
    private Sequence seq;
    /// <summary>
    /// Prefab behind contentAsset, compared by reference so the same prefab isn't loaded twice.
    /// </summary>
    private UnityAsset lastPrefab;

    /// <returns>true if succeeded</returns>
    public bool SetContent(BaseReward rewardTo) {
        bool contentSet = false;

        // Reward types that no branch matches, a null reward among them, leave contentSet false,
        // so the caller can skip that reward.
        if (rewardTo is CurrencyReward)
            contentSet = SetCurrencyReward((CurrencyReward) rewardTo);
        else if (rewardTo is BattleBoosterReward)
            contentSet = SetBoostReward((BattleBoosterReward) rewardTo);
        else if (rewardTo is TroopSparkReward) // no longer in use. don't try to display these -- increment possibleRewards instead.
            contentSet = false;
        else if (rewardTo is TroopUnlockReward)
            contentSet = SetUnlockTroopReward((TroopUnlockReward) rewardTo);

        return contentSet;
    }

    /// <summary>
    /// The same boost prefab is used for every reward type, so each handler differs only in which
    /// BoostChestContent setter it calls.
    /// </summary>
    private BoostChestContent GetBoostChestContent() {
        UnityAsset boostAsset = Config.Shared.uiConfig.boostAsset;
        if (boostAsset != null) {
            SetPrefab(boostAsset);

            if (contentAsset != null) {
                contentAsset.transform.localEulerAngles = new Vector3(0f, 180f, 0f); // Hack to make the new chests look more like the old ones
                return contentAsset.GetComponent<BoostChestContent>();
            }
        }

        return null;
    }

    private bool SetUnlockTroopReward(TroopUnlockReward troopReward) {
        TroopUpgradePath troopUpgradePath =
            Config.Shared.GetTroopUpgradePathById(troopReward.troopUpgradePath_id);
        if (troopUpgradePath != null) {
            // The reward always shows the troop at level 1 of its upgrade path.
            TroopTemplate tt = TroopUtils.GetTroopLevel(troopUpgradePath, 1);
            if (tt != null) {
                // Ensure the troop is adjusted to the player's faction
                if (tt != null && TroopUtils.GetTroopFaction(tt) != Session.Instance.Profile.Faction.Faction) {
                    tt = EntityConfigUtils.GetEquivalentTroopForFaction(tt, Session.Instance.Profile.Faction.Faction);
                }
                BoostChestContent boostChestContent = GetBoostChestContent();
                if (boostChestContent != null) {
                    boostChestContent.SetTroop(tt);
                    return true;
                }
            }
        }
        return false;
    }

    private bool SetBoostReward(BattleBoosterReward battleBoosterReward) {
        BattleBoost battleBoost = Config.Shared.GetBoostById(battleBoosterReward.boost_id);
        if (battleBoost != null) {
            BoostChestContent boostChestContent = GetBoostChestContent();
            if (boostChestContent != null) {
                boostChestContent.SetBoost(battleBoost);
                return true;
            }
        }
        return false;
    }

    private bool SetCurrencyReward(CurrencyReward currencyReward) {
        BoostChestContent boostChestContent = GetBoostChestContent();
        if (boostChestContent != null) {
            boostChestContent.SetCurrency(currencyReward);
            return true;
        }
        return false;
    }

    private void SetPrefab(UnityAsset prefab) {
        // A different prefab destroys the old instance before loading the new one under this
        // transform. The same prefab keeps the existing instance.
        if (prefab != lastPrefab) {
            lastPrefab = prefab;
            if (contentAsset != null) {
                GameObject.Destroy(contentAsset);
            }
            contentAsset = ResourceLoader.Instance.LoadInto(this.transform, prefab, Vector3.zero);
        }
        if (contentAsset != null) {
            //we have to parent the gameobject, but then readjust the position so it isn't changed when we are parented
            contentAsset.transform.localPosition = Vector3.zero;
            contentAsset.transform.localScale = Vector3.one;
            // The child takes this object's layer, so it renders with whatever camera already
            // draws this object.
            contentAsset.layer = this.gameObject.layer;
        }
    }

    public void FlyToChest(Vector3 position, float duration = 1f) {
        KillTweens();
        Vector3 start = this.gameObject.transform.position;
        // The control point is the midpoint raised one unit. For example, a start of (0,0,0) and a
        // target of (2,0,0) give (1,1,0), so the curve arcs upward.
        Vector3 mid = (start + position) * .5f;
        mid.y += 1f;
        Vector3[] path = new Vector3[] { start,
                                         mid,
                                         position};
        PlugVector3Path plug = new PlugVector3Path(path, PathType.Curved);

        tween = HOTween.To(this.transform, duration, new TweenParms().Prop("position", plug));

        tween.ApplyCallback(CallbackType.OnComplete, OnFlyComplete);

        seq = new Sequence();
        // The scale rises to 300 over the first half of duration and falls back to 1 over the
        // second half. With the default 1 s, each half takes 0.5 s.
        seq.Append(HOTween.To(this.transform, duration * .5f, new TweenParms().Prop("localScale", new Vector3(300, 300, 300)).Ease(EaseType.EaseOutBack)));
        seq.Append(HOTween.To(this.transform, duration * .5f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutBack)));
        seq.Play();
    }

    private void KillTweens() {
        if (tween != null) {
            tween.Kill();
            tween = null;
        }
        if (seq != null) {
            seq.Kill();
            seq = null;
        }
    }

    void OnFlyComplete() {

    }

    void OnDestroy() {
        KillTweens();
    }

    public void StartOnPath(List<Transform> contentPath, float time) {
        // Only the movement tween is replaced here, and the sequence is left as it is.
        if (tween != null) {
            tween.Kill();
        }
        List<Vector3> path = new List<Vector3>();
        if (contentPath != null) {
            foreach (Transform t in contentPath) {
                // Waypoints are read as local positions and applied to localPosition, so they are
                // taken in this object's parent space.
                path.Add(t.localPosition);
            }
        }
        // With no waypoints the object stays where it is.
        if (path.Count > 0) {
            this.transform.localPosition = path[0];
        }
        PlugVector3Path plug = new PlugVector3Path(path.ToArray(), PathType.Curved);

        tween = HOTween.To(this.transform, time, new TweenParms().Prop("localPosition", plug).Ease(EaseType.Linear));
        tween.ApplyCallback(CallbackType.OnComplete, OnFlyComplete);

        this.transform.localScale = new Vector3(300, 300, 300f);
    }

    public bool IsAvailable() {
        // True before any path has started or once the path tween is complete. This is the test
        // that lets ChestDialog reuse the object.
        return tween == null || tween.isComplete;
    }

    /// <summary>
    /// Jumps both tweens to the given time in seconds, so a newly started object can appear already
    /// partway along its path.
    /// </summary>
    public void FastForward(float time) {
        if (tween != null) {
            tween.GoTo(time);
        }
        if (seq != null) {
            seq.GoTo(time);
        }
    }
}
