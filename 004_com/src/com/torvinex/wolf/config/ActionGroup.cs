using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A named list of actions, run when its requirement holds.
	/// </summary>
	public class ActionGroup : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string requirement_id = string.Empty;

		public BaseAction[] actions = new BaseAction[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public ActionGroup() : base(null)
		{
		}

		public ActionGroup(ValvivexRoot root) : base(root)
		{
		}

		private RequirementTemplate _requirement;

		[JsonIgnore]
		public RequirementTemplate requirement
		{
			get
			{
				if (_IsPropertyDirty(_requirement, requirement_id)) { _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id); }
				return _requirement;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: requirement_id = _input.ReadString(); break;
			case 3: actions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(requirement_id)) { _output.Write(2, requirement_id); }
			if (actions != null) { _output.Write(3, actions); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
