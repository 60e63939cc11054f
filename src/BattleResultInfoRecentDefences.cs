/*
 * Lists the profile's recent defence records, newest first, in a pooled table, and hides the
 * holder when there is nothing to show.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.location;

public class BattleResultInfoRecentDefences : BattleResultInfo {
  [SerializeField] private GameObject RecentDefencesHolder;
  [SerializeField] private SAPooledUITable RecentDefencesGrid;
  [SerializeField] private BattleLogItem RecentDefenceItem;
  [SerializeField] private int MaxRecentDefencesToShow;

  public override void Setup(BattleDirector director)
  {
    if (null != RecentDefencesGrid && null != RecentDefenceItem) {
      List<BattleResultTO> recentDefences = Session.Instance.Profile.Records.RecentDefences;
      List<BattleResultTO> defencesForDisplay = new List<BattleResultTO>();

      // With 5 records and MaxRecentDefencesToShow 3, lastIndex is 4 and firstIndex is 1, so the
      // loop takes indices 3, 2 and 1 and leaves out the last entry. With no records the loop
      // never runs and the holder is hidden.
      int lastIndex = recentDefences.Count - 1;
      int firstIndex = Mathf.Max(lastIndex - MaxRecentDefencesToShow, 0);
      for (int i = lastIndex - 1; i >= firstIndex; --i) {
        defencesForDisplay.Add(recentDefences[i]);
      }
      
      GameObjectUtils.SetActiveIfExists(RecentDefencesHolder, defencesForDisplay.Count > 0);
      if (defencesForDisplay.Count > 0) {
        RecentDefencesGrid.Populate(RecentDefenceItem, defencesForDisplay, (item, defence)=> {
          item.Populate(defence, false);
        });
      }
    }
  }
}
