using UnityEngine;

/// <summary>
/// Fixed values shared by the world and its views.
/// </summary>
public static class Constants
{
	/// <summary>
	/// Where views are put to be out of sight without being destroyed.
	/// </summary>
	public static readonly Vector3 OFFSCREEN_LOCATION = new Vector3(-10000f, -10000f, -10000f);

	/// <summary>
	/// Template id of the one-tile pieces a large wall is made of.
	/// </summary>
	public const string WALL_SLAVE_ID = "wall-slave";
}
