/*
 * Fills the detail view of one battle log entry with the opponent's name, alliance, destruction
 * percent and time taken. It then passes the same result to each attached info widget. In an
 * attack the opponent is the defender; otherwise the opponent is the attacker.
 */
using com.torvinex.wolf.model;
using System.Collections.Generic;
using UnityEngine;

public class BattleLogDetail : MonoBehaviour {
  public UILabel EnemyNameLabel;
  public UILabel EnemyAllianceLabel;
  public UILabel DestructionLabel;
  public UILabel TimeTakenLabel;
  
  public BaseBattleLogInfo[] battleLogInfos;

  public void Populate(BattleResultTO resultTo, bool isAttack) {
    // A null result leaves every label and info widget unchanged.
    if (resultTo != null) {
      PopulateUtil.Populate(EnemyNameLabel, (!isAttack) ? resultTo.attackerName : resultTo.defenderName);

      AllianceTO alliance = (!isAttack) ? resultTo.attackerAlliance : resultTo.defenderAlliance;
      // When the opponent has no alliance, an empty string is passed.
      PopulateUtil.Activate(EnemyAllianceLabel, (alliance == null) ? string.Empty : alliance.name);
      
      PopulateUtil.Populate(DestructionLabel, () => Lang.Tran("percent-destruction", new Dictionary<string, string> { { "Amount", resultTo.destruction.ToString() } }, "[Amount]% Destruction"));

      PopulateUtil.Populate(TimeTakenLabel, DateUtils.CreateFriendlyTimeSpanString(ConfigUtils.GetTimeTaken(resultTo), string.Empty));

      foreach (BaseBattleLogInfo infoController in battleLogInfos) {
        // Empty entries in the info array are skipped.
        if (infoController != null) {
          infoController.Populate(resultTo, isAttack);
        }
      }
    }
  }
  
}
