/*
 * Revenge panel for a battle log entry: the cost always shows zero, and a click only opens a
 * one-button info dialog.
 */
using System.Collections.Generic;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleInfoRevenge : BaseBattleLogInfo {
  public ButtonSymbol Button;
  public ResourceAmountSymbol Cost;

  public override void Populate(BattleResultTO result, bool isAttack) {
    if (Cost) {
      Cost.SetAmount(0);
    }
  }

  public void RevengeClicked() {
    // dialog is declared before Show so that the button's lambda can capture it and close the
    // dialog that Show returns.
    BasicDialog dialog = null;
    string infoText = "Best served up cold, or not at all in this case";
    dialog = BasicDialog.Show(infoText, new Dictionary<string, System.Action>() {
      { "I guess not" , () => { dialog.Close(); } }
    });
  }
}
