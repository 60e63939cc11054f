using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A contest: its kind, stages, who may enrol and its kind-specific settings.
	/// </summary>
	public class ContestTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue(ContestType.ContestTypeUnknown)]
		public ContestType type = ContestType.ContestTypeUnknown;

		public ContestStage[] stages = new ContestStage[0];

		public string[] enrollRequirements_id = new string[0];

		[DefaultValue(null)]
		public ContestConfigTemplate contestConfig = null;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public ContestTemplate() : base(null)
		{
		}

		public ContestTemplate(ValvivexRoot root) : base(root)
		{
		}

		private RequirementTemplate[] _enrollRequirements;

		[JsonIgnore]
		public RequirementTemplate[] enrollRequirements
		{
			get
			{
				if (_enrollRequirements == null) { _enrollRequirements = GetDb<GameConfig>().GetRequirementsList(enrollRequirements_id); }
				return _enrollRequirements;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: type = (ContestType)_input.ReadUint(); break;
			case 3: stages = (ContestStage[])_input.ReadObjects(typeof(ContestStage)); break;
			case 4: enrollRequirements_id = _input.ReadStrings(); break;
			case 5: contestConfig = ContestConfigTemplate.ReadAndCreate(_input); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (type != ContestType.ContestTypeUnknown) { _output.Write(2, (uint)type); }
			if (stages != null) { _output.Write(3, stages); }
			if (enrollRequirements_id != null) { _output.Write(4, enrollRequirements_id); }
			if (contestConfig != null) { _output.Write(5, contestConfig); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
