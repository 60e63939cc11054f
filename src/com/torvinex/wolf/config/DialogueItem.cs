/*
 * Links a dialogue string to a faction, keeping the faction as an id that is resolved to a
 * FactionConfig from the GameConfig database when faction is read. Both fields use keys 4 and 5 on
 * read and on write.
 */
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using JsonFx.Json;
    using valvivex;

    public class DialogueItem : ValvivexItem
    {
        public DialogueItem() : base(null) { }
        public DialogueItem(ValvivexRoot root) : base(root) { }

        /// <summary>
        /// Faction  
        /// </summary>
        [DefaultValue("")]
        public string 	faction_id = string.Empty;
        
        private FactionConfig _faction;
        [JsonIgnore]
        public FactionConfig faction { get { if (_IsPropertyDirty(_faction, faction_id)) _faction = GetDb<GameConfig>().GetFactionConfigById(faction_id); return _faction; } }

        /// <summary>
        /// Dialogue  
        /// </summary>
        [DefaultValue("")]
        public string 	dialogue = string.Empty;
        
        /// <summary>
        /// Only keys 4 and 5 are recognised; any other key, including 1 to 3, goes to Skip and its
        /// data is dropped.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 4: faction_id = _input.ReadString(); break;
                case 5: dialogue = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(faction_id)) _output.Write(4, faction_id);
            if (dialogue != string.Empty) _output.Write(5, dialogue);
        }
    }
}
