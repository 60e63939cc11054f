// Stand-in for OpenIAB (outside code, billing): OpenIABEventManager, hands the store's answers to the game as events, one frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	/// <summary>
	/// OpenIAB's calls answer through these events. The answers wait in a queue and are raised
	/// in the Update of an OpenIABEventManager object, as a device's store would answer.
	/// </summary>
	public class OpenIABEventManager : MonoBehaviour
	{
		/// <summary>Error code of a purchase the player cancelled.</summary>
		public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
		/// <summary>Error code of a purchase the store could not take.</summary>
		public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
		/// <summary>Error code of a cancel seen by the billing helper.</summary>
		public const int IABHELPER_USER_CANCELLED = -1005;

		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
		public static event Action<string> transactionRestoredEvent;
		public static event Action<string> restoreFailedEvent;
		public static event Action restoreSucceededEvent;

		static readonly Queue<Action> pending = new Queue<Action>();

		public static bool IsPurchaseErrorCodeCancel(int errorCode)
		{
			return errorCode == BILLING_RESPONSE_RESULT_USER_CANCELED || errorCode == IABHELPER_USER_CANCELLED;
		}

		void Update()
		{
			int n = pending.Count;
			for (int i = 0; i < n && pending.Count > 0; i++)
			{
				pending.Dequeue()();
			}
		}

		internal static void Enqueue(Action answer)
		{
			pending.Enqueue(answer);
		}

		internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void RaiseBillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
		internal static void RaiseQueryInventorySucceeded(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
		internal static void RaiseQueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
		internal static void RaisePurchaseSucceeded(Purchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
		internal static void RaisePurchaseFailed(int code, string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, error); }
		internal static void RaiseConsumeSucceeded(Purchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
		internal static void RaiseConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
		internal static void RaiseTransactionRestored(string sku) { if (transactionRestoredEvent != null) transactionRestoredEvent(sku); }
		internal static void RaiseRestoreSucceeded() { if (restoreSucceededEvent != null) restoreSucceededEvent(); }
	}
}
