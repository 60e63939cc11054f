/*
 * Shows a chargeable building's panel. Populate looks up the building's charge component, then the
 * panel refreshes every frame, switching between charged and uncharged nodes, showing the
 * remaining charge time, and setting up a boost button with its cost. Clicking boost hands the
 * component to the charge command.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class CanvasCtxChargable : CanvasContextBase
{
	[SerializeField] private ButtonSymbol BoostButton;

	[SerializeField] private UILabel timeLeft;
	[SerializeField] private GameObject noChargeGo;
	[SerializeField] private GameObject hasChargeGo;

	private EntityBuildingCharges charges;

	public override void Populate(TileEntity entity)
	{
		base.Populate(entity);

		charges = entity.FindComponent<EntityBuildingCharges>();

		// Refreshes straight away instead of waiting for the next frame.
		Update();
	}

	private void Update()
	{
		if (CurrentEntity != null && charges != null)
		{
			string buttonText = null;
			Resource chargeResource = null;
			bool showChargeData = false;
			
			// While building work runs nothing is gathered, so the uncharged node shows and the
			// button is disabled and labelled fully charged.
			if(!CurrentEntity.Building.WorkInProgress)
			{
				buttonText = charges.GetChargeButtonText();

				BuildingCharge chargable = charges.GetNextChargable();
				if(chargable != null)
				{
					// Only the first cost entry is shown, and only when it is a real cost.
					if(chargable.costs.Length > 0 && ConfigUtils.HasCost(chargable.costs[0]))
					{
						chargeResource = chargable.costs[0];
					}
				}

				if(charges.Charges > 0)
				{
					showChargeData = true;
				}
			}

			GameObjectUtils.SetActiveIfExists(noChargeGo, !showChargeData);
			GameObjectUtils.SetActiveIfExists(hasChargeGo, showChargeData);

			if(showChargeData && timeLeft)
			{
				timeLeft.text = DateUtils.CreateFriendlyTimeSpanString(charges.GetChargeTimeRemaining(), string.Empty, false);
			}

			if(BoostButton)
			{
				BoostButton.gameObject.SetActive(true);
				ResourceAmountSymbol amtSymbol = BoostButton.GetComponent<ResourceAmountSymbol>();
				if(amtSymbol)
				{
					if(ConfigUtils.HasCost(chargeResource))
					{
						amtSymbol.Show();
						amtSymbol.SetCost(chargeResource, false);
					}
					else
					{
						amtSymbol.Hide();
					}
				}

				if(!string.IsNullOrEmpty(buttonText))
				{
					BoostButton.Enable();
					BoostButton.SetText(buttonText);
				}
				else
				{
					BoostButton.Disable();
					BoostButton.SetText(Lang.Tran("building-fullcharge", "Fully Charged"));
				}
			}
		}
	}

	public void BoostClicked()
	{
		if(charges != null)
		{
			comms.ChargeBuildingCommand.TryAndEnqueue(charges);
		}
	}
}
