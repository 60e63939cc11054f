// Stand-in for HOTween (outside code): TweenDelegate, the callback types of tweens.
namespace Holoville.HOTween
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}
