/*
 * Switches the effects on one slot's troop model between empty, empty-and-next and troop-present
 * states. Awake hides every effect. Setup compares the new troop with the last one it received to
 * decide whether to replay the troop-added effect.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class TroopSelectorVfxSwitcher : MonoBehaviour, PrefabSymbolic {

  [SerializeField, SymbolInternal]
  private GameObject empty;
  [SerializeField, SymbolInternal]
  private GameObject emptyAndNext;
  [SerializeField, SymbolInternal]
  private GameObject troopPresent;
  [SerializeField, SymbolInternal]
  private GameObject troopAddedEffect;
  [SerializeField, SymbolInternal]
  private GameObject troopLevelUpEffect;

  private TroopTemplate currentTroop;

  // Use this for initialization
  public void Awake() {
    GameObjectUtils.SetActiveIfExists(empty, false);
    GameObjectUtils.SetActiveIfExists(emptyAndNext, false);
    GameObjectUtils.SetActiveIfExists(troopAddedEffect, false);
    GameObjectUtils.SetActiveIfExists(troopPresent, false);
    GameObjectUtils.SetActiveIfExists(troopLevelUpEffect, false);
  }

  public void Setup(TroopTemplate newTroop, bool isNextEmpty) {
    GameObjectUtils.SetActiveIfExists(troopAddedEffect, false);
    // The added effect is switched off first and then turned on only when the troop differs from
    // the last one. That way each change re-enables it from off, and an unchanged troop leaves it
    // off.
    GameObjectUtils.SetActiveIfExists(troopAddedEffect, currentTroop != newTroop);
    GameObjectUtils.SetActiveIfExists(troopPresent, newTroop != null);
    // Empty slots show empty-and-next when they are the next slot to fill, and plain empty
    // otherwise.
    GameObjectUtils.SetActiveIfExists(empty, newTroop == null && !isNextEmpty);
    GameObjectUtils.SetActiveIfExists(emptyAndNext, newTroop == null && isNextEmpty);

    currentTroop = newTroop;
  }

  public void TriggerLevelUpEffect() {
    // Switching off and then on re-enables the effect from off, even when it is already active.
    GameObjectUtils.SetActiveIfExists(troopAddedEffect, false);
    GameObjectUtils.SetActiveIfExists(troopAddedEffect, true);
  }
}
