/*
 * Links one campaign node to the CampaignLevel it plays, found by campaignLevel_id through
 * GameConfig, and carries up to three optional dialog scripts. ReadKey and Write use keys 1 to 6
 * and 100; each dialog stays null when its key is missing and is written only when set.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// One battle of a campaign group: the campaign level fought and the dialogs shown before it
	/// and after a win or a loss.
	/// </summary>
	public class CampaignNode : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string campaignLevel_id = string.Empty;

		/// <summary>
		/// Any of the three dialogs may be null after reading, so code that plays them has to check
		/// each one.
		/// </summary>
		[DefaultValue(null)]
		public DialogScript startDialog = null;

		[DefaultValue(null)]
		public DialogScript endWinDialog = null;

		[DefaultValue(null)]
		public DialogScript endLoseDialog = null;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public CampaignNode() : base(null)
		{
		}

		public CampaignNode(ValvivexRoot root) : base(root)
		{
		}

		private CampaignLevel _campaignLevel;

		[JsonIgnore]
		public CampaignLevel campaignLevel
		{
			get
			{
				// The level is looked up lazily, so an id that names no level shows up only when
				// this property is first read.
				if (_IsPropertyDirty(_campaignLevel, campaignLevel_id)) { _campaignLevel = GetDb<GameConfig>().GetCampaignLevelById(campaignLevel_id); }
				return _campaignLevel;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: campaignLevel_id = _input.ReadString(); break;
			case 4: startDialog = (DialogScript)_input.ReadObject(typeof(DialogScript)); break;
			case 5: endWinDialog = (DialogScript)_input.ReadObject(typeof(DialogScript)); break;
			case 6: endLoseDialog = (DialogScript)_input.ReadObject(typeof(DialogScript)); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Unknown keys are skipped, so data with extra fields still loads.
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(2, name); }
			if (!string.IsNullOrEmpty(campaignLevel_id)) { _output.Write(3, campaignLevel_id); }
			if (startDialog != null) { _output.Write(4, startDialog); }
			if (endWinDialog != null) { _output.Write(5, endWinDialog); }
			if (endLoseDialog != null) { _output.Write(6, endLoseDialog); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
