// Stand-in for OpenIAB (outside code, billing): Options, the settings the billing service starts with.
using System.Collections.Generic;

namespace OnePF
{
	public class Options
	{
		/// <summary>Public key of each store, by store name.</summary>
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}
}
