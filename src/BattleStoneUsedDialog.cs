/*
 * Plays the stone-spending animation over the map, with the map overlay UI turned off, and shows
 * the player's stone count. The "spend" animation event lowers the displayed count by one and
 * forwards the event. Finishing happens when the clip reaches EndTime, stops playing, or signals
 * "ended", and it raises Finished at most once. The static Show does not create the dialog and
 * returns null.
 */
using System;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.config;

public class BattleStoneUsedDialog : BaseDialog {
	[SerializeField]
	private UILabel stonesLabel;

	public Action<string> AnimationEventTriggered;

	public Action Finished;

    public bool HasFinished { get; private set; }
	public Animation Animation;
	public float EndTime = 1.2f;

	public override bool PlaySounds {
		get {
			return false;
		}
	}

    protected override void Start()
	{
		base.Start();

		if(MapView.CurrentMap != null && MapView.CurrentMap.OverlayUi)
		{
			MapView.CurrentMap.OverlayUi.enabled = false;
		}

		PopulateUtil.Populate(stonesLabel, "x"+GetStones());
	}

	protected override void Update() {
		base.Update();
		// Polled every frame as a fallback, so the dialog finishes even without an "ended" event.
		if(Animation != null && !HasFinished) {
            if (Animation.isPlaying) {
                if (Animation[Animation.clip.name].time >= EndTime) {
                    End();
                }
            }
            else {
                End();
            }
        }
	}

	public void OnAnimationEvent(string eventName) {
		if(eventName=="ended") {
			End();
		}
		else if(eventName=="spend") {
			// Only the label changes, not the profile. The display is floored at zero, so 0 stones
			// still shows x0.
			PopulateUtil.Populate(stonesLabel, "x"+Mathf.Max(0,GetStones()-1));
			if(AnimationEventTriggered != null) {
				AnimationEventTriggered(eventName);
			}
		}
	}

	private void End() {
        if (!HasFinished)
        {
            HasFinished = true;
            if (Finished != null)
            {
                Finished();
                // Clearing the callback after it runs guards against a second call.
                Finished = null;
            }
        }
	}

	private int GetStones() {
        return Session.Instance.Profile.Resources.Get(ResourceType.Stones);
	}

    public override void CloseFromBackground()
    {
    }

    ///<summary>
    ///Displays this dialog
    ///</summary>
    public static BattleStoneUsedDialog Show() {
        //NO-OP
        return null;
	}
}
