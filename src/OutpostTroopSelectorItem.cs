/*
 * Shows one troop's portrait in the selector and makes its button call the given callback with
 * that troop.
 */
using System;
using UnityEngine;

public class OutpostTroopSelectorItem : MonoBehaviour
{
    [SerializeField]
    private ButtonSymbol Button;

    [SerializeField]
    private PortraitPanelSymbol Portrait;

    public void Setup(com.torvinex.wolf.config.TroopTemplate item, Action<com.torvinex.wolf.config.TroopTemplate> onTroopSelected)
    {
        if (Portrait)
        {
            Portrait.SetTemplate(item, false);
        }

        if (Button)
        {
            Button.ResetOnClick(sym => onTroopSelected(item));
        }
    }
}
