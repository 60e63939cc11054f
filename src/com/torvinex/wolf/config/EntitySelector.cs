/*
 * Holds one layout id naming an entity under key 1; other keys are skipped on read, and an empty
 * id is never written, so it reads back as the empty default.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Picks an entity in the world by its layout id.
	/// </summary>
	public class EntitySelector : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		public EntitySelector() : base(null)
		{
		}

		public EntitySelector(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
		}
	}
}
