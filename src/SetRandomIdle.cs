using UnityEngine;

/// <summary>
/// This is used to set a random int value for any animation that has multiple idle animations
/// Sample use.  Create an integer value in the animator and in the entry of your animation set it to match the number of idle animations your unit has minus 1
/// then attach this to the look state.  Then in your idle state just set a transition condition on the animator to your animations int value equaling 0, 1, 2, 3 ... which ever
/// int value you choose for that animatio in the look state
/// </summary>
public class SetRandomIdle : StateMachineBehaviour 
{
	// The last set random int value for an animation int that will determine which idle animation to use
	private int lastRandom;
	
	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{	
		// Get a random number from 0 - # of idle animations in the animator (
		int random = Random.Range(0, animator.GetInteger("numIdleAnims") + 1);
		
		// As long as # of idle animations > 0 compare the current random number to the last random number
		// if the random numbers are the same then just set the random number to 0 (the first idle animation)
		// this is done to make the same idle animation from playing back to back
		if( random > 0 && random == lastRandom )
		{
			// Zero itself can still repeat, and repeats map to 0, so idle 0 plays more often than
			// the rest.
			random = 0;
		}
		
		// the last random value becomes the current random value
		lastRandom = random;
		
		// Set the animator idle int to the random value that was set
		animator.SetFloat("idleRandom", random);
	}
}
