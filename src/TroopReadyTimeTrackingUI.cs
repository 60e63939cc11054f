/*
 * A floating label over a troop's 3D model that counts down until the troop can be used again.
 * Setup records the model and camera and starts a countdown only when return time is enabled and
 * the troop cannot be used yet. Update refreshes the text against server time and hides the label
 * once the time has passed. LateUpdate keeps it over the model.
 */
using UnityEngine;
using com.torvinex.wolf.config;
using System;

public class TroopReadyTimeTrackingUI : MonoBehaviour {
	private Troop3DContainer Troop3DContainer;
	private Transform TrackingTransform;
	private Camera TrackingCamera;
	
	[SerializeField]
	private UILabel readyTimeLabel;
	
	private DateTime? readyTime;
	private TroopTemplate troop;
	
	public void Setup(Troop3DContainer troop3dContainer, Camera camera) {
		this.Track(troop3dContainer, camera);
		// Falls back to a UILabel on this GameObject when none is assigned.
		readyTimeLabel = readyTimeLabel ?? GetComponent<UILabel>();
		troop = troop3dContainer.CurrentTroop;
		
		// Hidden by default; it is shown only if a countdown starts below.
		GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
		
		if (readyTimeLabel != null && troop != null) {
			readyTimeLabel.text = string.Empty;
			
			if (TroopReturnTimePrototype.IsReturnTimeEnabled() && !TroopReturnTimePrototype.CanTroopBeUsed(this.troop.troopUpgradePath)) {
				this.readyTime = ServerTime.Instance.GetCurrentTime() + TroopReturnTimePrototype.TimeRemainingForTroop(this.troop.troopUpgradePath);
				GameObjectUtils.SetActiveIfExists(readyTimeLabel, true);
			}
		}
	}
	
	private void Track(Troop3DContainer troop3dContainer, Camera camera) {
		this.Troop3DContainer = troop3dContainer;
		this.TrackingTransform = this.Troop3DContainer.transform;
		this.TrackingCamera = camera;
	}
	
	protected void Update() {
		if (readyTimeLabel != null && readyTime != null) {
			var readyTimeSpan = readyTime.Value - ServerTime.Instance.GetCurrentTime();
			if (readyTimeSpan > TimeSpan.Zero) {
				readyTimeLabel.text = DateUtils.CreateFriendlyTimeSpanString(readyTimeSpan, string.Empty);
				GameObjectUtils.SetActiveIfExists(readyTimeLabel, true);
			} else {
				// Clearing readyTime stops later frames from touching the label.
				readyTime = null;
				readyTimeLabel.text = string.Empty;
				GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
			}
		}
	}
	
	protected virtual void LateUpdate() {
		if (this.TrackingTransform != null && this.TrackingCamera != null) {
			this.transform.position = TileViewUtils.UIPositionFromView(this.TrackingCamera, this.TrackingTransform.position, this.transform);
		}
	}
}
