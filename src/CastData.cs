using UnityEngine;

/// <summary>
/// What a cast is aimed at: the entity producing it, the target entity if any and the target
/// position in tile units.
/// </summary>
public class CastData
{
	public TileEntity Producer;
	public TileEntity Target;
	public Vector3 TargetPosition;

	public CastData(TileEntity producer, TileEntity target, Vector3 targetPosition)
	{
		Producer = producer;
		Target = target;
		TargetPosition = targetPosition;
	}

	public static CastData CreateSelfCast(TileEntity entity)
	{
		return new CastData(entity, entity, entity.CenterPosition);
	}

	public override string ToString()
	{
		return string.Format("[Cast {0} -> {1} at {2}]", Producer, Target, TargetPosition);
	}
}
