using JsonFx.Json;

namespace com.torvinex.wolf.commands
{
	/// <summary>
	/// Names the payload of a WolfServiceReq and of its WolfServiceResp. Zero is Unknown: a command that leaves the type unset is typed by the server from the payload it carries.
	/// </summary>
	public enum ReqRepType : int 
	{
		Unknown = 0, 
		PreSync = 1, 
		Sync = 2, 
		Abdicate = 3, 
		ApproveMembership = 4, 
		AssignTroopToBuilding = 5, 
		AttackContestNode = 6, 
		BuyResource = 7, 
		CancelMembership = 8, 
		ChangeRole = 9, 
		ChargeBuilding = 10, 
		ClaimMembership = 11, 
		ClaimTutorialGift = 12, 
		CompleteQuest = 13, 
		ConfirmFaction = 14, 
		ConsumeInventory = 15, 
		ConsumePurchase = 16, 
		ContributeToAllianceProject = 17, 
		CreateAlliance = 18, 
		EditVillage = 19, 
		RedeemPromoCode = 20, 
		FindPlayerToAttack = 40, 
		StartCampaign = 41, 
		PayForBattle = 42, 
		SaveCampaign = 43, 
		FinishBattle = 44, 
		RecordOngoingBattleStart = 45, 
		RecordOngoingBattleInput = 46, 
		ReplayAttack = 47, 
		EnrollContest = 60, 
		GetContests = 61, 
		PayToSkipContest = 62, 
		SetSnsPreference = 63, 
		StartPurchase = 100, 
		BuyChest = 101, 
		ClaimReward = 102, 
		StashReward = 103, 
	}
} // namespace com.torvinex.wolf.commands
