/*
 * Points a building's turret at whatever it should face and plays its idle, arm, disarm, cast and
 * attack animations. OnInit takes the sibling BuildingViewComponent's active sub view, starts the
 * looping idle animation and subscribes to the entity's cast events, which OnRelease unsubscribes.
 * Each LateUpdate, while the entity exists, is not removed and the world is not paused,
 * TryTrackTarget rotates the sub view's turret node toward the target from GetTargetToTrack. The
 * wasArmed flag carries the armed state between frames.
 */
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Disable behaviors depending on the world's paused state
/// </summary>
public sealed class TurretViewComponent : ViewComponent
{
	/// <summary>
	/// Degrees turned over one cast time, used to derive a turn rate in TryTrackTarget.
	/// </summary>
	private const float TURN_SPEED = 180;

	public const string IDLE_ANIMATION = "Idle";
	public const string ATTACK_ANIMATION = "Attack";
	public const string ARM_ANIMATION = "Arm";
	public const string CAST_ANIMATION = "Cast";

	/// <summary>
	/// Extra rotation in degrees, applied after the look rotation about the local Y and Z axes.
	/// </summary>
	public float rotationOffsetY;
	public float rotationOffsetZ;

	private BuildingViewComponent buildingView;
	/// <summary>
	/// True once ArmAnimation has reported success, cleared again on disarm.
	/// </summary>
	private bool wasArmed;

	public override void OnInit()
	{
		base.OnInit();
		this.buildingView = base.GetComponent<BuildingViewComponent>();
		if (this.buildingView.ActiveSubView != null)
		{
			this.buildingView.ActiveSubView.Entity = base.Entity;
			this.buildingView.ActiveSubView.StopAnimation();
		}
		this.wasArmed = false;
		if (base.Entity != null)
		{
			base.Entity.Abilities.Casted += this.HandleCasted;
			base.Entity.Abilities.OnStartCast += this.HandleStartCast;
		}
		BuildingSubViewComponent activeSubView = this.buildingView.ActiveSubView;
		if (activeSubView != null)
		{
			activeSubView.PlayAnimation(TurretViewComponent.IDLE_ANIMATION, WrapMode.Loop, true, null, true);
		}
	}

	public override void OnRelease()
	{
		base.OnRelease();
		if (base.Entity != null)
		{
			base.Entity.Abilities.Casted -= this.HandleCasted;
			base.Entity.Abilities.OnStartCast -= this.HandleStartCast;
		}
	}

	private void LateUpdate()
	{
		if (Entity != null && Entity.IsRemoved == false && Entity.World.Paused == false)
		{
			this.TryTrackTarget();
		}
	}

	private Vector3? GetTargetToTrack()
	{
		// Null means nothing to track, which lets TryTrackTarget disarm the turret.
		Vector3? result = null;
		TileEntity targetEntity = base.Entity.TargetEntity;
		if (targetEntity != null && targetEntity.Status.Alive)
		{
			result = new Vector3?(targetEntity.ViewPosition);
		}
		else
		{
			if (base.Entity.Building != null)
			{
				if (base.Entity.Building.BeingUpgraded || base.Entity.Building.BeingBuilt)
				{
					// A fixed offset from the building's own position while it is being built or
					// upgraded.
					result = new Vector3?(base.Entity.ViewPosition + new Vector3(-5, 0, -5));
				}
			}
		}
		return result;
	}

	private void TryTrackTarget()
	{
		BuildingSubViewComponent activeSubView = buildingView.ActiveSubView;
		if (activeSubView != null) {
			// Snapshot of the armed state; it is cleared whenever a target is tracked, so disarm
			// only runs when the turret was armed and has no target this frame.
			bool wasArmed = this.wasArmed;

			Vector3? targetToTrack = GetTargetToTrack();
			if (targetToTrack.HasValue && (activeSubView.TurretNode != null))
			{
				Transform turretNode = activeSubView.TurretNode;
				if (this.wasArmed == false) {
					this.wasArmed = activeSubView.ArmAnimation();
				}
				wasArmed = false;
				Vector3 targetPosition = targetToTrack.Value;
				// Flattening the target to the node's height keeps the rotation a pure turn about
				// the vertical axis.
				targetPosition.y = turretNode.position.y;
				Vector3 forward = targetPosition - turretNode.position;
				Quaternion rotation = Quaternion.LookRotation(forward);
				if (0f != rotationOffsetY)
				{
					rotation *= Quaternion.Euler(0, rotationOffsetY, 0);
				}
				if (0f != rotationOffsetZ)
				{
					rotation *= Quaternion.Euler(0, 0, rotationOffsetZ);
				}
				float angle = Quaternion.Angle(turretNode.rotation, rotation);
				if (angle > float.Epsilon) {
					//it is a bit whacky that the turning animation lasts as long as the cast time, but that's what was required for this to work... critterisk? caster animations?
					float castTime = Entity.Abilities.PrimaryAbility.castTime;
					float turnAnimationSpeedProduct = 0f;
					if (castTime > 0) {
						turnAnimationSpeedProduct = TURN_SPEED / castTime;
					}
					// Example: a cast time of 0.5 gives 180 / 0.5 = 360 degrees per second unless
					// the template's turningSpeed is higher; a zero cast time falls back to
					// turningSpeed alone.
					float turnSpeedMax = Mathf.Max(turnAnimationSpeedProduct, base.Entity.TemplateAsBuilding.turningSpeed);
					turretNode.rotation = Quaternion.RotateTowards(turretNode.rotation, rotation, turnSpeedMax * Time.deltaTime);
				}
			}
			if (wasArmed)
			{
				activeSubView.DisarmAnimation();
				this.wasArmed = false;
			}
		}
	}

	private void HandleStartCast(AbilityTemplate ability, CastData castData)
	{
		buildingView.ActiveSubView.PlayAnimation(CAST_ANIMATION, WrapMode.Once, false, ability, false);
	}

	private void HandleCasted(AbilityTemplate ability, CastData castData)
	{
		buildingView.ActiveSubView.PlayAnimation(ATTACK_ANIMATION, WrapMode.Once, false, ability, false);
	}
}
