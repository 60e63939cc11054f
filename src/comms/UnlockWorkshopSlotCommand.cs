using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Opens a workshop slot for its price in the globals' workshopSlots. Callers check the price
	/// first; slots that cost nothing are opened as soon as the profile has them.
	/// </summary>
	public class UnlockWorkshopSlotCommand : WolfServiceCommand
	{
		private int slotIndex;

		public static void CreateAndEnqueue(int slotIndex)
		{
			var command = new UnlockWorkshopSlotCommand();
			command.slotIndex = slotIndex;
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();

			req.unlockWorkshopSlot = new ReqUnlockWorkshopSlot()
			{
				slotIndex = slotIndex,
			};

			UserProfile profile = Session.Instance.Profile;
			Resource cost = Config.Shared.globals.workshopSlots[slotIndex];
			profile.Resources.Spend(cost.type, cost.amount);
			profile.Troops.ApplyUnlockSlot(slotIndex);
		}
	}
}
