/*
 * Names a requirement and a building by id and resolves each through GameConfig on demand. Both
 * ids sit in a nested block under outer key 50 after the base fields.
 */
using System;

using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class StoreDirectionAction: BaseAction
    {
        public StoreDirectionAction()
        {
        }
        public StoreDirectionAction(ValvivexRoot root): base(root)
        {
        }
        
        [System.ComponentModel.DefaultValue("")]
        public string requirement_id = string.Empty;
        private RequirementTemplate _requirement;

        [JsonIgnore]
        public RequirementTemplate requirement
        {
            // Calls GetRequirementById again only when _IsPropertyDirty flags the cached
            // RequirementTemplate against requirement_id. JsonIgnore keeps the object itself out
            // of JSON.
            get {
                if(_IsPropertyDirty(_requirement, requirement_id))
                    _requirement = this.GetDb<GameConfig>().GetRequirementById(requirement_id);
                return _requirement;
            }
        }
        
        [System.ComponentModel.DefaultValue("")]
        public string building_id = string.Empty;
        private BuildingTemplate _building;

        [JsonIgnore]
        public BuildingTemplate building
        {
            // The building follows the same pattern, keyed by building_id through GetBuildingById.
            get {
                if(_IsPropertyDirty(_building, building_id))
                    _building = this.GetDb<GameConfig>().GetBuildingById(building_id);
                return _building;
            }
        }

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                // The nested keys here are 2 and 3. Key 1 has no case, so a 1 inside the block
                // falls through to base.ReadKey.
                switch(_key)
                {
                    case 2:
                        requirement_id = _input.ReadString();
                        break;
                    case 3:
                        building_id = _input.ReadString();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==50)
            {                
                // The flag has to stay set for the whole ReadObject call so that every key of the
                // block reaches the switch above.
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            }else
            {
                base.ReadKey(_key,_input);
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if(!_wbase)
            {
                base.Write(_output);
                _wbase = true;
                _output.Write(50, this);
                _wbase = false;
            }else
            {
                // Each id is written only when non-empty, matching the empty-string initializers
                // that a reader falls back to.
                if (!String.IsNullOrEmpty(requirement_id))
                {
                    _output.Write(2, requirement_id);
                }
                if (!String.IsNullOrEmpty(building_id))
                {
                    _output.Write(3, building_id);
                }
            }
        }
    }
}
