using com.torvinex.wolf.config;

/// <summary>
/// The context of a requirement checked for buying a chest from the shop: the player's profile and
/// the chest on offer.
/// </summary>
public class ChestRequirementContext : RequirementContext
{
	public readonly ShopChestItem ChestItem;

	public ChestRequirementContext(ShopChestItem chestItem)
	{
		ChestItem = chestItem;
	}
}
