/*
 * Serializes a requirement that a quest, named by id, be in a given QuestStates value. Both fields
 * sit in a nested entry under key 29 after the base fields, and the quest property resolves the id
 * through the GameConfig database.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class QuestStateRequirement : RequirementTemplate
	{
		[DefaultValue("")] public string quest_id = string.Empty;
		[DefaultValue(QuestStates.Hidden)] public QuestStates state;
		
		private QuestTemplate _quest;
		
		private bool _wbase = false;
		
		public QuestStateRequirement()
		{
		}

		public QuestStateRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		[JsonIgnoreAttribute]
		public QuestTemplate quest {
			get {
				// Fetches through GetQuestById again only when _IsPropertyDirty flags the cached
				// quest for quest_id.
				if (_IsPropertyDirty(_quest, quest_id)) {
					_quest = GetDb<GameConfig>().GetQuestById(quest_id);
				}
			
				return _quest;
			}
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								quest_id = _input.ReadString();
						break;
					case 2:
								state = (QuestStates) _input.ReadUint();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 29) {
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
				_output.Write(29u, this);
				_wbase = false;
				return;
			}
			
			if (!string.IsNullOrEmpty(quest_id)) {
				_output.Write(1u, quest_id);
			}
			
			// A state of 0 is omitted; on read, an absent key 2 leaves state at 0.
			if (state != 0) {
				_output.Write(2u, (uint) state);
			}
		}
	}
}
