/*
 * Draws a floating info panel over a deployed troop in battle, showing name, level, power, class
 * icon and stars, plus a countdown while the troop cannot yet be used. Setup fills the labels from
 * the troop template and records the slot index and slot count. Track supplies the 3D container to
 * follow. Each LateUpdate refreshes the countdown and moves the panel to the troop's screen
 * position, using a vertical offset chosen by slot layout. It destroys the overlay once there is
 * nothing to track.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class BattleSelectedTroopOverlay : MonoBehaviour
{
    [SerializeField] private GameObject outerContainer;
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UILabel powerLabel;
    [SerializeField] private TroopStarComponent stars;
    [SerializeField] private UISprite classIcon;
    [SerializeField] private UILabel readyTimeLabel;

    /// <summary>
    /// This holds the absolute server time at which the troop becomes usable; null means no
    /// countdown is shown.
    /// </summary>
    private DateTime? readyTime;

    public void Setup(TroopTemplate troopTemplate, int slotIndex, int totalSlots)
    {
        // Stored for OverlayPosition, which picks offsets from totalSlots and the parity of the
        // slot index.
        index = slotIndex;
        this.totalSlots = totalSlots;

        if(troopTemplate != null)
        {
            if(outerContainer != null)
            {
                outerContainer.gameObject.SetActive(true);
            }
            
            if(nameLabel != null)
            {
                nameLabel.text = Lang.Tran(EntityTemplateCommonUtils.GetName(troopTemplate));
            }

            if(levelLabel != null)
            {
                levelLabel.text = Lang.Tran("level-n-short", "Level", troopTemplate.level.ToString(), "Lv [Level]");
            }

            // The technique level feeds the power figure, so the power shown depends on the
            // player's technique level for this template.
            int techLevel = Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate( troopTemplate );

            if(powerLabel != null)
            {
                powerLabel.text = Lang.Tran("power-n-short", "Power", TroopUtils.GetTroopPower(troopTemplate, techLevel).ToString(), "Pwr [Power]");
            }

            if (classIcon != null)
            {
                ResourceLoader.Instance.LoadInto(classIcon, TroopUtils.GetTroopClass(troopTemplate).icon, true);
            }

            if (stars != null)
            {
                stars.SetTroop( troopTemplate );
            }

            if(readyTimeLabel != null)
            {
                // The label is hidden and reset first, so a reused overlay does not keep a
                // countdown from an earlier troop.
                readyTimeLabel.gameObject.SetActiveIfExists(false);

                readyTimeLabel.text = string.Empty;
                readyTime = null;

                if (TroopReturnTimePrototype.IsReturnTimeEnabled() && !TroopReturnTimePrototype.CanTroopBeUsed(troopTemplate.troopUpgradePath))
                {
                    // The remaining time is added to now to give an absolute ready time, so
                    // LateUpdate can recompute what is left each frame.
                    readyTime = ServerTime.Instance.GetCurrentTime() + TroopReturnTimePrototype.TimeRemainingForTroop(troopTemplate.troopUpgradePath);
                    readyTimeLabel.gameObject.SetActiveIfExists(true);
                }
            }
        }
        else if(outerContainer != null)
        {
            // A null template hides the panel, but the slot values above are still stored.
            outerContainer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Set by Track; while it is null, the next LateUpdate destroys this overlay, so Track must be
    /// called before the first LateUpdate.
    /// </summary>
    private Transform TrackingTransform;
    private int index;
    private int totalSlots;

    public void Track(Troop3DContainer troop3dContainer)
    {
        TrackingTransform = troop3dContainer.transform;
    }

    void LateUpdate()
    {
        readyTimeLabel.SetActiveIfExists(false);
        if (readyTimeLabel != null)
        {            
            if (readyTime != null)
            {
                // Once the remainder reaches zero, readyTime is cleared, and the label stays
                // hidden until the next Setup.
                TimeSpan timeLeft = readyTime.Value - ServerTime.Instance.GetCurrentTime();
                if (timeLeft > TimeSpan.Zero)
                {
                    readyTimeLabel.text = DateUtils.CreateFriendlyTimeSpanString(timeLeft);
                    readyTimeLabel.gameObject.SetActiveIfExists(true);
                }
                else
                {
                    readyTime = null;
                    readyTimeLabel.text = string.Empty;
                    readyTimeLabel.gameObject.SetActiveIfExists(false);
                }
            }
        }

        // If the tracked transform was never set or its object has been destroyed, Unity's null
        // check fails and the overlay removes itself.
        if(TrackingTransform != null)
        {
            transform.position = OverlayPosition();
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }

    Vector3 OverlayPosition()
    {
        // Layouts are keyed by slot count. The first argument decides which slots get the extra
        // lift, and the second is a base lift for every slot. With 4 slots, index 1 gives
        // slotOffset 2, which is even, so y rises by 0.25 + 0.18 = 0.43; index 0 gives 1, which is
        // odd, so y rises by only 0.25.
        switch (totalSlots)
        {
            case 1:
            case 2:
                return PositionWithOffset(index + 1, 0.45f, 0.08f);
            case 3:
                // For 3 and 6 slots the index is not shifted, so even indexes get the extra lift
                // instead of odd ones.
                return PositionWithOffset(index, 0.35f, 0.15f);
            case 4:
                return PositionWithOffset(index + 1, 0.25f, 0.18f);
            case 5:
                return PositionWithOffset(index + 1, 0.275f, 0.08f);
            case 6:
                return PositionWithOffset(index, 0.1f, 0.1f);
            case 7:
	            return PositionWithOffset(index + 1, 0.05f, 0.05f);
            default:
                return PositionWithOffset(index + 1, -0.05f, 0.18f);
        }
    }

    Vector3 PositionWithOffset(int slotOffset, float offset, float oddIndexVerticalOffset = 0.18f)
    {       
        // The tracked world position is projected into this overlay's UI space through the main
        // camera before the offsets are added.
        Vector3 position = TileViewUtils.UIPositionFromView(Camera.main, TrackingTransform.position, transform);
        if (slotOffset % 2 == 0)
        {
            position.y += oddIndexVerticalOffset;
        }

        position.y += offset;
        return position;
    }
    
}
