// Stand-in for HOTween (outside code): TweenEvent, what a callback with parameters is told.
namespace Holoville.HOTween
{
	public class TweenEvent
	{
		/// <summary>The tween or sequence that called back.</summary>
		public IHOTweenComponent tween { get; private set; }
		/// <summary>The parameters given with the callback.</summary>
		public object[] parms { get; private set; }

		public TweenEvent(IHOTweenComponent tween, object[] parms)
		{
			this.tween = tween;
			this.parms = parms;
		}
	}
}
