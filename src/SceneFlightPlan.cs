/*
 * Holds one trip's endpoints: SwitchDestination moves To into From and creates a fresh SceneData
 * that carries only the target type.
 */
using com.torvinex.wolf.config;

public class SceneFlightPlan
{
	public SceneData From { get; private set; }
	public SceneData To { get; private set; }

	public SceneFlightPlan()
	{
	}

	public void SwitchDestination(SceneType target)
	{
		From = To;

		To = new SceneData();
		To.Type = target;
	}

	public class SceneData
	{
		public com.torvinex.wolf.config.CampaignGroup Campaign;

		public TileWorld World;

		public com.torvinex.wolf.config.SceneType Type;
	}
}
