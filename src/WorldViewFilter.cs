/*
 * Rate-limits four kinds of world effects and sounds with a score per type. Each trigger adds to
 * the score (10 by default), every WorldView fixed step drains one point per type, and triggering
 * is allowed only while the score is below a cap chosen by device performance. The table is built
 * lazily and discarded by Reset whenever a world view finishes populating.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldViewFilter
{
	/// <summary>
	/// Example with cap 5: a trigger of 10 blocks further triggers until six ticks bring the score
	/// down to 4.
	/// </summary>
	private class VFXCount
	{
		public int Score;
		public int Max;

		public VFXCount(int max)
		{
			Max = max;
		}

		public bool CanTrigger()
		{
			return Score < Max;
		}

		public void Triggered(int score)
		{
			Score += score;
		}

		public void Tick()
		{
			if (Score > 0)
			{
				Score--;
			}
		}
	}

	private static Dictionary<WorldVFXType, VFXCount> Scores;

	private static void EnsureInit()
	{
		if (Scores == null)
		{
            int maxScore;
            if (WolfDevice.IsLowPerformance) {
				maxScore = Config.WorldConfig.lowLodViewFilterMaxScore;
			} else {
			  maxScore = Config.WorldConfig.highLodViewFilterMaxScore;
			}
            // A configured cap of 0 falls back to 5.
            if(maxScore == 0) {
                maxScore = 5;
            }

			Scores = new Dictionary<WorldVFXType, VFXCount>();
			Scores[WorldVFXType.StartCast] = new VFXCount(maxScore);
			Scores[WorldVFXType.Attacked] = new VFXCount(maxScore);
            Scores[WorldVFXType.AttackedSound] = new VFXCount(maxScore);
            Scores[WorldVFXType.CastedSound] = new VFXCount(maxScore);
		}
	}

	public static bool CanTrigger(WorldVFXType type)
	{
		EnsureInit();
		// Only the four types registered in EnsureInit exist, so any other type throws
		// KeyNotFoundException.
		VFXCount count = Scores[type];
		return count.CanTrigger();
	}

	public static void Triggered(WorldVFXType type, int score = 10)
	{
		EnsureInit();
		VFXCount count = Scores[type];
		count.Triggered(score);
	}

	/// <summary>
	/// Combines the check and the score increase; Triggered alone adds a score even while the cap
	/// is exceeded.
	/// </summary>
	public static bool TryTrigger(WorldVFXType type, int score = 10)
	{
		EnsureInit();
		VFXCount count = Scores[type];
		if (count.CanTrigger())
		{
			count.Triggered(score);
			return true;
		}
		return false;
	}

	public static float TroopDeathRemovalSeconds
	{
		get { return 5.0f; } // no longer scales based on FPS
	}

	public static float BuildingDeathRemovalSeconds
	{
		get { return 0.0f; } // no longer scales based on FPS
	}

	public static void Tick()
	{
        // Before the first trigger or check, there is nothing to drain.
        if (Scores == null) return;
        
		foreach (var score in Scores)
		{
			score.Value.Tick();
		}
	}

	public static void Reset()
	{
		Scores = null;
	}
}
