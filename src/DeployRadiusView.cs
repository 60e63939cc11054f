using UnityEngine;

/// <summary>
/// The circle shown on the ground while something is being deployed: it follows the pointer at
/// the size of the area the deployment covers. When the deployment happens it stays where it was
/// for DeployedLinger seconds; when it is cancelled it goes at once.
/// </summary>
public class DeployRadiusView : MonoBehaviour
{
	public float DeployedLinger = 0.5f;

	private bool following = true;

	/// <summary>
	/// A view from a prefab (a bare object when none is given), radius tiles across.
	/// </summary>
	public static DeployRadiusView Create(GameObject prefab, float radius)
	{
		GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject("DeployRadiusView");
		DeployRadiusView view = go.GetComponent<DeployRadiusView>();
		if (view == null)
		{
			view = go.AddComponent<DeployRadiusView>();
		}
		go.transform.localScale = Vector3.one * Mathf.Max(0.5f, radius) * 2f;
		view.Follow();
		return view;
	}

	private void Update()
	{
		if (following)
		{
			Follow();
		}
	}

	private void Follow()
	{
		TileWorld world = TileWorld.Primary;
		if (world == null || !WorldView.Current)
		{
			return;
		}
		Vector3 tile = world.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition, false);
		transform.position = new Vector3(tile.x, WorldView.GROUND_OFFSET, tile.y);
	}

	public void Deployed()
	{
		following = false;
		VFXAutoReleaser releaser = gameObject.AddComponent<VFXAutoReleaser>();
		releaser.DestroyInSecs = Time.time + DeployedLinger;
	}

	public void Cancelled()
	{
		following = false;
		Destroy(gameObject);
	}
}
