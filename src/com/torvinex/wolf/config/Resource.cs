/*
 * Serializes a resource type and a signed amount as flat keys 1 and 2.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class Resource : ValvivexItem
	{
		[DefaultValue(ResourceType.NA)] public ResourceType type;
		[DefaultValue(0)] public int amount;
		
		public Resource() : base(null)
		{
		}

		public Resource(ValvivexRoot root) : base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					type = (ResourceType) _input.ReadUint();
					break;
				case 2:
					amount = _input.ReadIntZ();
					break;
				default:
					_input.Skip();
					break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (type != 0) {
				_output.Write(1u, (uint) type);
			}
			
			if (amount != 0) {
				// The amount goes out through WriteZ and comes back through ReadIntZ, so the two
				// must stay paired; a zero amount is not written.
				_output.WriteZ(2u, amount);
			}
		}
	}
}
