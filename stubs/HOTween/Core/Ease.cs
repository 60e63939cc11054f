// Stand-in for HOTween (outside code): the easing curves behind EaseType.
using System;

namespace Holoville.HOTween.Core
{
	internal static class Ease
	{
		/// <summary>Eased progress for t from 0 to 1; exactly 0 and 1 at the ends.</summary>
		public static float Apply(EaseType type, float t)
		{
			if (t <= 0f)
			{
				return 0f;
			}
			if (t >= 1f)
			{
				return 1f;
			}
			double x = t;
			switch (type)
			{
				case EaseType.Linear: return t;
				case EaseType.EaseInSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
				case EaseType.EaseOutSine: return (float)Math.Sin(x * Math.PI / 2);
				case EaseType.EaseInOutSine: return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
				case EaseType.EaseInQuad: return In(x, 2);
				case EaseType.EaseOutQuad: return Out(x, 2);
				case EaseType.EaseInOutQuad: return InOut(x, 2);
				case EaseType.EaseInCubic: return In(x, 3);
				case EaseType.EaseOutCubic: return Out(x, 3);
				case EaseType.EaseInOutCubic: return InOut(x, 3);
				case EaseType.EaseInQuart: return In(x, 4);
				case EaseType.EaseOutQuart: return Out(x, 4);
				case EaseType.EaseInOutQuart: return InOut(x, 4);
				case EaseType.EaseInQuint: return In(x, 5);
				case EaseType.EaseOutQuint: return Out(x, 5);
				case EaseType.EaseInOutQuint: return InOut(x, 5);
				case EaseType.EaseInExpo: return (float)Math.Pow(2, 10 * x - 10);
				case EaseType.EaseOutExpo: return (float)(1 - Math.Pow(2, -10 * x));
				case EaseType.EaseInOutExpo:
					return (float)(x < 0.5 ? Math.Pow(2, 20 * x - 10) / 2 : (2 - Math.Pow(2, -20 * x + 10)) / 2);
				case EaseType.EaseInCirc: return (float)(1 - Math.Sqrt(1 - x * x));
				case EaseType.EaseOutCirc: return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
				case EaseType.EaseInOutCirc:
					return (float)(x < 0.5
						? (1 - Math.Sqrt(1 - 4 * x * x)) / 2
						: (Math.Sqrt(1 - Math.Pow(-2 * x + 2, 2)) + 1) / 2);
				case EaseType.EaseInElastic:
					return (float)(-Math.Pow(2, 10 * x - 10) * Math.Sin((10 * x - 10.75) * (2 * Math.PI / 3)));
				case EaseType.EaseOutElastic:
					return (float)(Math.Pow(2, -10 * x) * Math.Sin((10 * x - 0.75) * (2 * Math.PI / 3)) + 1);
				case EaseType.EaseInOutElastic:
				{
					double c = 2 * Math.PI / 4.5;
					return (float)(x < 0.5
						? -(Math.Pow(2, 20 * x - 10) * Math.Sin((20 * x - 11.125) * c)) / 2
						: Math.Pow(2, -20 * x + 10) * Math.Sin((20 * x - 11.125) * c) / 2 + 1);
				}
				case EaseType.EaseInBack:
				{
					// The Back curves always use an overshoot of 1.70158 here, while HOTween lets
					// TweenParms.Ease pass another overshoot, and amplitude and period for the
					// Elastic curves.
					const double s = 1.70158;
					return (float)((s + 1) * x * x * x - s * x * x);
				}
				case EaseType.EaseOutBack:
				{
					const double s = 1.70158;
					double y = x - 1;
					return (float)(1 + (s + 1) * y * y * y + s * y * y);
				}
				case EaseType.EaseInOutBack:
				{
					const double s = 1.70158 * 1.525;
					return (float)(x < 0.5
						? (Math.Pow(2 * x, 2) * ((s + 1) * 2 * x - s)) / 2
						: (Math.Pow(2 * x - 2, 2) * ((s + 1) * (2 * x - 2) + s) + 2) / 2);
				}
				case EaseType.EaseInBounce: return (float)(1 - BounceOut(1 - x));
				case EaseType.EaseOutBounce: return (float)BounceOut(x);
				case EaseType.EaseInOutBounce:
					return (float)(x < 0.5 ? (1 - BounceOut(1 - 2 * x)) / 2 : (1 + BounceOut(2 * x - 1)) / 2);
			}
			return t;
		}

		static float In(double x, int p)
		{
			return (float)Math.Pow(x, p);
		}

		static float Out(double x, int p)
		{
			return (float)(1 - Math.Pow(1 - x, p));
		}

		static float InOut(double x, int p)
		{
			return (float)(x < 0.5 ? Math.Pow(2, p - 1) * Math.Pow(x, p) : 1 - Math.Pow(-2 * x + 2, p) / 2);
		}

		static double BounceOut(double x)
		{
			const double n = 7.5625, d = 2.75;
			if (x < 1 / d)
			{
				return n * x * x;
			}
			if (x < 2 / d)
			{
				x -= 1.5 / d;
				return n * x * x + 0.75;
			}
			if (x < 2.5 / d)
			{
				x -= 2.25 / d;
				return n * x * x + 0.9375;
			}
			x -= 2.625 / d;
			return n * x * x + 0.984375;
		}
	}
}
