// Stand-in for OpenIAB (outside code, billing): Purchase, a paid and not yet consumed purchase of a SKU.
using Newtonsoft.Json;

namespace OnePF
{
	public class Purchase
	{
		public string OrderId { get; set; }
		public string Sku { get; set; }
		public string DeveloperPayload { get; set; }
		public string Token { get; set; }
		public long PurchaseTime { get; set; }

		/// <summary>The purchase as a JSON receipt.</summary>
		public string Serialize()
		{
			return JsonConvert.SerializeObject(this);
		}

		public override string ToString()
		{
			return "Purchase " + Sku + " order " + OrderId;
		}
	}
}
