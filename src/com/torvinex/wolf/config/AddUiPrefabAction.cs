/*
 * Serializes an action that carries an id and a prefab_id as keys 1 and 2 of a nested block under
 * tag 27, after the base action fields. ReadKey and Write enter that block by setting _wbase, and
 * the input or output then calls back into this object. The prefab property turns prefab_id into a
 * UnityAsset through GameConfig when it is asked for.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AddUiPrefabAction : BaseAction
	{
		private UnityAsset _prefab;
		[System.ComponentModel.DefaultValue("")]
		public string id = string.Empty;
		[System.ComponentModel.DefaultValue("")]
		public string prefab_id = string.Empty;

		private bool _wbase;

		public AddUiPrefabAction()
		{
		}

		public AddUiPrefabAction(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Excluded from JSON. The asset is looked up by prefab_id in GameConfig when
		/// _IsPropertyDirty(_prefab, prefab_id) is true; otherwise the cached _prefab is returned.
		/// </summary>
		[JsonIgnore]
		public UnityAsset prefab
		{
			get
			{
				if (_IsPropertyDirty(_prefab, prefab_id))
				{
					_prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id);
				}
				return _prefab;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						id = _input.ReadString();
						break;
					case 2:
						prefab_id = _input.ReadString();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 27)
			{
				this._wbase = true;
				_input.ReadObject(this);
				this._wbase = false;
			}
			else
			{
				base.ReadKey(_key, _input);
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!_wbase)
			{
				base.Write(_output);
				this._wbase = true;
				_output.Write(27, this);
				this._wbase = false;
			}
			else
			{
				// Null or empty strings are left out, so they read back as the initializer's
				// string.Empty.
				if (!string.IsNullOrEmpty(id))
				{
					_output.Write(1, id);
				}
				if (!string.IsNullOrEmpty(prefab_id))
				{
					_output.Write(2, prefab_id);
				}
			}
		}
	}
}
