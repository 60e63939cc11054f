/*
 * Holds an id and a list of reaction parameters, each an attack type with an animator parameter,
 * stored as nested objects under key 2, with extensions at key 100.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// How a troop reacts to being hit: one animator parameter per attack type.
	/// </summary>
	public class TroopReactionAnimationGroup : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		public TroopReactionParameter[] parameters = new TroopReactionParameter[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TroopReactionAnimationGroup() : base(null)
		{
		}

		public TroopReactionAnimationGroup(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			// Parameters are read as full objects, so each element's attack type and parameter
			// name come from TroopReactionParameter's own ReadKey.
			case 2: parameters = (TroopReactionParameter[])_input.ReadObjects(typeof(TroopReactionParameter)); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// id is left out when empty and reads back as string.Empty.
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (parameters != null) { _output.Write(2, parameters); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
