/*
 * Shows one reward inside a chest. Each setter turns on exactly one of five rarity frames and
 * loads an image into the portrait's renderer material. Boosts use their own rarity, troops always
 * show the top frame and currencies always show the bottom one. The image comes from the boost,
 * from the troop's portrait, or from the resource type's icon asset.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class BoostChestContent : MonoBehaviour
{
	public GameObject Rarity1;
	public GameObject Rarity2;
	public GameObject Rarity3;
	public GameObject Rarity4;
	public GameObject Rarity5;
	public GameObject BoostPortrait;

	public void SetBoost (BattleBoost template)
	{
		// Values below 1 fall into the first frame and values above 5 into the fifth, so any
		// integer lights exactly one frame. A rarity of 3, for example, enables only Rarity3.
		int rarity = template.rarity;
		GameObjectUtils.SetActiveIfExists(Rarity1, rarity <= 1);
		GameObjectUtils.SetActiveIfExists(Rarity2, rarity == 2);
		GameObjectUtils.SetActiveIfExists(Rarity3, rarity == 3);
		GameObjectUtils.SetActiveIfExists(Rarity4, rarity == 4);
		GameObjectUtils.SetActiveIfExists(Rarity5, rarity >= 5);

		if (BoostPortrait != null)
		{
			Material mat = BoostPortrait.GetComponent<Renderer>().material;
			if (mat != null)
			{
				ResourceLoader.Instance.LoadTextureIntoMaterial(template.image, mat);
			}
		}
	}

	public void SetTroop (TroopTemplate template)
	{
		// Troops use a fixed rarity of 5, so only Rarity5 is shown.
		int rarity = 5;
		GameObjectUtils.SetActiveIfExists(Rarity1, rarity <= 1);
		GameObjectUtils.SetActiveIfExists(Rarity2, rarity == 2);
		GameObjectUtils.SetActiveIfExists(Rarity3, rarity == 3);
		GameObjectUtils.SetActiveIfExists(Rarity4, rarity == 4);
		GameObjectUtils.SetActiveIfExists(Rarity5, rarity >= 5);

		if (BoostPortrait != null)
		{
			Material mat = BoostPortrait.GetComponent<Renderer>().material;
			if (mat != null)
			{
				ResourceLoader.Instance.LoadTextureIntoMaterial(TroopUtils.GetPortrait(template).sprite, mat);
			}
		}
	}

	public void SetCurrency (CurrencyReward currencyReward)
	{
		int rarity = 1;
		GameObjectUtils.SetActiveIfExists(Rarity1, rarity <= 1);
		GameObjectUtils.SetActiveIfExists(Rarity2, rarity == 2);
		GameObjectUtils.SetActiveIfExists(Rarity3, rarity == 3);
		GameObjectUtils.SetActiveIfExists(Rarity4, rarity == 4);
		GameObjectUtils.SetActiveIfExists(Rarity5, rarity >= 5);

		UnityAsset asset = ResourceAmountSymbol.GetIconAsset(currencyReward.resource.type);
		if (asset != null && BoostPortrait != null)
		{
			Material mat = BoostPortrait.GetComponent<Renderer>().material;
			if (mat != null)
			{
				ResourceLoader.Instance.LoadTextureIntoMaterial(asset, mat);
			}
		}
	}
}
