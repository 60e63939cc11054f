/*
 * Builds the battle result from the setup and world, shows the XP of its first troop entry in a
 * label, and fills a grid with one item per troop entry.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.services;

public class BattleResultInfoTroopXP : BattleResultInfo
{
  [SerializeField] private UIGrid troopExperienceGrid;
  [SerializeField] private TroopXpGain troopXpPrefab;
  [SerializeField] private UILabel xpLabel;

  private List<TroopXpGain> troopXpHandles = new List<TroopXpGain>();

  public override void Setup(BattleDirector director)
  {
    var result = director.Setup.PopulateToBattleResult(director.World);

    if (xpLabel != null) {
      int xpAmount = 0;
      if (result.troopsExperienceEarned != null && result.troopsExperienceEarned.Length > 0) {
        xpAmount = result.troopsExperienceEarned[0].xpEarned;
      }
      // Zero covers both a missing or empty troop list and a first entry that earned nothing; in
      // either case the label is hidden.
      if (xpAmount == 0) {
        xpLabel.gameObject.SetActive(false);
      }else {
        xpLabel.gameObject.SetActive(true);
        xpLabel.text = SALang.Tran("result-xp-gain", new Dictionary<string, string>(){{"xp",StringUtils.AddCommasToNumber(xpAmount)}}, "Gained [xp] XP");
      }
    }

    // troopXpHandles lives on the component, so the same list is handed to ContentFill on every
    // call.
    ContentFiller.ContentFill(troopExperienceGrid.gameObject, troopXpPrefab, troopXpHandles, result.troopsExperienceEarned, (ui, troop)=>{
      ui.Setup(troop);
    });
  }
}
