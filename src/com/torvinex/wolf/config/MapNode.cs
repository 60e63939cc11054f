/*
 * Stores a single id string under key 1, written only when non-empty; all other keys are skipped
 * on read.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The alliance map node a project stands on.
	/// </summary>
	public class MapNode : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		public MapNode() : base(null)
		{
		}

		public MapNode(ValvivexRoot root) : base(root)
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
