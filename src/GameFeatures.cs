/// <summary>
/// Holds the one set of feature flags the game runs with. The flags start at their defaults and
/// may be changed at run time, e.g. from the debug console; every reader sees the same instance.
/// </summary>
public static class GameFeatures
{
	static FeatureFlags _instance;

	public static FeatureFlags Instance
	{
		get {
			if (_instance == null) {
				_instance = new FeatureFlags();
			}
			return _instance;
		}
	}
}
