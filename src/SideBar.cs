using UnityEngine;

/// <summary>
/// The side panel of the HUD screens (messages and chat). There is one at a time; a screen makes
/// sure it exists with EnsureInit, and locks it shut while the screen needs the space.
/// </summary>
public class SideBar : MonoBehaviour
{
	public static SideBar Current { get; private set; }

	public bool Locked { get; private set; }

	/// <summary>
	/// Makes the side bar, under parent (or the UI root), unless one exists.
	/// </summary>
	public static SideBar EnsureInit(GameObject parent = null)
	{
		if (!Current)
		{
			GameObject holder = parent != null ? parent : RootUI.Instance.gameObject;
			GameObject go = NGUITools.AddChild(holder);
			go.name = "SideBar";
			Current = go.AddComponent<SideBar>();
		}
		return Current;
	}

	/// <summary>
	/// A side bar that a screen's view holds is the current one, unless one exists.
	/// </summary>
	private void Awake()
	{
		if (!Current)
		{
			Current = this;
		}
	}

	public void SetLock(bool locked)
	{
		Locked = locked;
	}

	private void OnDestroy()
	{
		if (Current == this)
		{
			Current = null;
		}
	}
}
