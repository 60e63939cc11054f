using UnityEngine;

/** 
Overlay on top of UI where Tooltips and other on-top graphics get drawn
*/
public class TooltipOverlay : MonoBehaviour {

	static TooltipOverlay Instance;
	/// <summary>
	/// Skips two frames so the tap that opened the overlay does not close it at once.
	/// </summary>
	int delayBeforeCanDestroy = 2;


	// Update is called once per frame
	void Update () {
		if (delayBeforeCanDestroy > 0)
		{
			delayBeforeCanDestroy--;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Returns the single overlay and creates it only when none exists or the last one was
	/// destroyed.
	/// </summary>
	public static TooltipOverlay Show()
	{
		if (!Instance)
		{
			Instance = RootUI.AddPrefab<TooltipOverlay>(
				ResourceLoader.Instance.Load(Config.Shared.uiConfig.tooltipOverlayPrefab));
		}
		return Instance;
	}

	void Awake() {
		Instance = this;
	}
}
