using UnityEngine;

/// <summary>
/// A toast over the whole UI with one line of text, which removes itself after its time.
/// </summary>
public class AlertToast : Toast
{
	public const string PrefabPath = "UI/toasts/AlertToast";

	float secondsLeft;

	/// <summary>
	/// Shows the text for the given seconds; null when there is no UI root or no toast prefab.
	/// </summary>
	public static AlertToast AddToRootUI(string text, float seconds)
	{
		if (!RootUI.Exists) {
			return null;
		}
		Object prefab = Resources.Load(PrefabPath);
		if (prefab == null) {
			Logger.WarnCh("UI", "Missing toast ", PrefabPath);
			return null;
		}
		GameObject go = RootUI.Instance.Add(prefab);
		AlertToast toast = go == null ? null : NGUITools.AddMissingComponent<AlertToast>(go);
		if (toast) {
			toast.Show(text, seconds);
		}
		return toast;
	}

	public void Show(string text, float seconds)
	{
		if (Labels) {
			Labels.SetText(text);
		}
		secondsLeft = seconds;
	}

	void Update()
	{
		if (secondsLeft > 0) {
			secondsLeft -= Time.deltaTime;
			if (secondsLeft <= 0) {
				Remove();
			}
		}
	}
}
