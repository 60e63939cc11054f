using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The rewards area of the battle screens: before a battle, what winning it gives; after it, what
/// the attacker got. Each resource shows in one of the amount symbols, in order; unused ones are
/// hidden.
/// </summary>
public class BattleResultRewards : MonoBehaviour
{
	public ResourceAmountSymbol[] ResourceSymbols = new ResourceAmountSymbol[0];

	/// <summary>
	/// What winning the battle of setup gives the attacker.
	/// </summary>
	public void SetUpToWin(WorldSetup setup)
	{
		Show(setup != null ? setup.GetAttackerRewardResourcesForDisplay(true) : null, false);
	}

	/// <summary>
	/// What the finished battle gave the attacker: its rewards for the result and the loot taken.
	/// </summary>
	public void SetUpWon(BattleDirector director, bool animated)
	{
		if (director == null)
		{
			Show(null, animated);
			return;
		}
		StoredResources total = new StoredResources();
		total.NegativeAllowed = true;
		List<Resource> rewards = director.Setup.GetAttackerRewardResourcesForDisplay(director.AttackerWon);
		if (rewards != null)
		{
			total.Add(rewards);
		}
		total.Add(director.StolenResources);
		Show(total.GetList(), animated);
	}

	private void Show(List<Resource> resources, bool animated)
	{
		int shown = 0;
		if (resources != null)
		{
			foreach (Resource resource in resources)
			{
				if (resource == null || resource.amount == 0 || shown >= ResourceSymbols.Length)
				{
					continue;
				}
				ResourceAmountSymbol symbol = ResourceSymbols[shown++];
				symbol.gameObject.SetActive(true);
				symbol.Set(resource.type, resource.amount, animated);
			}
		}
		for (int i = shown; i < ResourceSymbols.Length; i++)
		{
			ResourceSymbols[i].gameObject.SetActive(false);
		}
	}
}
