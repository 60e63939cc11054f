/*
 * Reads and writes a contest's fields by numbered key, leaving out fields that still hold their
 * defaults. The enrolment requirement ids read from key 4 are turned into requirement templates
 * through the game config the first time enrollRequirements is read, and that list is kept. The
 * contest config and the more-info action are read through their own ReadAndCreate, so each can
 * come back as a subclass.
 */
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

		/// <summary>
		/// Raw ids as they travel; enrollRequirements holds the templates they resolve to.
		/// </summary>
		public string[] enrollRequirements_id = new string[0];

		[DefaultValue(null)]
		public ContestConfigTemplate contestConfig = null;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		/// <summary>
		/// Language key of the contest's name.
		/// </summary>
		[DefaultValue("")]
		public string name = string.Empty;

		/// <summary>
		/// The resource the contest's points are counted in.
		/// </summary>
		[DefaultValue(ResourceType.NA)]
		public ResourceType currency = ResourceType.NA;

		/// <summary>
		/// Points a player or alliance needs at the end to earn any reward.
		/// </summary>
		[DefaultValue(0)]
		public int minScoreRequired = 0;

		/// <summary>
		/// Run when the player asks for more about the contest.
		/// </summary>
		[DefaultValue(null)]
		public BaseAction moreInfoAction = null;

		public ContestTemplate() : base(null)
		{
		}

		public ContestTemplate(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Filled on the first read of enrollRequirements and kept from then on, even if
		/// enrollRequirements_id is replaced later.
		/// </summary>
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
			// The config is not read into a fixed type, so it can be a subclass such as
			// AllianceWarConfig, whose own fields travel nested under their own key.
			case 5: contestConfig = ContestConfigTemplate.ReadAndCreate(_input); break;
			case 6: name = _input.ReadString(); break;
			case 7: currency = (ResourceType)_input.ReadUint(); break;
			case 8: minScoreRequired = _input.ReadIntZ(); break;
			case 9: moreInfoAction = BaseAction.ReadAndCreate(_input); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Unknown keys are skipped, so data that carries extra fields still reads.
			default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Empty strings, the Unknown and NA enum values, a zero score and null objects are left
		/// out, so reading them back gives the field initialisers; arrays are written whenever they
		/// are not null, even when empty.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (type != ContestType.ContestTypeUnknown) { _output.Write(2, (uint)type); }
			if (stages != null) { _output.Write(3, stages); }
			if (enrollRequirements_id != null) { _output.Write(4, enrollRequirements_id); }
			if (contestConfig != null) { _output.Write(5, contestConfig); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(6, name); }
			if (currency != ResourceType.NA) { _output.Write(7, (uint)currency); }
			// Key 8 is written with WriteZ to match ReadIntZ in ReadKey; the two have to stay
			// paired.
			if (minScoreRequired != 0) { _output.WriteZ(8, minScoreRequired); }
			if (moreInfoAction != null) { _output.Write(9, moreInfoAction); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
