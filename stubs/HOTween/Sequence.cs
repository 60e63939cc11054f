// Stand-in for HOTween (outside code): Sequence, tweens run one after another (or at set times) as one timeline.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	/// <summary>
	/// A new sequence is paused until Play. Appended tweens leave the frame loop and run when
	/// the sequence reaches them; each starts from the values it finds then.
	/// </summary>
	public class Sequence : ABSTweenComponent
	{
		class Item
		{
			public float start;
			public ABSTweenComponent component;
		}

		readonly List<Item> items = new List<Item>();

		public Sequence()
		{
			isPaused = true;
		}

		/// <summary>Adds the tween after everything already in the sequence; returns the new length.</summary>
		public float Append(IHOTweenComponent p_twMember)
		{
			return Insert(mDuration, p_twMember);
		}

		/// <summary>Adds a pause at the end; returns the new length.</summary>
		public float AppendInterval(float p_duration)
		{
			mDuration += p_duration;
			return mDuration;
		}

		/// <summary>Adds the tween to start at the given time; returns the new length.</summary>
		public float Insert(float p_time, IHOTweenComponent p_twMember)
		{
			ABSTweenComponent c = p_twMember as ABSTweenComponent;
			if (c != null)
			{
				HOTween.Unregister(c);
				c.owner = this;
				items.Add(new Item { start = p_time, component = c });
				if (p_time + c.fullDuration > mDuration)
				{
					mDuration = p_time + c.fullDuration;
				}
			}
			return mDuration;
		}

		protected override void ApplyAt(float loopTime)
		{
			foreach (Item item in items.ToArray())
			{
				if (killed)
				{
					return;
				}
				if (item.component.killed || loopTime < item.start)
				{
					continue;
				}
				if (!item.component.TargetAlive)
				{
					item.component.killed = true;
					continue;
				}
				item.component.GoTo(loopTime - item.start);
			}
		}

		internal override bool Targets(object target)
		{
			foreach (Item item in items)
			{
				if (!item.component.killed && item.component.Targets(target))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Kills the tweens of the sequence that move the target; returns how many.</summary>
		internal int KillTweensOf(object target)
		{
			int n = 0;
			foreach (Item item in items)
			{
				ABSTweenComponent c = item.component;
				if (c.killed)
				{
					continue;
				}
				Sequence inner = c as Sequence;
				if (inner != null)
				{
					n += inner.KillTweensOf(target);
				}
				else if (c.Targets(target))
				{
					c.Kill();
					n++;
				}
			}
			return n;
		}

		/// <summary>Stops the sequence and its tweens for good.</summary>
		public override void Kill()
		{
			base.Kill();
			foreach (Item item in items)
			{
				item.component.Kill();
			}
			HOTween.Unregister(this);
		}
	}
}
