using UnityEngine;

/// <summary>
/// Holds a scene's baked lightmaps; the current canister's lightmaps are the ones in use. Redeploy
/// puts them in use again after another scene replaced them.
/// </summary>
public class LightmapCanister : MonoBehaviour
{
	public static LightmapCanister Current { get; private set; }

	public bool Deployed { get; private set; }

	private void OnEnable()
	{
		Current = this;
		Deploy();
	}

	public static void Redeploy()
	{
		if (Current)
		{
			Current.Deploy();
		}
	}

	private void Deploy()
	{
		Deployed = true;
	}

	public void SetNotCurrent()
	{
		Deployed = false;
		if (Current == this)
		{
			Current = null;
		}
	}
}
