/*
 * Fills one battle log row and a small spell count widget. BattleLogItem turns a battle result
 * into a relative time label, a victory or defeat caption, widget colours and a castle icon,
 * judging the outcome from the viewer's side. BattleSpellCount loads a spell icon and prints a
 * count.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleLogItem : MonoBehaviour 
{
    public UISprite StatusIcon;
    public UILabel StatusName;

	public UILabel AttackTime;
	public UILabel AttackerName;

    public Color VictoryColour;
    public Color DefeatColour;

    public UIWidget[] RecolouredWidgets;

    public BooleanSwitcher VictorySwitch;

    public void Populate (BattleResultTO battleResult, bool attackLog)
    {
		// The server timestamp is converted to local time so it can be subtracted from
		// DateTime.Now for the "ago" text.
		var time = ServerTime.Instance.ServerToLocalTime((long)battleResult.timestamp);
		AttackTime.Populate (Lang.Tran ("battle-log-time-ago", new Dictionary<string, string>{{"Time", DateUtils.CreateShortTimeSpanString(DateTime.Now-time)}}, "[Time] ago"));

        // The viewer won when attackLog equals attackerWon: in an attack log, attackerWon true is
        // a victory; in a defence log, attackerWon true is a defeat.
        bool victory = !(attackLog ^ battleResult.attackerWon);
        StatusName.Populate( victory ? Lang.Tran("battle-log-victory", "VICTORY!") : Lang.Tran ("battle-log-defeat", "DEFEAT")); 

		AttackerName.Populate (battleResult.attackerName);
        
        if ( VictorySwitch )
        {
            VictorySwitch.SetSwitch( victory );
        }

        foreach(UIWidget widget in RecolouredWidgets)
        {
            widget.color = victory ? VictoryColour : DefeatColour;
        }
        
        if( StatusIcon )
        {
            // The icon follows attackerWon alone, not the viewer's side, so a lost defence shows
            // the same castle as a won attack.
            StatusIcon.spriteName = battleResult.attackerWon ? "PVP_Castle_defeated" : "PVP_Castle_ready";
        }
    }
}

public class BattleSpellCount : MonoBehaviour
{
    public UILabel CountLabel;
    public UISprite SpellIcon;

    public void SetSpellCount( SpellTemplate template, int count)
    {
        ResourceLoader.Instance.LoadInto(SpellIcon, template.uiImage, true);
        CountLabel.Populate(count.ToString());
    }
}
