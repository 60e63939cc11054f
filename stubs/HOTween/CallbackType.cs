// Stand-in for HOTween (outside code): CallbackType, the moments of a tween that a callback can be tied to.
namespace Holoville.HOTween
{
	public enum CallbackType
	{
		/// <summary>When the tween first moves, after its delay.</summary>
		OnStart,
		/// <summary>Each time the tween sets its values.</summary>
		OnUpdate,
		/// <summary>At the end of each loop.</summary>
		OnStepComplete,
		/// <summary>When the last loop ends.</summary>
		OnComplete,
	}
}
