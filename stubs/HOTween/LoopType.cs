// Stand-in for HOTween (outside code): LoopType, how a looping tween starts each new loop.
namespace Holoville.HOTween
{
	public enum LoopType
	{
		/// <summary>Each loop starts again from the start values.</summary>
		Restart,
		/// <summary>Loops go forward and back in turn.</summary>
		Yoyo,
	}
}
