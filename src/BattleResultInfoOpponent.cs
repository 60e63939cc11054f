/*
 * Fills the result screen's opponent labels: who beat whom, the opponent's alliance and the
 * destruction percentage. The opponent is taken from the world's defensive or offensive owner,
 * depending on which side the user played, with a campaign node's translated name as fallback. The
 * wording then branches on defence, attack or neither, on the win and on retreat.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.location;

public class BattleResultInfoOpponent : BattleResultInfo {

  [SerializeField] private UILabel DefeatedWhoLabel;
  [SerializeField] private UILabel DefeatedAllianceLabel;
  [SerializeField] private UILabel DestructionLabel;

  public override void Setup(BattleDirector director) {
    Logger.InfoCh("UI", GetType().Name + ".Setup");
    TileWorld world = director.World;
    // When the user is not on defence the opponent is the defender's profile, otherwise the
    // attacker's. PlayerInfo may be null, which the lines below allow for.
    WorldPlayerInfo opponentProfile = (!director.UserOnDefense) ? world.DefensiveOwner.PlayerInfo : world.OffensiveOwner.PlayerInfo;

    string opponentName = (null == opponentProfile) ? String.Empty : opponentProfile.Name;
    // An empty or missing name falls back to the translated template name of the campaign's player
    // node. If that is also unavailable, the name stays empty.
    if (String.IsNullOrEmpty(opponentName)) {
      CampaignWorldSetup campaignSetup = world.Setup as CampaignWorldSetup;
      if (campaignSetup != null && campaignSetup.PlayerNode != null) {
        opponentName = Lang.Tran(campaignSetup.PlayerNode.NodeTemplate.name);
      }
    }

    if (DefeatedWhoLabel) {

      if (director.UserOnDefense) {
        if (director.UserWon) {
          DefeatedWhoLabel.text = Lang.Tran("battle-result-def-victory-who", new Dictionary<string, string>(){{"UserName",opponentName}}, "You defeated [ee4444][UserName][-]");
        }
        else {
          DefeatedWhoLabel.text = Lang.Tran("battle-result-def-loss-who", new Dictionary<string, string>(){{"UserName",opponentName}}, "You failed to defeat [ee4444][UserName][-]");
        }
      }
      else if (director.UserOnAttack) {
        if (director.UserWon) {
          DefeatedWhoLabel.text = Lang.Tran("battle-result-epic-victory-who", new Dictionary<string, string>(){{"UserName",opponentName}}, "You defeated [ee4444][UserName][-]");
        }
        else if (director.UserRetreated) {
          DefeatedWhoLabel.text = Lang.Tran("battle-result-retreat-who", new Dictionary<string, string>(){{"UserName",opponentName}}, "You failed to defeat [ee4444][UserName][-]");
        }
        else {
          DefeatedWhoLabel.text = Lang.Tran("battle-result-loss-who", new Dictionary<string, string>(){{"UserName",opponentName}}, "You failed to defeat [ee4444][UserName][-]");
        }
      }
      else {
        // With the user on neither side, both owners are named through their own GetName and the
        // result is told from the attacker's view.
        Dictionary<string,string> dict = new Dictionary<string,string>();
        dict["DefenderUserName"] = world.DefensiveOwner.GetName();
        dict["AttackerUserName"] = world.OffensiveOwner.GetName();
        if (director.AttackerWon) {
          DefeatedWhoLabel.text = Lang.Tran("battle-result-epic-victory-who_vs_who", dict, "[AttackerUserName] defeated [ee4444][DefenderUserName][-]");
        }
        else if (director.UserRetreated) {
          DefeatedWhoLabel.text = Lang.Tran("battle-result-retreat-who_vs_who", dict, "[AttackerUserName] failed to defeat [ee4444][DefenderUserName][-]");
        }
        else {
          DefeatedWhoLabel.text = Lang.Tran("battle-result-loss-who_vs_who", dict, "[AttackerUserName] failed to defeat [ee4444][DefenderUserName][-]");
        }
      }
    }

    if (DefeatedAllianceLabel) {
      // The alliance label is hidden when the opponent has no profile, no alliance, or an alliance
      // without a name.
      if (opponentProfile != null && opponentProfile.Alliance != null && opponentProfile.Alliance.Name != null) {
        DefeatedAllianceLabel.text = opponentProfile.Alliance.Name;
      } else {
      	GameObjectUtils.SetActiveIfExists(DefeatedAllianceLabel, false);
      }
    }

   if (DestructionLabel != null) {
      DestructionLabel.text = Lang.Tran("battle-result-destruction", new Dictionary<string, string>(){{"destruction", director.GetDestructionDonePercent().ToString()}}, "[destruction]% destruction");
    }
  }
}
