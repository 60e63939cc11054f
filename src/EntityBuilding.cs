using System;
using com.torvinex.wolf.config;

/// <summary>
/// The building side of an entity: construction, upgrade and removal work. Work runs from its start
/// time for the target template's upgrade seconds; once the time is up it can be finished, which
/// turns the entity into the target level (or removes it). The work state is saved in the layout's
/// building state.
/// </summary>
public class EntityBuilding : EntityComponent
{
	private BuildingTemplate upgradeTarget;
	private DateTime workStartTime;
	private bool removing;

	/// <summary>
	/// Fired with the template the building has become once its work is finished.
	/// </summary>
	public event Action<BuildingTemplate> WorkFinished;

	/// <summary>
	/// The entity of the next level that took this building's place when its upgrade finished.
	/// </summary>
	public TileEntity ReplacedBy { get; private set; }

	/// <summary>
	/// The level being built or upgraded to; null when idle or being removed.
	/// </summary>
	public BuildingTemplate UpgradeTarget
	{
		get { return upgradeTarget; }
	}

	/// <summary>
	/// The template whose work is running: the upgrade target, or the building itself.
	/// </summary>
	public BuildingTemplate WorkTemplate
	{
		get { return upgradeTarget ?? TemplateAsBuilding; }
	}

	public DateTime WorkStartTime
	{
		get { return workStartTime; }
	}

	/// <summary>
	/// A new building under construction: its own template is the target of its work.
	/// </summary>
	public bool BeingBuilt
	{
		get { return upgradeTarget != null && upgradeTarget == TemplateAsBuilding; }
	}

	public bool BeingUpgraded
	{
		get { return upgradeTarget != null && upgradeTarget != TemplateAsBuilding; }
	}

	public bool BeingRemoved
	{
		get { return removing; }
	}

	public bool WorkInProgress
	{
		get { return upgradeTarget != null || removing; }
	}

	/// <summary>
	/// The level that counts for requirements: a building still under construction has not
	/// reached its own level yet.
	/// </summary>
	public int EffectiveLevel
	{
		get { return BeingBuilt ? TemplateAsBuilding.level - 1 : TemplateAsBuilding.level; }
	}

	public TimeSpan WorkDuration
	{
		get { return TimeSpan.FromSeconds(WorkTemplate.upgradeSecs); }
	}

	public TimeSpan GetTimeRemainingToFinish()
	{
		if (!WorkInProgress)
		{
			return TimeSpan.Zero;
		}
		TimeSpan remaining = workStartTime + WorkDuration - ServerTime.Instance.GetCurrentTime();
		return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
	}

	public bool CanFinishWork()
	{
		return WorkInProgress && GetTimeRemainingToFinish() <= TimeSpan.Zero;
	}

	/// <summary>
	/// Premium it costs to finish the work now.
	/// </summary>
	public int GetSkipWorkCost()
	{
		return TimeCost.GetCostForTime(GetTimeRemainingToFinish());
	}

	public BuildingTemplate FindNextLevel()
	{
		return ConfigUtils.GetNextLevel(TemplateAsBuilding);
	}

	public bool IsRemovableObstacle()
	{
		return ArrayUtils.Contains(TemplateAsBuilding.GetTags(), "obstacle");
	}

	/// <summary>
	/// Starts building (target is the building's own template), upgrading or, with a null target,
	/// removing it.
	/// </summary>
	public void StartWork(BuildingTemplate target, DateTime startTime)
	{
		upgradeTarget = target;
		removing = target == null;
		workStartTime = startTime;
		if (Owner != null)
		{
			Owner.NotifyBuildingStartUpgrade(this);
		}
	}

	/// <summary>
	/// Ends the running work: a removed building leaves the world, a built one is done, and an
	/// upgraded one is replaced by a new entity of the target level, with the same id and place.
	/// </summary>
	public void FinishWork()
	{
		if (!WorkInProgress)
		{
			return;
		}
		if (removing)
		{
			removing = false;
			Entity.Remove();
			return;
		}
		BuildingTemplate target = upgradeTarget;
		upgradeTarget = null;
		EntityBuilding finished = this;
		if (target != TemplateAsBuilding)
		{
			TileEntity old = Entity;
			old.Remove();
			TileEntity replacement = World.Factory.Add(target, old.Owner, old.Id, old.CenterPosition.x, old.CenterPosition.y, old.CenterPosition.z);
			replacement.VariantName = old.VariantName;
			ReplacedBy = replacement;
			finished = replacement.Building;
		}
		if (WorkFinished != null)
		{
			WorkFinished(target);
		}
		if (Owner != null && finished != null)
		{
			Owner.NotifyBuildingFinished(finished);
		}
	}

	public override void PopulateFromLayoutTO(LayoutEntity to)
	{
		BuildingState state = to.building;
		if (state == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty(state.variant))
		{
			Entity.VariantName = state.variant;
		}
		if (World != null && !World.Setup.CanHaveUpgradingState)
		{
			return;
		}
		if (state.removing)
		{
			removing = true;
		}
		else if (!string.IsNullOrEmpty(state.upgradeTarget))
		{
			upgradeTarget = global::Config.Shared.GetBuildingById(state.upgradeTarget);
		}
		if (WorkInProgress)
		{
			workStartTime = DateUtils.UnixTimeStampToDateTime(state.workStartTime);
		}
	}

	public override void PopulateToLayoutTO(LayoutEntity to)
	{
		BuildingState state = to.building ?? new BuildingState();
		state.variant = Entity.VariantName ?? string.Empty;
		state.removing = removing;
		state.upgradeTarget = upgradeTarget != null ? upgradeTarget.id : string.Empty;
		state.workStartTime = WorkInProgress ? DateUtils.DateTimeToUnixMSTimestamp(workStartTime) : 0;
		to.building = state;
	}
}
