/*
 * Serializes a store product record under keys 1 to 4 plus 100, omitting each field when it is
 * empty, zero or null.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A store product: its id, its name, its store sku (per environment) and its nominal price
	/// in US cents.
	/// </summary>
	public class InAppPurchaseSku : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		/// <summary>
		/// One EnvironmentString per environment; the array is read under key 2 with ReadObjects.
		/// </summary>
		public EnvironmentString[] googlePlaySku = new EnvironmentString[0];

		[DefaultValue("")]
		public string name = string.Empty;

		/// <summary>
		/// Zigzag-encoded under key 3: 499 cents is written as 998, and 0 is left out entirely.
		/// </summary>
		[DefaultValue(0)]
		public int nominalUsdCentsValue = 0;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public InAppPurchaseSku() : base(null)
		{
		}

		public InAppPurchaseSku(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: googlePlaySku = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString)); break;
			// Key 3 is the price and key 4 the name, the reverse of their declaration order; the
			// keys, not the field order, must stay fixed.
			case 3: nominalUsdCentsValue = _input.ReadIntZ(); break;
			case 4: name = _input.ReadString(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (googlePlaySku != null) { _output.Write(2, googlePlaySku); }
			if (nominalUsdCentsValue != 0) { _output.WriteZ(3, nominalUsdCentsValue); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(4, name); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
