// Stand-in for HOTween (outside code): HOTween, starts tweens and runs them on the frame loop.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Tweens run in the Update of a kept "HOTween" object, made when the first tween starts, on
	/// Time.deltaTime. A tween whose target (a Unity object) is destroyed is dropped silently; an
	/// ended or killed one leaves the list.
	/// </summary>
	public static class HOTween
	{
		public static EaseType defEaseType = EaseType.EaseOutQuad;

		static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
		static HOTweenRunner runner;

		/// <summary>Tweens the members named in the parameters from their values now to the given ones.</summary>
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener t = new Tweener(p_target, p_duration, p_parms ?? new TweenParms());
			t.Play();
			return t;
		}

		/// <summary>Tweens one member to the end value.</summary>
		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		/// <summary>Stops every tween of the target, also inside sequences; returns how many.</summary>
		public static int Kill(object p_target)
		{
			int n = 0;
			foreach (ABSTweenComponent c in running.ToArray())
			{
				if (c.killed)
				{
					continue;
				}
				Sequence seq = c as Sequence;
				if (seq != null)
				{
					n += seq.KillTweensOf(p_target);
				}
				else if (c.Targets(p_target))
				{
					c.Kill();
					n++;
				}
			}
			return n;
		}

		/// <summary>Whether a playing tween or sequence is moving the target.</summary>
		public static bool IsTweening(object p_target)
		{
			foreach (ABSTweenComponent c in running)
			{
				if (!c.killed && !c.isPaused && !c.isComplete && c.Targets(p_target))
				{
					return true;
				}
			}
			return false;
		}

		internal static void Register(ABSTweenComponent c)
		{
			if (!running.Contains(c))
			{
				running.Add(c);
			}
			if (runner == null)
			{
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<HOTweenRunner>();
			}
		}

		internal static void Unregister(ABSTweenComponent c)
		{
			running.Remove(c);
		}

		/// <summary>Moves every running tween on by dt seconds.</summary>
		internal static void Update(float dt)
		{
			foreach (ABSTweenComponent c in running.ToArray())
			{
				if (c.killed || c.isComplete || !c.TargetAlive)
				{
					running.Remove(c);
					continue;
				}
				if (c.isPaused)
				{
					continue;
				}
				if (c.Advance(dt))
				{
					running.Remove(c);
				}
			}
		}
	}
}
