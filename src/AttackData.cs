using UnityEngine;

/// <summary>
/// One hit: who dealt it to whom, how much damage of which type, and where it landed. Effects of
/// the attacker and of the target may change the damage on the way.
/// </summary>
public class AttackData
{
	public TileEntity Attacker;
	public TileEntity Target;
	public float Damage;
	public string Type;
	public int ChainIndex;
	public Vector3 Position;

	public AttackData(TileEntity attacker, TileEntity target, float damage, string type, int chainIndex)
	{
		Attacker = attacker;
		Target = target;
		Damage = damage;
		Type = type;
		ChainIndex = chainIndex;
		Position = target != null ? target.CenterPosition : (attacker != null ? attacker.CenterPosition : Vector3.zero);
	}

	public override string ToString()
	{
		return string.Format("[Attack {0} -> {1} {2} {3}]", Attacker, Target, Damage, Type);
	}
}
