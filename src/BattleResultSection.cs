/*
 * Marks a result-screen section with the battle type it belongs to, and maps a director to that
 * type.
 */
using UnityEngine;

public class BattleResultSection : MonoBehaviour
{
	public enum EBattleType {
    Unknown,
    PVP,
    PVE,
    War,
    DefenceReplay,
	}

	[SerializeField]
	internal EBattleType battleType = EBattleType.Unknown;

	/// <summary>
	/// Defence takes precedence over the setup's own type, and any setup type other than campaign,
	/// war and PVP maps to Unknown.
	/// </summary>
	internal static EBattleType GetBattleType(BattleDirector director) {
    if (director.UserOnDefense) {
      return EBattleType.DefenceReplay;
    }
		switch (director.Setup.GetBattleType()) {
		case com.torvinex.wolf.config.BattleType.BTCampaign: 		return EBattleType.PVE;
		case com.torvinex.wolf.config.BattleType.BTWar: 					return EBattleType.War;
		case com.torvinex.wolf.config.BattleType.BTPvP: 					return EBattleType.PVP;
		}
    return EBattleType.Unknown;
	}
}
