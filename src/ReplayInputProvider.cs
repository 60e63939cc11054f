using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.model;

/// <summary>
/// Plays a recorded battle back: each recorded input is applied at the tick it was recorded at.
/// Camera moves are applied too; the input processor moves the view only while the replay HUD
/// tracks the camera.
/// </summary>
public class ReplayInputProvider : InputProvider
{
	private readonly List<PlayerInputTO> recorded = new List<PlayerInputTO>();
	private int next;

	/// <summary>
	/// Takes the recorded inputs in tick order (inputs of one tick keep their recorded order).
	/// </summary>
	public void PopulateFromTO(PlayerInputTO[] inputs)
	{
		recorded.Clear();
		next = 0;
		if (inputs != null)
		{
			recorded.AddRange(inputs.Where(i => i != null).OrderBy(i => i.tickNumber));
		}
	}

	/// <summary>
	/// True once every recorded input has been applied.
	/// </summary>
	public bool Finished
	{
		get { return next >= recorded.Count; }
	}

	protected override void CollectInputs(List<PlayerInputTO> inputs)
	{
		while (next < recorded.Count && recorded[next].tickNumber <= World.TickNumber)
		{
			inputs.Add(recorded[next]);
			next++;
		}
		base.CollectInputs(inputs);
	}
}
