/*
 * Adds a countdown label to a draggable shuttle troop. It appears only for a troop that is still
 * returning. Setup computes an absolute ready time from the server clock and the troop's remaining
 * time. Update then shows the time left each frame, and clears the label once that time passes.
 */
using System;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class ShuttleDraggableTroop : GenericDraggableTroop<ShuttleTroopSlot> {

    [SerializeField]
    private UILabel readyTimeLabel;

    private DateTime? readyTime;

    public override void Setup(TroopTemplate troop, ITroopContainer troopSource)
    {
        base.Setup(troop, troopSource);

        GameObjectUtils.SetActiveIfExists(readyTimeLabel);
        this.readyTime = null;
        if (readyTimeLabel != null && troop != null)
        {
            readyTimeLabel.text = string.Empty;
            if (TroopReturnTimePrototype.IsReturnTimeEnabled() && !TroopReturnTimePrototype.CanTroopBeUsed(troop.troopUpgradePath))
            {
                // Stored as an absolute server time, so Update only has to subtract the current
                // time.
                this.readyTime = ServerTime.Instance.GetCurrentTime() + TroopReturnTimePrototype.TimeRemainingForTroop(troop.troopUpgradePath);
                GameObjectUtils.SetActiveIfExists(readyTimeLabel, true);
            }
        }

    }

    protected override void Update()
    {
        if (readyTimeLabel != null)
        {
            TimeSpan timeLeft;
            if (readyTime != null)
            {
                // Once the time left reaches zero, readyTime is cleared, so the label is hidden
                // once and no longer recomputed.
                timeLeft = readyTime.Value - ServerTime.Instance.GetCurrentTime();
                if (timeLeft > TimeSpan.Zero)
                {
                    readyTimeLabel.text = DateUtils.CreateFriendlyTimeSpanString(timeLeft);
                    GameObjectUtils.SetActiveIfExists(readyTimeLabel, true);
                }
                else
                {
                    readyTime = null;
                    readyTimeLabel.text = string.Empty;
                    GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
                }
            }
        }
    }

}
