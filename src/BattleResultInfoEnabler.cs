/*
 * Turns its own GameObject on or off after a battle, according to which serialized flags match
 * whether the user won and whether the attacker won.
 */
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.services;
using com.torvinex.wolf.location;

public class BattleResultInfoEnabler : BattleResultInfo {

  [SerializeField]
	private bool enableOnUserWin, disableOnUserWin;
  [SerializeField]
	private bool enableOnUserLose, disableOnUserLose;
  [SerializeField]
	private bool enableOnAttackerWin, disableOnAttackerWin;
  [SerializeField]
	private bool enableOnAttackerLose, disableOnAttackerLose;

  /// <summary>
  /// The eight checks run in order, and each matching one calls SetActive, so the last match
  /// decides. With enableOnUserWin and disableOnAttackerWin set, and UserWon and AttackerWon both
  /// true, the object ends inactive. When nothing matches, the active state stays as it was.
  /// </summary>
  public override void Setup(BattleDirector director) {
    Logger.InfoCh("UI", GetType().Name + ".Setup");
    if (enableOnUserWin && director.UserWon) {
      gameObject.SetActive(true);
    }
    if (disableOnUserWin && director.UserWon) {
      gameObject.SetActive(false);
    }
    if (enableOnUserLose && !director.UserWon) {
      gameObject.SetActive(true);
    }
    if (disableOnUserLose && !director.UserWon) {
      gameObject.SetActive(false);
    }
    if (enableOnAttackerWin && director.AttackerWon) {
      gameObject.SetActive(true);
    }
    if (disableOnAttackerWin && director.AttackerWon) {
      gameObject.SetActive(false);
    }
    if (enableOnAttackerLose && !director.AttackerWon) {
      gameObject.SetActive(true);
    }
    if (disableOnAttackerLose && !director.AttackerWon) {
      gameObject.SetActive(false);
    }
  }
}
