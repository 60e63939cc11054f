/*
 * Serializes a requirement that names a client chest by id, stored in a nested entry under key 39
 * after the base fields. The clientChest property turns that id into a ClientChestTemplate when
 * requested.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class ChestRequirement : RequirementTemplate
	{
		[DefaultValue("")] public string clientChest_id = string.Empty;
		
		private ClientChestTemplate _clientChest;
		
		private bool _wbase = false;
		
		public ChestRequirement()
		{
		}

		public ChestRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		[JsonIgnoreAttribute]
		public ClientChestTemplate clientChest {
			get {
				// The chest is looked up again only when _IsPropertyDirty flags the cached
				// template for clientChest_id; otherwise the earlier result is reused.
				if (_IsPropertyDirty(_clientChest, clientChest_id)) {
					_clientChest = GetDb<GameConfig>().GetClientChestById(clientChest_id);
				}
			
				return _clientChest;
			}
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								clientChest_id = _input.ReadString();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 39) {
				_wbase = true;
				_input.ReadObject(this);
				_wbase = false;
			}
			else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (!_wbase) {
				base.Write(_output);
				_wbase = true;
				_output.Write(39u, this);
				_wbase = false;
				return;
			}
			
			if (!string.IsNullOrEmpty(clientChest_id)) {
				_output.Write(1u, clientChest_id);
			}
		}
	}
}
