// Stand-in for HOTween (outside code): Tweener, moves named fields or properties of one object to their end values.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Each tweened member (a field or property, found by name by reflection) starts from the
	/// value it has when the tween first moves and reaches the given end value when the tween
	/// ends. Members of float, double, int, Vector2, Vector3, Color and Quaternion type can be
	/// tweened; a PlugVector3Path end value moves a Vector3 along its path.
	/// </summary>
	public class Tweener : ABSTweenComponent
	{
		class Prop
		{
			public string name;
			public MemberInfo member;
			public Type type;
			public object start;
			public object end;
			public PlugVector3Path path;
		}

		readonly object mTarget;
		readonly EaseType mEase;
		readonly List<Prop> props = new List<Prop>();

		internal Tweener(object target, float duration, TweenParms parms)
		{
			mTarget = target;
			mDuration = duration;
			mEase = parms.easeType;
			mDelay = parms.delay;
			mLoops = parms.loops;
			mLoopType = parms.loopType;
			SetCallback(CallbackType.OnComplete, null, parms.onCompleteWParms, parms.onCompleteParms);
			foreach (KeyValuePair<string, object> p in parms.props)
			{
				AddProp(p.Key, p.Value);
			}
		}

		/// <summary>The object whose members this tween sets.</summary>
		public object target
		{
			get { return mTarget; }
		}

		void AddProp(string name, object endValue)
		{
			MemberInfo member = FindMember(mTarget.GetType(), name);
			if (member == null)
			{
				Debug.LogWarning("HOTween: " + mTarget.GetType().Name + " has no field or property named " + name);
				return;
			}
			Prop prop = new Prop { name = name, member = member, type = MemberType(member) };
			prop.path = endValue as PlugVector3Path;
			if (prop.path != null)
			{
				if (prop.type != typeof(Vector3))
				{
					Debug.LogWarning("HOTween: a path can only move a Vector3, not " + name);
					return;
				}
			}
			else
			{
				prop.end = Convert(endValue, prop.type);
				if (prop.end == null)
				{
					Debug.LogWarning("HOTween: can't tween " + name + " of type " + prop.type.Name + " to " + endValue);
					return;
				}
			}
			props.Add(prop);
		}

		static MemberInfo FindMember(Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo pi = t.GetProperty(name, flags);
				if (pi != null && pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0)
				{
					return pi;
				}
				FieldInfo fi = t.GetField(name, flags);
				if (fi != null && !fi.IsInitOnly)
				{
					return fi;
				}
			}
			return null;
		}

		static Type MemberType(MemberInfo m)
		{
			return m is PropertyInfo ? ((PropertyInfo)m).PropertyType : ((FieldInfo)m).FieldType;
		}

		static object Convert(object value, Type type)
		{
			if (value == null)
			{
				return null;
			}
			if (type.IsInstanceOfType(value))
			{
				return value;
			}
			if ((type == typeof(float) || type == typeof(double) || type == typeof(int)) && value is IConvertible)
			{
				if (type == typeof(int))
				{
					return (int)Math.Round(System.Convert.ToDouble(value));
				}
				return System.Convert.ChangeType(value, type);
			}
			return null;
		}

		object GetValue(Prop p)
		{
			return p.member is PropertyInfo ? ((PropertyInfo)p.member).GetValue(mTarget, null) : ((FieldInfo)p.member).GetValue(mTarget);
		}

		void SetValue(Prop p, object value)
		{
			if (p.member is PropertyInfo)
			{
				((PropertyInfo)p.member).SetValue(mTarget, value, null);
			}
			else
			{
				((FieldInfo)p.member).SetValue(mTarget, value);
			}
		}

		protected override void Startup()
		{
			foreach (Prop p in props)
			{
				p.start = GetValue(p);
			}
		}

		protected override void ApplyAt(float loopTime)
		{
			float t = mDuration > 0f ? Mathf.Clamp01(loopTime / mDuration) : 1f;
			float f = Ease.Apply(mEase, t);
			foreach (Prop p in props)
			{
				SetValue(p, p.path != null ? p.path.Evaluate(f) : Lerp(p.start, p.end, f));
				if (killed)
				{
					return;
				}
			}
		}

		static object Lerp(object a, object b, float f)
		{
			if (f >= 1f)
			{
				return b;
			}
			if (a is float)
			{
				float x = (float)a, y = (float)b;
				return x + (y - x) * f;
			}
			if (a is double)
			{
				double x = (double)a, y = (double)b;
				return x + (y - x) * f;
			}
			if (a is int)
			{
				int x = (int)a, y = (int)b;
				return (int)Math.Round(x + (y - x) * (double)f);
			}
			if (a is Vector2)
			{
				Vector2 x = (Vector2)a, y = (Vector2)b;
				return x + (y - x) * f;
			}
			if (a is Vector3)
			{
				Vector3 x = (Vector3)a, y = (Vector3)b;
				return x + (y - x) * f;
			}
			if (a is Color)
			{
				Color x = (Color)a, y = (Color)b;
				return new Color(x.r + (y.r - x.r) * f, x.g + (y.g - x.g) * f, x.b + (y.b - x.b) * f, x.a + (y.a - x.a) * f);
			}
			if (a is Quaternion)
			{
				return Quaternion.Slerp((Quaternion)a, (Quaternion)b, f);
			}
			// A member of any other type keeps its start value and takes the end value only when
			// the tween ends; HOTween has plugins that move Vector4, Rect and string values
			// smoothly.
			return f < 1f ? a : b;
		}

		internal override bool Targets(object target)
		{
			return ReferenceEquals(mTarget, target) || (mTarget != null && mTarget.Equals(target));
		}

		internal override bool TargetAlive
		{
			get
			{
				UnityEngine.Object uo = mTarget as UnityEngine.Object;
				return !(mTarget is UnityEngine.Object) || uo != null;
			}
		}

		/// <summary>Stops the tween where it is; it sets no more values and calls nothing.</summary>
		public override void Kill()
		{
			base.Kill();
			HOTween.Unregister(this);
		}
	}
}
