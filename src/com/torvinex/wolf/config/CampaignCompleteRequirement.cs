/*
 * Serializes a requirement that names a campaign group by id, plus a count of completed nodes,
 * nested under key 35 after the base fields. The campaign property resolves the id to a
 * CampaignGroup through the GameConfig database when it is read.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class CampaignCompleteRequirement : RequirementTemplate
	{
		[DefaultValue("")] public string campaign_id = string.Empty;
		[DefaultValue(0L)] public uint numNodesComplete;
		
		private CampaignGroup _campaign;
		
		private bool _wbase = false;
		
		public CampaignCompleteRequirement()
		{
		}

		public CampaignCompleteRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		/// <summary>
		/// Not stored in JSON; the getter replaces the cached group through GetCampaignGroupById
		/// whenever _IsPropertyDirty flags it for the current campaign_id.
		/// </summary>
		[JsonIgnoreAttribute]
		public CampaignGroup campaign {
			get {
				if (_IsPropertyDirty(_campaign, campaign_id)) {
					_campaign = GetDb<GameConfig>().GetCampaignGroupById(campaign_id);
				}
			
				return _campaign;
			}
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								campaign_id = _input.ReadString();
						break;
					case 2:
								numNodesComplete = _input.ReadUint();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 35) {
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
				_output.Write(35u, this);
				_wbase = false;
				return;
			}
			
			if (!string.IsNullOrEmpty(campaign_id)) {
				_output.Write(1u, campaign_id);
			}
			
			// A zero count is omitted, and an absent key 2 leaves the field at 0.
			if (numNodesComplete != 0) {
				_output.Write(2u, numNodesComplete);
			}
		}
	}
}
