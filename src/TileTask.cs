using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A routine run on the world's ticks for an entity (or for the world when it has none). Each
/// tick it runs to its next yield: null (or any other value) waits a tick, a float waits that many
/// seconds of world time, an IEnumerator runs nested to its end, and a TileTask waits for that
/// task. It stops when its entity is removed.
/// </summary>
public class TileTask
{
	public readonly TileEntity Entity;
	public readonly EntityComponent Component;

	private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
	private float waitLeft;
	private TileTask waitFor;

	public bool Finished { get; private set; }

	public TileTask(TileEntity entity, IEnumerator routine, EntityComponent component)
	{
		Entity = entity;
		Component = component;
		stack.Push(routine);
	}

	public void Stop()
	{
		Finished = true;
		stack.Clear();
	}

	/// <summary>
	/// Runs the task on by deltaTime; returns false once it has finished.
	/// </summary>
	public bool Tick(float deltaTime)
	{
		if (Finished)
		{
			return false;
		}
		if (Entity != null && Entity.IsRemoved)
		{
			Stop();
			return false;
		}
		if (waitFor != null)
		{
			if (!waitFor.Finished)
			{
				return true;
			}
			waitFor = null;
		}
		if (waitLeft > 0f)
		{
			waitLeft -= deltaTime;
			if (waitLeft > 0f)
			{
				return true;
			}
		}
		while (stack.Count > 0)
		{
			IEnumerator top = stack.Peek();
			if (!top.MoveNext())
			{
				stack.Pop();
				continue;
			}
			object current = top.Current;
			if (current is IEnumerator)
			{
				stack.Push((IEnumerator)current);
				continue;
			}
			if (current is TileTask)
			{
				waitFor = (TileTask)current;
				return true;
			}
			if (current is float)
			{
				waitLeft = (float)current;
			}
			return true;
		}
		Finished = true;
		return false;
	}
}
