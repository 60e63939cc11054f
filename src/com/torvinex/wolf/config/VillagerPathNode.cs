/*
 * A node in a villager path graph, holding a position, facing, a position tolerance, flags, linked
 * nodes, and abilities with a chance and a priority count. Links and abilities are stored as id
 * arrays and resolved lazily into VillagerPathNode and AbilityTemplate arrays through
 * GetDb<GameConfig>(). ReadKey and Write map the fields to key 1, keys 3 to 13 and key 200, with z
 * on key 13 after the others. Write skips each value equal to its initializer, so posRange 0.25,
 * abilityChance 1 and priorityPaths 1 are only written when they change.
 */
using valvivex;
using System;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    /** 
    Villager Path Node
    */
    [Serializable]
    public class VillagerPathNode: ValvivexItem {
        [DefaultValue(0f)]
        public float x =  0;
        [DefaultValue(0f)]
        public float y =  0;
        [DefaultValue(0f)]
        public float facing =  0;
        private VillagerPathNode[]  _links;
        [DefaultValue(false)]
        public bool entry =  false;
        [DefaultValue(false)]
        public bool returnable =  false;
        private AbilityTemplate[]  _abilities;
        [DefaultValue(0f)]
        public float z =  0;
        public string id =  string.Empty;
        public string[] links_id = new string[0];
        /// <summary>
        /// The default is 0.25, not 0: Write compares against 0.25f, so a node read without key 9
        /// gets 0.25.
        /// </summary>
        [DefaultValue(0.25f)]
        public float posRange =  0.25f;
        public string[] abilities_id = new string[0];
        [DefaultValue(1f)]
        public float abilityChance =  1;
        [DefaultValue(1)]
        public int priorityPaths =  1;
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
        public VillagerPathNode(): base(null) {}
        
        public VillagerPathNode(ValvivexRoot root): base(root) {}
        [JsonFx.Json.JsonIgnoreAttribute()]
        public VillagerPathNode[] links {
            get {
                // Resolved only while _links is null; once it is set, later changes to links_id
                // are not picked up by this getter.
                if (null == _links)	_links = GetDb<GameConfig>().GetVillagerPathsList(links_id);
                return _links;
            }
        }
        [JsonFx.Json.JsonIgnoreAttribute()]
        public AbilityTemplate[] abilities {
            get {
                // Same caching rule as links: abilities_id is looked up on first access and the
                // result is kept.
                if (null == _abilities)	_abilities = GetDb<GameConfig>().GetAbilitiesList(abilities_id);
                return _abilities;
            }
        }
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 1:
                id = _input.ReadString();
                break;
            case 3:
                x = _input.ReadFloat();
                break;
            case 4:
                y = _input.ReadFloat();
                break;
            case 5:
                facing = _input.ReadFloat();
                break;
            case 6:
                links_id = _input.ReadStrings();
                break;
            case 7:
                entry = _input.ReadBool();
                break;
            case 8:
                returnable = _input.ReadBool();
                break;
            case 9:
                posRange = _input.ReadFloat();
                break;
            case 10:
                abilities_id = _input.ReadStrings();
                break;
            case 11:
                abilityChance = _input.ReadFloat();
                break;
            case 12:
                // Paired with WriteZ in Write; both sides must use the same encoding.
                priorityPaths = _input.ReadIntZ();
                break;
            case 13:
                z = _input.ReadFloat();
                break;
            case 200:
                extensions = _input.ReadObjects(typeof(StringKeyStringValuePair)) as StringKeyStringValuePair[];
                break;
            default:
                _input.Skip();
                break;
            }
        }
        
        public override void Write(ProtoOutput _output) {
            // id is written even when empty, as are links_id and abilities_id below, unlike the
            // guarded fields.
            _output.Write(1, id);
            if (x != 0)
                _output.Write(3, x);
            if (y != 0)
                _output.Write(4, y);
            if (facing != 0)
                _output.Write(5, facing);
            _output.Write(6, links_id);
            if (entry)
                _output.Write(7, entry);
            if (returnable)
                _output.Write(8, returnable);
            // The comparison is exact, so any value other than 0.25f, however close, is written.
            if (posRange != 0.25f)
                _output.Write(9, posRange);
            _output.Write(10, abilities_id);
            if (abilityChance != 1)
                _output.Write(11, abilityChance);
            if (priorityPaths != 1)
                _output.WriteZ(12, priorityPaths);
            if (z != 0)
                _output.Write(13, z);
            if (null != extensions)
                _output.Write(200, extensions);
        }
    }
}
