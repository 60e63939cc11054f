using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The home base troops dance in a line: the first wanders, each other one follows the troop ahead
/// of it, for a given number of ticks.
/// </summary>
public class CongaSetPiece : CanvasSetPiece
{
	private readonly List<CanvasTroopNav> line = new List<CanvasTroopNav>();
	private int ticksLeft;

	public void StartConga(List<CanvasTroopNav> troops, int ticks, TileWorld world)
	{
		ticksLeft = ticks;
		Start(troops);
	}

	public override bool Start(List<CanvasTroopNav> troops)
	{
		line.Clear();
		foreach (CanvasTroopNav troop in troops)
		{
			if (troop != null && troop.Entity != null && !troop.Entity.IsRemoved)
			{
				line.Add(troop);
			}
		}
		for (int i = 1; i < line.Count; i++)
		{
			line[i].Follow(line[i - 1]);
		}
		return line.Count > 1;
	}

	public override bool Update(float timeDelta)
	{
		ticksLeft--;
		return ticksLeft <= 0 || line.Count < 2;
	}

	public override void End()
	{
		foreach (CanvasTroopNav troop in line)
		{
			troop.Follow(null);
		}
		line.Clear();
	}
}
