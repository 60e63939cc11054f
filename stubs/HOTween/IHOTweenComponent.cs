// Stand-in for HOTween (outside code): IHOTweenComponent, a tween or a sequence.
namespace Holoville.HOTween
{
	public interface IHOTweenComponent
	{
		/// <summary>Length of one loop, in seconds.</summary>
		float duration { get; }
		bool isComplete { get; }
		bool isPaused { get; }
		void Play();
		void Pause();
		void Kill();
		bool GoTo(float time);
	}
}
