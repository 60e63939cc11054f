/// <summary>
/// Tells nearby entities when this obstacle goes away. On removal or disruption, it visits each
/// entity within BroadcastRange of its centre and calls NearbyObstacleDestroyed on every one that
/// has navigation. Its callback returns true for each entity visited.
/// </summary>
public class EntityNavObstacle : EntityComponent
{
	public int BroadcastRange;

	public EntityNavObstacle(int broadcastRange)
	{
		this.BroadcastRange = broadcastRange;
	}

	public override void OnRemoved()
	{
		base.OnRemoved();
		this.BroadcastRemoval();
	}

	private void BroadcastRemoval()
	{
		base.Tiles.ForEachEntityInRange(this.CenterPosition, 0f, (float)this.BroadcastRange, delegate(TileEntity entity, float distance)
		{
			if (distance <= (float)this.BroadcastRange && entity.Navigation != null)
			{
				entity.Navigation.NearbyObstacleDestroyed(entity, distance);
			}
			return true;
		}, false, 0f);
	}

	public void OnDisrupted()
	{
		this.BroadcastRemoval();
	}
}
