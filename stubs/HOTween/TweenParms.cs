// Stand-in for HOTween (outside code): TweenParms, the settings of a tween, written as a chain of calls.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = HOTween.defEaseType;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		/// <summary>Adds a field or property to tween to the end value (or along a PlugVector3Path).</summary>
		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		/// <summary>Drops the members given so far and tweens only this one.</summary>
		public TweenParms NewProp(string p_propName, object p_endVal)
		{
			props.Clear();
			return Prop(p_propName, p_endVal);
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			easeType = p_easeType;
			return this;
		}

		/// <summary>Seconds to wait before the tween starts.</summary>
		public TweenParms Delay(float p_delay)
		{
			delay = p_delay;
			return this;
		}

		/// <summary>Number of loops; -1 loops for ever.</summary>
		public TweenParms Loops(int p_loops)
		{
			return Loops(p_loops, loopType);
		}

		public TweenParms Loops(int p_loops, LoopType p_loopType)
		{
			loops = p_loops;
			loopType = p_loopType;
			return this;
		}

		/// <summary>
		/// The callback run when the tween ends. It has one callback type only, so that a
		/// callback written <c>delegate { ... }</c> (no parameter list) binds to it as well as
		/// one written <c>delegate(TweenEvent e) { ... }</c>.
		/// </summary>
		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onCompleteWParms = p_function;
			onCompleteParms = p_funcParms;
			return this;
		}
	}
}
