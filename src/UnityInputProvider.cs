/// <summary>
/// Inputs of a battle the player is playing: the deploy buttons, the technique taps and the HUD
/// queue them here, and they are applied at the world's next tick.
/// </summary>
public class UnityInputProvider : InputProvider
{
}
