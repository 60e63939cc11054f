// Stand-in for OpenIAB (outside code, billing): Inventory, the purchases owned and the SKU prices that a query found.
using System.Collections.Generic;

namespace OnePF
{
	public class Inventory
	{
		readonly Dictionary<string, SkuDetails> details = new Dictionary<string, SkuDetails>();
		readonly List<Purchase> purchases = new List<Purchase>();

		internal Inventory(IEnumerable<Purchase> owned, IEnumerable<SkuDetails> prices)
		{
			purchases.AddRange(owned);
			foreach (SkuDetails d in prices)
			{
				details[d.Sku] = d;
			}
		}

		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>(purchases);
		}

		public bool HasDetails(string sku)
		{
			return sku != null && details.ContainsKey(sku);
		}

		/// <summary>The SKU's price; null when the query found none.</summary>
		public SkuDetails GetSkuDetails(string sku)
		{
			SkuDetails d;
			return sku != null && details.TryGetValue(sku, out d) ? d : null;
		}

		public override string ToString()
		{
			return "Inventory: " + purchases.Count + " purchases, " + details.Count + " SKU details";
		}
	}
}
