/*
 * Sets the result title's text and colour from the battle outcome, checking a user or ally win
 * first, then retreat, then defence.
 */
using UnityEngine;

public class BattleResultInfoResult
  : BattleResultInfo
{
  [SerializeField] private UILabel VictoryOrFailLabel;
  [SerializeField] private Color winColor;
  [SerializeField] private Color looseColor;

  public override void Setup(BattleDirector director)
  {
    Logger.InfoCh("UI", GetType().Name + ".Setup");
    if (VictoryOrFailLabel) {
      if (director.DidUserOrAllyWin()) {
        // A win with destruction short of the total, say 30 of 40, reads as a plain victory;
        // reaching or passing the total gives the epic title.
        if (director.DestructionDone < director.DestructionAvaviable) {
          VictoryOrFailLabel.text = Lang.Tran("battle-result-epic-title", "VICTORY!");
        }else {
          VictoryOrFailLabel.text = Lang.Tran("battle-result-epic-victory-title", "EPIC VICTORY!");
        }
        VictoryOrFailLabel.color = winColor;
      }else if (director.UserRetreated) {
        VictoryOrFailLabel.text = Lang.Tran("battle-result-retreat-title", "RETREAT!");
        VictoryOrFailLabel.color = looseColor;
      }
      else if (director.UserOnDefense) {
        VictoryOrFailLabel.text = Lang.Tran("battle-result-def-loss-title", "DEFENCE FAILED!");
        VictoryOrFailLabel.color = looseColor;
      }
      else {
        VictoryOrFailLabel.text = Lang.Tran("battle-result-loss-title", "ATTACK FAILED!");
        VictoryOrFailLabel.color = looseColor;
      }
    }
  }
}
