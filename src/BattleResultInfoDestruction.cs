/*
 * Shows what share of the available destruction the battle reached, as a rounded whole percentage
 * in a translated label. Setup does nothing when no label is assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.services;
using com.torvinex.wolf.location;

public class BattleResultInfoDestruction : BattleResultInfo {

  [SerializeField] private UILabel DestructionLabel;

  public override void Setup(BattleDirector director) {
    Logger.InfoCh("UI", GetType().Name + ".Setup");
    if (DestructionLabel) {
      // For 30 done of 40 available this is 0.75, shown as 75.
      float multiplierFull = ((float)director.DestructionDone / (float)director.DestructionAvaviable);
      DestructionLabel.text = Lang.Tran("destruction-percentage", new Dictionary<string, string>(){{"Percent",Mathf.Round(multiplierFull * 100).ToString()}}, "[Percent]% Destruction");
    }
  }
}
