using System;
using com.torvinex.wolf.config;

/// <summary>
/// What it costs in premium currency to skip waiting. The price comes from the Timer resource
/// template's cost lookups: the lookup with the largest fromAmount (in seconds) not above the
/// time left gives how many seconds one premium unit buys. Any time left costs at least one
/// unit; no time left, or no Timer template, costs nothing.
/// </summary>
public static class TimeCost
{
	public static int GetCostForTime(TimeSpan timeLeft)
	{
		double seconds = Math.Ceiling(timeLeft.TotalSeconds);
		if (seconds <= 0)
		{
			return 0;
		}

		ResourceTemplate timer = Config.Shared.GetResourceTemplateByType(ResourceType.Timer);
		if (timer == null || timer.costLookups == null)
		{
			return 0;
		}
		ResourceCostLookup lookup = null;
		foreach (ResourceCostLookup candidate in timer.costLookups)
		{
			if (candidate != null && candidate.currencyPerDiamond > 0 && candidate.fromAmount <= seconds
				&& (lookup == null || candidate.fromAmount > lookup.fromAmount))
			{
				lookup = candidate;
			}
		}
		if (lookup == null)
		{
			return 0;
		}
		return Math.Max(1, (int)Math.Ceiling(seconds / lookup.currencyPerDiamond));
	}

	/// <summary>
	/// The cost scaled by the multiplier and rounded up; free when no more than timeSkipFreeSecs
	/// are left (a negative value gives no free time).
	/// </summary>
	public static int GetAdjustedCostForTime(TimeSpan timeLeft, float multiplier, int timeSkipFreeSecs)
	{
		if (timeSkipFreeSecs >= 0 && timeLeft.TotalSeconds <= timeSkipFreeSecs)
		{
			return 0;
		}
		return (int)Math.Ceiling(GetCostForTime(timeLeft) * multiplier);
	}
}
