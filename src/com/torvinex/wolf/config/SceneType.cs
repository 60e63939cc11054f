namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The kind of scene a scene flight travels to.
	/// </summary>
	public enum SceneType : int
	{
		UnknownSceneType = 0,
		TileWorld = 1,
		AllianceMap = 2,
		WarMap = 3,
	}
}
