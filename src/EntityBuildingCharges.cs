using System;
using com.torvinex.wolf.config;

/// <summary>
/// A building that can be charged, step by step, through its template's charges. Charges counts
/// the steps reached; the last step reached lasts its duration from ChargedTime, after which the
/// building is empty again. Charging once more at the top step starts a new period when the
/// current one ends.
/// </summary>
public class EntityBuildingCharges : EntityComponent
{
	public int Charges { get; private set; }
	public DateTime ChargedTime { get; private set; }

	public event Action<EntityBuildingCharges> ChargesChanged;

	private BuildingCharge[] Steps
	{
		get { return TemplateAsBuilding != null && TemplateAsBuilding.charges != null ? TemplateAsBuilding.charges : new BuildingCharge[0]; }
	}

	/// <summary>
	/// The step reached, or null while uncharged.
	/// </summary>
	public BuildingCharge GetCurrentCharge()
	{
		BuildingCharge[] steps = Steps;
		return Charges > 0 && Charges <= steps.Length ? steps[Charges - 1] : null;
	}

	/// <summary>
	/// The step a charge now would reach: the next one, or the top one again when at the top.
	/// </summary>
	public BuildingCharge GetNextChargable()
	{
		BuildingCharge[] steps = Steps;
		if (steps.Length == 0)
		{
			return null;
		}
		return Charges < steps.Length ? steps[Charges] : steps[steps.Length - 1];
	}

	public TimeSpan GetChargeTimeRemaining()
	{
		BuildingCharge current = GetCurrentCharge();
		if (current == null)
		{
			return TimeSpan.Zero;
		}
		TimeSpan left = ChargedTime.AddSeconds(current.durationSeconds) - ServerTime.Instance.GetCurrentTime();
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	/// <summary>
	/// Text of the charge button; null when there is nothing to charge.
	/// </summary>
	public string GetChargeButtonText()
	{
		if (GetNextChargable() == null)
		{
			return null;
		}
		return Charges > 0 ? Lang.Tran("button-charge-more", "Charge more") : Lang.Tran("button-charge", "Charge");
	}

	public void SetCharges(int charges, DateTime chargedTime, bool notify)
	{
		Charges = charges;
		ChargedTime = chargedTime;
		if (notify && ChargesChanged != null)
		{
			ChargesChanged(this);
		}
	}

	public override void Tick(float deltaTime)
	{
		if (Charges > 0 && GetChargeTimeRemaining() <= TimeSpan.Zero)
		{
			SetCharges(0, ChargedTime, true);
		}
	}

	public override void PopulateFromLayoutTO(LayoutEntity to)
	{
		if (to.building != null && to.building.charges > 0)
		{
			SetCharges(to.building.charges, DateUtils.UnixTimeStampToDateTime(to.building.chargedTime), false);
		}
	}

	public override void PopulateToLayoutTO(LayoutEntity to)
	{
		if (to.building == null)
		{
			to.building = new BuildingState();
		}
		to.building.charges = Charges;
		to.building.chargedTime = Charges > 0 ? DateUtils.DateTimeToUnixMSTimestamp(ChargedTime) : 0;
	}
}
