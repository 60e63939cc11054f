using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the world's tile tasks, one step each tick, in the order they were started, after the
/// entities have ticked. A task started by another task takes its first step on the next tick.
/// </summary>
public class WorldTasksRunner : TileWorldComponent
{
	private readonly List<TileTask> tasks = new List<TileTask>();

	public TileTask Start(TileEntity entity, IEnumerator routine, EntityComponent component = null)
	{
		TileTask task = new TileTask(entity, routine, component);
		tasks.Add(task);
		return task;
	}

	/// <summary>
	/// Stops the tasks of entity, or only those its component started when one is given.
	/// </summary>
	public void StopAll(TileEntity entity, EntityComponent component = null)
	{
		foreach (TileTask task in tasks)
		{
			if (task.Entity == entity && (component == null || task.Component == component))
			{
				task.Stop();
			}
		}
	}

	public override void Tick(float deltaTime)
	{
		int count = tasks.Count;
		for (int i = 0; i < count; i++)
		{
			tasks[i].Tick(deltaTime);
		}
		tasks.RemoveAll(t => t.Finished);
	}
}
