/*
 * Selects a troop on the home world by tap and makes the camera follow it. A tap starts with a
 * press that is not on UI, moves under 20 pixels with one touch, and ends on a release not blocked
 * by UI. Nothing happens while the HUD's context menu is open.
 */
using UnityEngine;

public class CanvasTapHandler : MonoBehaviour {

	public CanvasHud canvasHud;

	private bool clickSuccess;
	private Vector3 mouseDownPosition;

	private TileEntity selectedEntity;

	public TileWorld World { get { return TileWorld.Primary; } }

	void Start () {
	}

	// Update is called once per frame
	void Update () {

		if (canvasHud != null && canvasHud.ContextIsOpen ()) {
			return;
		}

		// Make sure the selectedEntity is not missing
		if (selectedEntity != null && selectedEntity.IsRemoved) {
			SetSelectedEntity (null);
		}

		if (Input.GetMouseButtonDown (0)) {
			// On mouse down, if the touch is not on UI do:
			if (SARootUI.IsTouchHittingUI (false)) {
				ClearSelection ();
			} else {
				clickSuccess = true;
				mouseDownPosition = Input.mousePosition;
			}
		}

		if (Input.GetMouseButton (0)) {
			// Moving the pointer more than 20 screen pixels from the press point, or adding a
			// second finger, cancels the tap.
			if (Vector3.Distance (mouseDownPosition, Input.mousePosition) > 20 || Input.touchCount > 1) {
				// too far for successful click
				clickSuccess = false;
			}
		}

		if (Input.GetMouseButtonUp (0)) {
			if (clickSuccess && Input.touchCount <= 1) {
				if (!RootUI.IsTouchBlockedByUI (false)) {
					// success
					ClearSelection ();
					SetSelectedEntity (GetTroopAtMousePoint ());
				}
			}
		}
	}

	private void SetSelectedEntity(TileEntity entity) {
		selectedEntity = entity;
		if (WorldView.Current != null) {
			IsoCamera cam = WorldView.Current.Camera;
			if (cam != null) {
				cam.StartFollowingEntityForCanvasZoom (selectedEntity);
			}
		}
	}

	public void ClearSelection() {
		SetSelectedEntity (null);
	}

	private TileEntity GetTroopAtMousePoint() {
		// The screen point is projected onto the ground, and troops are tested against that world
		// position.
		Vector3 point = WorldView.Current.GetGroundPointFromScreen (Input.mousePosition, 1f);
		foreach (var entity in World.Entities.Entities) {
			if (entity.TemplateAsTroop != null) {
				// A squared distance under 1.5 means within about 1.22 world units; the first
				// troop in entity order wins.
				if ((point-entity.CenterPosition).sqrMagnitude < 1.5f) {
					return entity;
				}
			}
		}
		return null;
	}

}
