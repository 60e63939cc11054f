using com.torvinex.util;
using UnityEngine;

/// <summary>
/// Shows or hides objects by the state of a troop, e.g. a jumping arrow while an upgrade is
/// available or a lock while the troop is in stasis. The objects show when the state holds any
/// of ShowWhenAny (no flags: any state), none of HideWhenAny and, with OnlyWhenSelected, the
/// troop is the one selected. With no targets the enabler's own object is shown or hidden.
/// </summary>
public class TroopStatusEnabler : MonoBehaviour
{
	[EnumFlag]
	public TroopUtils.TroopState ShowWhenAny;

	[EnumFlag]
	public TroopUtils.TroopState HideWhenAny;

	public bool OnlyWhenSelected;

	public GameObject[] Targets = new GameObject[0];

	public bool IsShown { get; private set; }

	public void Setup(TroopUtils.TroopState state, bool isSelected = true)
	{
		bool show = (ShowWhenAny == TroopUtils.TroopState.None || TroopUtils.HasState(state, ShowWhenAny))
			&& !TroopUtils.HasState(state, HideWhenAny)
			&& (isSelected || !OnlyWhenSelected);
		IsShown = show;

		if (Targets == null || Targets.Length == 0)
		{
			gameObject.SetActive(show);
			return;
		}
		foreach (GameObject target in Targets)
		{
			if (target != null)
			{
				target.SetActive(show);
			}
		}
	}
}
