using System;
using com.torvinex.wolf.config;

/// <summary>
/// The premium price of skipping a wait. Time is priced as the Timer resource, in seconds: its
/// cost lookups give how many seconds one premium unit buys from a length of wait on (the lookup
/// with the highest fromAmount not above the wait), or its costToBuyBase and costToBuyCo give the
/// price; with neither one premium unit buys a minute. Prices are rounded up; no wait costs nothing.
/// </summary>
public static class TimeCost
{
	const int DefaultSecondsPerPremium = 60;

	public static int GetCostForTime(TimeSpan time)
	{
		double seconds = Math.Ceiling(time.TotalSeconds);
		if (seconds <= 0) {
			return 0;
		}

		double price = seconds / DefaultSecondsPerPremium;
		ResourceTemplate template = ConfigUtils.GetResourceTemplateByType(ResourceType.Timer);
		if (template != null) {
			ResourceCostLookup best = null;
			if (template.costLookups != null) {
				foreach (ResourceCostLookup lookup in template.costLookups) {
					if (lookup != null && lookup.currencyPerDiamond > 0 && lookup.fromAmount <= (ulong)seconds && (best == null || lookup.fromAmount > best.fromAmount)) {
						best = lookup;
					}
				}
			}
			if (best != null) {
				price = seconds / best.currencyPerDiamond;
			} else if (template.costToBuyBase > 0f || template.costToBuyCo > 0f) {
				price = template.costToBuyBase + template.costToBuyCo * seconds;
			}
		}
		return (int)Math.Ceiling(price);
	}

	/// <summary>
	/// The price scaled by multiplier. A wait of at most timeSkipFreeSecs is skipped for nothing; -1
	/// (the default) leaves no free window.
	/// </summary>
	public static int GetAdjustedCostForTime(TimeSpan time, float multiplier, int timeSkipFreeSecs)
	{
		if (timeSkipFreeSecs >= 0 && time.TotalSeconds <= timeSkipFreeSecs) {
			return 0;
		}
		int cost = GetCostForTime(time);
		return cost == 0 ? 0 : (int)Math.Ceiling(cost * multiplier);
	}
}
