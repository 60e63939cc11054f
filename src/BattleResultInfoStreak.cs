/*
 * Shows the PVP battle streak after a battle, the chest due at a later streak, and the total
 * streak honour. Only PVP setups with AdvancePvpBattleStage set show anything; for all others the
 * label is emptied and the honour symbol hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.services;
using com.torvinex.wolf.location;
using com.torvinex.wolf.utils;

public class BattleResultInfoStreak : BattleResultInfo  {
	[SerializeField]
	private UILabel StreakLabel;
	[SerializeField]
	private UILabel StreakInfo;
	[SerializeField]
	private ResourceAmountSymbol TotalHonorSymbol;

	public override void Setup(BattleDirector director) {
		Logger.InfoCh("UI", GetType().Name + ".Setup");

		// StreakInfo starts hidden and is shown again only when a next chest is found after a win.
		GameObjectUtils.SetActiveIfExists(StreakInfo, false);

    bool won = director.UserWon;

    PVPWorldSetup pvpSetup = director.World.Setup as PVPWorldSetup;
    if (pvpSetup != null && pvpSetup.AdvancePvpBattleStage) {
      GameObjectUtils.SetActiveIfExists(TotalHonorSymbol, won);

      if (won) {
        PopulateUtil.Populate(StreakLabel, ()=>{
          // The shown value is one above pvpSetup.BattleStreak, so a stored streak of 4 reads as
          // 5.
          return Lang.Tran("battle-streak-now", "streak", StringUtils.AddCommasToNumber(pvpSetup.BattleStreak+1), "[F9D385][streak] Streak!");
        });
        UserProfile profile = Session.Instance.Profile;
        PVPBattleConfig battleConfig = ConfigUtils.FindNextPvpBattleConfigWithChest(profile.CastleLevel, pvpSetup.BattleStreak);
        if(battleConfig != null && battleConfig.chest!=null)
        {
          // The chest's streak is the larger of the config's battleStage and the profile's
          // recorded streak, plus one. Stage 7 with a record of 3 shows 8, and stage 2 with a
          // record of 5 shows 6.
          PopulateUtil.Populate(StreakInfo,
            Lang.Tran("chest-at-streak",
              new Dictionary<string, string>(){
                    {"chest", Lang.Tran(battleConfig.chest.name)},
                    {"streak", StringUtils.AddCommasToNumber((((long)battleConfig.battleStage>profile.Records.BattleStreak) ? (int)battleConfig.battleStage : profile.Records.BattleStreak)+1)}
              }, "[chest] at streak [streak]"));
          GameObjectUtils.SetActiveIfExists(StreakInfo, true);
        }
        if(TotalHonorSymbol!=null)
        {
          TotalHonorSymbol.SetType(ResourceType.Honour);
          TotalHonorSymbol.SetAmount(profile.profileExtraTo.streakTotalHonor);
        }
      }
      else if (pvpSetup.BattleStreak > 0) {
        // A loss after a positive streak reports the broken streak's length; with no streak, the
        // no-streak text is used.
        PopulateUtil.Populate(StreakLabel, ()=>{
          return Lang.Tran("battle-streak-broken", "streak", StringUtils.AddCommasToNumber(pvpSetup.BattleStreak), "[FF0000][streak] Streak Broken");
        });
      }
      else {
        PopulateUtil.Populate(StreakLabel, ()=>{
          return Lang.Tran("battle-streak-firstFailedNow", "streak", StringUtils.AddCommasToNumber(pvpSetup.BattleStreak+1), "[F9D385]No Streak!");
        });
      }
    }
    else {
      PopulateUtil.Populate(StreakLabel, string.Empty);
      GameObjectUtils.SetActiveIfExists(TotalHonorSymbol, false);
    }
	}
}
