// Stand-in for the Facebook SDK (outside code): FB, keeps the app events and purchases it is sent; nothing leaves the machine.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public static class FB
	{
		/// <summary>One logged app event or purchase, as it was sent.</summary>
		public class LoggedEvent
		{
			public string name;
			public float? valueToSum;
			public string currency;
			public Dictionary<string, object> parameters;
		}

		static readonly List<LoggedEvent> logged = new List<LoggedEvent>();

		public static bool IsInitialized { get; private set; }

		/// <summary>How many times the app was reported active.</summary>
		public static int ActivateAppCount { get; private set; }

		/// <summary>Everything logged so far, oldest first.</summary>
		public static IList<LoggedEvent> LoggedEvents
		{
			get { return logged.AsReadOnly(); }
		}

		public static void Init()
		{
			IsInitialized = true;
		}

		public static void ActivateApp()
		{
			RequireInit();
			ActivateAppCount++;
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			RequireInit();
			logged.Add(new LoggedEvent
			{
				name = logEvent,
				valueToSum = valueToSum,
				parameters = parameters == null ? null : new Dictionary<string, object>(parameters),
			});
		}

		/// <summary>Logged as the "fb_mobile_purchase" event with the amount as its value.</summary>
		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			RequireInit();
			logged.Add(new LoggedEvent
			{
				name = "fb_mobile_purchase",
				valueToSum = logPurchase,
				currency = currency,
				parameters = parameters == null ? null : new Dictionary<string, object>(parameters),
			});
		}

		static void RequireInit()
		{
			if (!IsInitialized)
			{
				throw new InvalidOperationException("FB.Init() has not been called");
			}
		}
	}
}
