using System.Collections.Generic;
using UnityEngine;

/* Automatically sets faction on enable based on context */
public class FactionSpecificComponent : MonoBehaviour {
	// whether to use userprofile faction which is the listeners current faction or use WorldView context (faction of provider)
	public enum FactionDecider { UserProfile, CanvasWorld };
	/// <summary>
	/// Chooses between the local user's faction and the faction of the world being viewed.
	/// </summary>
	public FactionDecider DecideFaction = FactionDecider.UserProfile;

	// objects to enable for faction difference
	public List<GameObject> Autobot;
	public List<GameObject> Decepticon;
	public List<GameObject> Neutral;

	private bool factionSet = false;
	private FactionUtils.Factions faction = FactionUtils.Factions.Autobot;

	// Use this for initialization
	void Start () {
		// Skipped when SetForFaction was already called before Start, so a faction set from
		// outside is not overwritten by the automatic one.
		if (Session.HasProfile && factionSet == false) {
			if (DecideFaction==FactionDecider.CanvasWorld && WorldView.Current!=null && WorldView.Current.World != null) {
				SetForFaction(FactionUtils.ResolveFaction(WorldView.Current.World));
			} else {
				SetForFaction(FactionUtils.ResolveFaction(Session.Instance.Profile));
			}
		}
	}

	private void ResetFaction() {
		// Each list is switched on only for the matching faction. Null lists and null entries are
		// skipped.
		if (Neutral!=null) { foreach (GameObject obj in Neutral) if (obj!=null) { obj.SetActive(faction==FactionUtils.Factions.Neutral); } }
		if (Autobot!=null) { foreach (GameObject obj in Autobot) if (obj!=null) { obj.SetActive(faction==FactionUtils.Factions.Autobot); } }
		if (Decepticon!=null) { foreach (GameObject obj in Decepticon) if (obj!=null) { obj.SetActive(faction==FactionUtils.Factions.Decepticon); } }
	}

	public void SetForFaction(FactionUtils.Factions newFaction) {
		// The first call always applies the faction, even when it equals the default Autobot
		// value, so the objects start in the correct state.
		if (factionSet == false || faction!=newFaction) {
			factionSet = true;
			faction = newFaction;
			ResetFaction();
		}
	}
}
