using System.Collections;

/// <summary>
/// Session of a replay: no intro screen; the replay HUD comes up (the one for attacks on the
/// player's own base when it is one), and a replay opened from elsewhere goes back there when it
/// ends.
/// </summary>
public class ReplayWorldSession : WorldSessionTyped<ReplayWorldSetup>
{
	public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
	{
		worldView.HudUi = TypedSetup.IsUserAttackedReplay ? ReplayHud.ShowAttackedReplay() : ReplayHud.Show();
		World.DisplayBridge.SetHud(com.torvinex.wolf.config.HudType.Battle, true);
		yield break;
	}

	public override void OnEndOfSession()
	{
		if (TypedSetup.EndedReplayOverride != null)
		{
			TypedSetup.EndedReplayOverride();
		}
		else
		{
			base.OnEndOfSession();
		}
	}
}
