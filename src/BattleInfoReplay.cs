/*
 * Replay button for one battle log entry. Populate stores the result and sets the button state.
 * Clicking starts the replay command coroutine when the stored replay can be played; otherwise it
 * shows a "not available" dialog.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections;
using UnityEngine;

public class BattleInfoReplay : BaseBattleLogInfo {
  public ButtonSymbol Button;

  private BattleResultTO battleResult;

  public override void Populate(BattleResultTO result, bool isAttack) {
    battleResult = result;
    if (Button) {
      if (CanShowReplay()) {
        // Disable is called before Enable, so the button goes through the disabled state before it
        // ends up enabled.
        Button.Disable();
        Button.Enable();
      } else {
        Button.EnableUsingDisabledState();
      }
    }
  }

  public void ShowReplay() {
    StartCoroutine(DoShowReplay());
  }

  public IEnumerator DoShowReplay() {
    if (CanShowReplay()) {
      BattleReplayId battleReplay = new BattleReplayId();
      battleReplay.AttackClide = battleResult.attackerClide;
      battleReplay.ReplayId = battleResult.battleId;
      battleReplay.battleType = BattleType.BTPvP;
      // The coroutine waits until the replay command's coroutine finishes.
      yield return comms.ReplayAttackCommand.StartCoroutine(battleReplay);
    } else {
      BasicDialog.Show(new BasicDialog.DialogData("title-headline-2") {
        Title = Lang.Tran("replay-not-available-title", "Replay"),
        Headline = Lang.Tran("replay-not-available-headline", "Sorry!"),
        Body = Lang.Tran("replay-not-available", "Replay not available.")
      });
    }
  }

  public bool CanShowReplay() {
    // This needs Populate first, because battleResult is unset before then. A replay is playable
    // only when it has inputs, its config version matches the world's battle config version, and
    // its engine version is 8.
    return battleResult.replay != null
      && battleResult.replay.inputs != null
      && battleResult.replay.configVersion == Config.WorldConfig.battleConfigVersion
      && battleResult.replay.engineVersion == 8;
  }
}
