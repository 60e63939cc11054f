/*
 * Bundles three EntityStat references under the names current, min and max.
 */
using com.torvinex.wolf.config;

public class EntityStatWithMinMax
{
	public EntityStat current;
	public EntityStat min;
	public EntityStat max;
}
