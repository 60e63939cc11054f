using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.config.unit;
using com.torvinex.wolf.model;

/**
 * When a cell in the troop chart is hovered, this will show some info about that cell
 */
public class BasicToolTip : MonoBehaviour 
{
	[SerializeField]
	private UILabel nameLabel;
	/// <summary>
	/// Only the name is shown here; level and state are parameters for subclasses to use.
	/// </summary>
	public virtual void SetTroop(TroopTemplate troop, TroopLevelTO level, TroopUtils.TroopState state)
	{
		this.nameLabel.text = EntityConfigUtils.GetName(troop);
	}
}
