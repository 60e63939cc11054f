/*
 * Serializes one row of a currency lookup: an unsigned 64-bit fromAmount and a 32-bit
 * currencyPerDiamond, as flat keys 2 and 3.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class ResourceCostLookup : ValvivexItem
	{
		[DefaultValue(0f)] public ulong fromAmount;
		[DefaultValue(0L)] public uint currencyPerDiamond;
		
		public ResourceCostLookup() : base(null)
		{
		}

		public ResourceCostLookup(ValvivexRoot root) : base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 2:
					fromAmount = _input.ReadUlong();
					break;
				case 3:
					currencyPerDiamond = _input.ReadUint();
					break;
				// Key 1 is not handled here, so an entry with it is skipped like any other unknown
				// key.
				default:
					_input.Skip();
					break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (fromAmount != 0) {
				_output.Write(2u, fromAmount);
			}
			
			if (currencyPerDiamond != 0) {
				_output.Write(3u, currencyPerDiamond);
			}
		}
	}
}
