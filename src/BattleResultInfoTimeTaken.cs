/*
 * Writes how long the battle has run into a friendly time-span label, after rounding the elapsed
 * time down to a whole number.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.model;
using com.torvinex.wolf.location;

public class BattleResultInfoTimeTaken : BattleResultInfo
{
  [SerializeField] private UILabel TimeTakenLabel;
  
  public override void Setup(BattleDirector director)
  {
    Logger.InfoCh("UI", GetType().Name + ".Setup");
    if (TimeTakenLabel) {
      TimeTakenLabel.text = DateUtils.CreateFriendlyTimeSpanString(Mathf.FloorToInt(director.TimeSinceStart), String.Empty);
    }
  }
}
