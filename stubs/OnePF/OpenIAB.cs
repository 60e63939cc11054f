// Stand-in for OpenIAB (outside code, billing): OpenIAB, the store; it answers unpaid: no purchase completes and nothing is owned.
using System;
using System.Collections.Generic;

namespace OnePF
{
	/// <summary>
	/// Answers come through OpenIABEventManager's events in a later frame. Billing is supported
	/// once init has a key for a store; a query finds no prices and owns only purchases that
	/// were paid; a purchase fails with BILLING_UNAVAILABLE ("not charged") unless a test has
	/// registered a payment for that SKU with TestRegisterPaidPurchase. A paid purchase is owned
	/// until consumed.
	/// </summary>
	public static class OpenIAB
	{
		static readonly Dictionary<string, Dictionary<string, string>> skuMap = new Dictionary<string, Dictionary<string, string>>();
		static readonly Dictionary<string, int> paidByTest = new Dictionary<string, int>();
		static readonly List<Purchase> owned = new List<Purchase>();
		static Options options;
		static int orderCount;

		/// <summary>Ties the game's SKU to the store's SKU of the given store.</summary>
		public static void mapSku(string sku, string storeName, string storeSku)
		{
			Dictionary<string, string> byStore;
			if (!skuMap.TryGetValue(sku, out byStore))
			{
				skuMap[sku] = byStore = new Dictionary<string, string>();
			}
			byStore[storeName] = storeSku;
		}

		/// <summary>The store's SKU mapped to the game's SKU; null when none was mapped.</summary>
		public static string GetStoreSku(string sku, string storeName)
		{
			Dictionary<string, string> byStore;
			string storeSku;
			return skuMap.TryGetValue(sku, out byStore) && byStore.TryGetValue(storeName, out storeSku) ? storeSku : null;
		}

		public static void init(Options initOptions)
		{
			options = initOptions;
			bool hasKey = options != null && options.storeKeys != null && options.storeKeys.Count > 0;
			OpenIABEventManager.Enqueue(() =>
			{
				if (hasKey)
				{
					OpenIABEventManager.RaiseBillingSupported();
				}
				else
				{
					OpenIABEventManager.RaiseBillingNotSupported("No store key given");
				}
			});
		}

		public static void queryInventory(string[] skus)
		{
			List<Purchase> snapshot = new List<Purchase>(owned);
			OpenIABEventManager.Enqueue(() =>
			{
				if (options == null)
				{
					OpenIABEventManager.RaiseQueryInventoryFailed("Billing is not set up");
					return;
				}
				OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(snapshot, new SkuDetails[0]));
			});
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			int paid;
			if (options != null && paidByTest.TryGetValue(sku, out paid) && paid > 0)
			{
				paidByTest[sku] = paid - 1;
				orderCount++;
				Purchase purchase = new Purchase
				{
					OrderId = "test-order-" + orderCount,
					Sku = sku,
					DeveloperPayload = developerPayload,
					Token = Guid.NewGuid().ToString("N"),
					PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				};
				owned.Add(purchase);
				OpenIABEventManager.Enqueue(() => OpenIABEventManager.RaisePurchaseSucceeded(purchase));
				return;
			}
			OpenIABEventManager.Enqueue(() => OpenIABEventManager.RaisePurchaseFailed(
				OpenIABEventManager.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE,
				"Billing unavailable: the purchase of " + sku + " was not made"));
		}

		public static void consumeProduct(Purchase purchase)
		{
			Purchase found = purchase == null ? null : owned.Find(p => p.Token == purchase.Token);
			if (found != null)
			{
				owned.Remove(found);
				OpenIABEventManager.Enqueue(() => OpenIABEventManager.RaiseConsumeSucceeded(found));
			}
			else
			{
				string sku = purchase == null ? "null" : purchase.Sku;
				OpenIABEventManager.Enqueue(() => OpenIABEventManager.RaiseConsumeFailed("Item not owned: " + sku));
			}
		}

		/// <summary>Reports each owned purchase as restored, then the end of the restore.</summary>
		public static void RefreshReceipt()
		{
			List<Purchase> snapshot = new List<Purchase>(owned);
			OpenIABEventManager.Enqueue(() =>
			{
				foreach (Purchase p in snapshot)
				{
					OpenIABEventManager.RaiseTransactionRestored(p.Sku);
				}
				OpenIABEventManager.RaiseRestoreSucceeded();
			});
		}

		/// <summary>
		/// For tests only: a payment for one purchase of the SKU is registered, so the next
		/// purchaseProduct of that SKU completes (once per call).
		/// </summary>
		public static void TestRegisterPaidPurchase(string sku)
		{
			int paid;
			paidByTest.TryGetValue(sku, out paid);
			paidByTest[sku] = paid + 1;
		}
	}
}
