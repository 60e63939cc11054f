/*
 * Extends EntityTemplate with projectile fields and shares its serialization. ReadKey claims keys
 * 2, 3, 4, 7 and 100 and passes every other key to EntityTemplate.ReadKey, while Write emits the
 * base fields first and then these.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A projectile an ability fires: its prefab, flight speed in tiles per second and the height it
	/// flies at. The entity fields of EntityTemplate use the same key space.
	/// </summary>
	public class ProjectileTemplate : EntityTemplate
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string prefab_id = string.Empty;

		[DefaultValue(0f)]
		public float speed = 0f;

		[DefaultValue(0f)]
		public float flightHeight = 0f;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		/// <summary>
		/// Calls EntityTemplate's parameterless constructor implicitly, unlike the other config
		/// types here, which pass null to ValvivexItem.
		/// </summary>
		public ProjectileTemplate()
		{
		}

		public ProjectileTemplate(ValvivexRoot root) : base(root)
		{
		}

		private UnityAsset _prefab;

		[JsonIgnore]
		public UnityAsset prefab
		{
			get
			{
				if (_IsPropertyDirty(_prefab, prefab_id)) { _prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id); }
				return _prefab;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			// A base field using key 2, 3, 4, 7 or 100 would never reach EntityTemplate.ReadKey,
			// since these cases take it first.
			case 2: id = _input.ReadString(); break;
			case 3: prefab_id = _input.ReadString(); break;
			case 4: speed = _input.ReadFloat(); break;
			case 7: flightHeight = _input.ReadFloat(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Unlike the other types here, unknown keys go to the base rather than straight to
			// Skip.
			default: base.ReadKey(_key, _input); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(id)) { _output.Write(2, id); }
			if (!string.IsNullOrEmpty(prefab_id)) { _output.Write(3, prefab_id); }
			if (speed != 0f) { _output.Write(4, speed); }
			if (flightHeight != 0f) { _output.Write(7, flightHeight); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
