using UnityEngine;

/// <summary>
/// The view part of a minion: while the minion is still waking up after it was summoned, its model
/// plays the "Spawning" state of its animator.
/// </summary>
public class MinionViewComponent : ViewComponent
{
	private Animator animator;

	public override void OnInit()
	{
		base.OnInit();
		animator = GetComponentInChildren<Animator>();
	}

	private void Update()
	{
		if (Entity != null && animator != null)
		{
			animator.SetBoolIfExists("Spawning", Entity.IsPaused);
		}
	}
}
