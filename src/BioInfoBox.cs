using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.config.unit;
using com.torvinex.wolf.model;

/**
 * Box that shows description, class, skifo appearance for a troop in the bridge chart. (pun intended)
 */
public class BioInfoBox : MonoBehaviour 
{
	[SerializeField]
	private UILabel bioLabel;
	[SerializeField]
	private UILabel classLabel;
	[SerializeField]
	private UILabel classDescLabel;
	[SerializeField]
	private UIScalingSprite classSprite;
	/// <summary>
	/// A troop with no identity or class hides all the class widgets, and they are turned back
	/// on here for a later troop that has a class.
	/// </summary>
	public virtual void SetTroop(TroopUpgradePath troop) 
	{
        if(this.bioLabel != null)
        {
            this.bioLabel.text = Lang.Tran(TroopUtils.GetDescription(troop));
        }
		var troopClass = troop.troopIdentity == null ? null : troop.troopIdentity.troopClass;
		if(troopClass != null)
		{
			if(this.classLabel != null)
			{
				this.classLabel.gameObject.SetActive(true);
				this.classLabel.text = Lang.Tran(troopClass.name);
			}
			
			if(this.classSprite != null)
			{
				// With no class icon, the sprite is hidden rather than left showing the previous
				// troop's icon.
				if(troopClass.icon == null)
				{
					this.classSprite.gameObject.SetActive(false);
				}
				else
				{
					this.classSprite.gameObject.SetActive(true);
					ResourceLoader.Instance.LoadInto(this.classSprite, troopClass.icon);
				}
			}

            if(this.classDescLabel != null)
            {
				this.classDescLabel.gameObject.SetActive(true);
				this.classDescLabel.text = Lang.TranDesc(troopClass.name);
            }
		}
		else
		{
			GameObjectUtils.SetActiveIfExists(this.classLabel, false);
			GameObjectUtils.SetActiveIfExists(this.classSprite, false);
			GameObjectUtils.SetActiveIfExists(this.classDescLabel, false);
		}
		
	}
}
