/// <summary>
/// The world's random source. A random made for a world is seeded the same way each time, so a
/// replay of the same inputs draws the same numbers; one made without a world is seeded from the
/// clock and is for display only. Count is the number of draws so far, logged to compare runs.
/// </summary>
public class TileRandom
{
	private const uint SYNCED_SEED = 0x2545F491u;

	private uint state;

	public int Count { get; private set; }

	public TileRandom(TileWorld world)
	{
		if (world != null)
		{
			state = SYNCED_SEED;
		}
		else
		{
			state = (uint)System.Environment.TickCount | 1u;
		}
	}

	private uint Next()
	{
		// xorshift32
		uint x = state;
		x ^= x << 13;
		x ^= x >> 17;
		x ^= x << 5;
		state = x;
		Count++;
		return x;
	}

	/// <summary>
	/// A float from 0 (inclusive) to 1 (exclusive).
	/// </summary>
	public float GetFloat()
	{
		return (Next() >> 8) * (1f / 16777216f);
	}

	/// <summary>
	/// A float from min to max.
	/// </summary>
	public float Range(float min, float max)
	{
		return min + (max - min) * GetFloat();
	}

	/// <summary>
	/// An int from min (inclusive) to max (exclusive), as UnityEngine.Random.Range does for ints;
	/// min when the range is empty.
	/// </summary>
	public int Range(int min, int max)
	{
		if (max <= min)
		{
			return min;
		}
		return min + (int)(Next() % (uint)(max - min));
	}
}
