// Stand-in for OpenIAB (outside code, billing): SkuDetails, the store's price of a SKU.
namespace OnePF
{
	public class SkuDetails
	{
		public string Sku { get; set; }
		/// <summary>The price as shown, e.g. "$4.99".</summary>
		public string Price { get; set; }
		/// <summary>The price as a number, e.g. "4.99".</summary>
		public string PriceValue { get; set; }
		public string CurrencyCode { get; set; }

		public override string ToString()
		{
			return "SkuDetails " + Sku + " " + Price;
		}
	}
}
