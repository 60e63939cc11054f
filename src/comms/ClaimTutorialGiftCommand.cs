/*
 * Claims each tutorial gift once. CreateAndEnqueue drops any gift whose id is already in the
 * profile's claimed list. Execute sends the gift id, records it as claimed and applies each reward
 * locally.
 */
using System;
using UnityEngine;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;


namespace comms 
{
	internal class ClaimTutorialGiftCommand : WolfServiceCommand
	{
		private TutorialGift gift;

		public static void CreateAndEnqueue(TutorialGift gift) 
		{
			UserProfile profile = Session.Instance.Profile;
			if (ArrayUtils.Contains(profile.ClaimedTutorialGiftIds, gift.id)) {
				Logger.InfoCh("actions", "Already claimed gift '" + gift.id + "'");
				return;
			}

            WolfNetwork network = Session.Instance.Network;
			ClaimTutorialGiftCommand cmd = new ClaimTutorialGiftCommand() {
				gift = gift
			};
			network.Enqueue(cmd);
		}


		protected override void Execute(WolfServiceReq req)
		{
			req.claimTutorialGift = new ReqClaimTutorialGift() {
				tutorialGiftId = gift.id
			};

			UserProfile profile = Session.Instance.Profile;
			ArrayUtils.AddToArray(ref profile.ClaimedTutorialGiftIds, gift.id);

			foreach (BaseReward reward in gift.rewards) {
				UserInventory inventory = profile.Inventory;
				
                var rewardResults = profile.Records.ApplyReward(reward, inventory);
                // A chest reward that ApplyReward does not apply is copied into a new ChestReward
                // with the same chest id and quantity, and that copy is added to the inventory.
                // Other unapplied rewards are not kept.
                if (!rewardResults.applied) {
					if (reward is ChestReward) {
						ChestReward chestReward = (ChestReward) reward;
						ChestReward orphanedChestReward = new ChestReward(Config.Root) {
							chestId_id = chestReward.chestId_id,
							quantity = chestReward.quantity,
						};
						inventory.add(orphanedChestReward);
					}
				}
			}
		}
	}
}
