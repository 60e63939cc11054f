using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Base of the navigations that play out a troop's technique: it starts at a target position and
/// runs until IsComplete, when the troop's normal navigation takes over again.
/// </summary>
public abstract class TechniqueNavigation : EntityNavigation
{
	protected TechniqueTemplate Technique;
	protected Vector2 TechniqueTargetPosition;

	public abstract bool IsComplete();

	public virtual void StartTechnique(Vector2 targetPosition, TechniqueTemplate technique)
	{
		Technique = technique;
		TechniqueTargetPosition = targetPosition;
		this.targetPosition = new Vector3(targetPosition.x, targetPosition.y, CenterPosition.z);
		Travelling = true;
	}

	public virtual void EndTechnique()
	{
		Travelling = false;
	}

	/// <summary>
	/// Where the technique aims: its target entity when it has one.
	/// </summary>
	public virtual Vector3? GetTechniqueTarget()
	{
		return TargetEntity != null ? (Vector3?)TargetEntity.CenterPosition : null;
	}

	/// <summary>
	/// Sets where the technique's movement is heading.
	/// </summary>
	protected void SetTravelTarget(Vector3 target)
	{
		targetPosition = target;
		Travelling = true;
	}

	protected CastData CreateCastData(TileEntity producer, TileEntity target, Vector3 position)
	{
		return new CastData(producer, target, position);
	}

	protected CastData CreateCastData(TileEntity producer, TileEntity target, Vector3 position, Vector3 offset)
	{
		return new CastData(producer, target, position + offset);
	}
}
