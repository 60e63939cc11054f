using System.Collections;
using System.Linq;
using com.torvinex.wolf.model;

/// <summary>
/// Session of a battle the player fights. The intro screen shows while the battle loads; once
/// the view is there the battle HUD comes up, a battle left unfinished is played forward to where
/// it was, and the camera sweeps in over the enemy base.
/// </summary>
public class BattleWorldSession : WorldSession
{
	public override IEnumerator OnBeforeWorldViewLoaded()
	{
		return BeforeBattleViewLoadedTask();
	}

	public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
	{
		worldView.HudUi = BattleHud.Show();
		Sound.SwitchMusic(Sound.Music.Battle);
		RestoreProgress();
		return AfterBattleViewLoadedTask(worldView);
	}

	/// <summary>
	/// Plays the inputs a battle already had again, each at its own tick, so a resumed battle
	/// stands where it was left. Nothing recorded in the meantime goes to the server again.
	/// </summary>
	protected void RestoreProgress()
	{
		BattleWorldSetup setup = World.BattleSetup;
		BattleDirector director = World.BattleDirector;
		if (setup == null || director == null || setup.PreviousProgress == null || setup.PreviousProgress.inputs == null || setup.PreviousProgress.inputs.Length == 0)
		{
			return;
		}
		director.IsRestoring = true;
		// It plays forward under the intro screen, which otherwise holds the world still.
		bool held = World.PausedForDialog;
		World.PausedForDialog = false;
		float deltaTime = ConfigUtils.fixedDeltaTime;
		foreach (PlayerInputTO input in setup.PreviousProgress.inputs.OrderBy(i => i.tickNumber))
		{
			while (World.TickNumber < input.tickNumber && !World.Paused)
			{
				World.Tick(deltaTime);
			}
			World.InputProvider.AddInput(input);
			World.Tick(deltaTime);
		}
		World.PausedForDialog = held;
		director.IsRestoring = false;
	}
}
