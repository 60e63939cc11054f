/*
 * Static helpers that read and write rooster values on the current session's profile, and attach
 * evaluation formulas to RoosterSymbol objects. Every read or write first checks that a session
 * exists and has a profile. Without one, reads fall back to 0 or the Unix-epoch time and writes
 * are skipped. The Set*Rooster methods install delegates that the symbol evaluates later, so those
 * delegates read session state when they run rather than when they are set up.
 */
using System;
using com.torvinex.wolf.config;

public static class RoosterUtils
{
  public static int GetRoosterValue (RoosterType rType)
  {
    if (Session.Exists && Session.HasProfile) {
      return Session.Instance.Profile.RoosterData.GetRoosterValue(rType);
    }
    return 0;
  }
  
  
  public static DateTime GetRoosterValueAsTime (RoosterType rType)
  {
    if (Session.Exists && Session.HasProfile) {
      return Session.Instance.Profile.RoosterData.GetRoosterValueAsTime(rType);
    }
    // Without a profile the fallback is the time for Unix timestamp 0.
    return DateUtils.UnixTimeStampToDateTime(0);
  }
  
  
  public static void SetRoosterToCurrentTime (RoosterType rType)
  {
    if (Session.Exists && Session.HasProfile) {
      Session.Instance.Profile.RoosterData.SetRoosterToCurrentTime(rType, true);
    }
  }
  
  
  public static void SetCountAndCurrentTime (RoosterType countType, int count, RoosterType timeType)
  {
    if (Session.Exists && Session.HasProfile) {
      // The count write passes false as its last argument, and only the time write that follows
      // passes true.
      Session.Instance.Profile.RoosterData.SetRoosterCount(countType, count, false);
      Session.Instance.Profile.RoosterData.SetRoosterToCurrentTime(timeType, true);
    }
  }
  
  
  public static void SetCount (RoosterType countType, int count)
  {
    if (Session.Exists && Session.HasProfile) {
      Session.Instance.Profile.RoosterData.SetRoosterCount(countType, count, true);
    }
  }
  
  
  public static void SetIndividualTroopRooster (RoosterSymbol rooster, string troopId)
  {
    if (rooster == null) {
      return;
    }
    // The session check here runs once, when the formula is installed; the delegate reads
    // Session.Instance without checking again.
    if (Session.Exists && Session.HasProfile) {
      rooster.CapValue = 0;
      rooster.SetRoosterFormula(delegate {
        long unlockTime = Session.Instance.Profile.Troops.GetTroopUnlockTime(troopId);
        DateTime dt = Session.Instance.Profile.RoosterData.GetRoosterValueAsTime(RoosterType.TroopsViewTime);
        long rStart = DateUtils.DateTimeToUnixMSTimestamp(dt);
        bool unlockedSinceView;
        // The formula gives 1 only when the troop's unlock time is strictly later than the
        // troops-view time in Unix milliseconds. For example, unlock 5000 against view 4000 gives
        // 1, and equal values give 0.
        if (unlockTime <= rStart) {
          unlockedSinceView = false;
        } else {
          unlockedSinceView = true;
        }
        return ((!unlockedSinceView) ? 0 : 1);
      });
    } else {
      rooster.Refresh(0);
    }
  }
  
  
  public static void SetBattleStoneRooster (RoosterSymbol rooster)
  {
    if (rooster != null) {
      rooster.SetRoosterFormula(delegate {
        int stoneCount;
        if (!Session.Exists || !Session.HasProfile) {
          stoneCount = 0;
        } else {
          stoneCount = Session.Instance.Profile.Resources.Get(com.torvinex.wolf.config.ResourceType.Stones);
        }
        return stoneCount;
      });
    }
  }
  
  
  public static void SetUpIndividualQuestRooster (RoosterSymbol rooster, QuestTemplate quest)
  {
    if (rooster != null) {
      rooster.SetRoosterFormula(delegate {
        int roosterValue;
        int completeValue;
        if (Session.Exists && Session.HasProfile) {
          QuestStatus st = Session.Instance.Quests.GetQuestStatus(quest.id);
          // The formula gives 1 while the quest can be completed, and 0 otherwise, including when
          // there is no session.
          bool canComplete = st.CanComplete();
          if (canComplete) {
            completeValue = 1;
          } else {
            completeValue = 0;
          }
          roosterValue = completeValue;
        } else {
          roosterValue = 0;
        }
        return roosterValue;
      });
    }
  }
}
