/*
 * Ties a named trigger to the world events it responds to, the requirement or requirements to
 * check and the actions to run, and serializes them as key 1 and keys 5 to 8. Events and actions
 * are polymorphic: ReadKey passes WorldEvent.ReadAndCreate and BaseAction.ReadAndCreate so that
 * each element is built as its concrete subclass. The requirement and requirementList properties
 * turn stored ids into RequirementTemplate objects through GetDb<GameConfig>().
 */
using valvivex;
using System;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    /** 
    Trigger to apply actions upon events
    */
    [Serializable]
    public class WorldTrigger: ValvivexItem {
        private RequirementTemplate  _requirement;
        private RequirementTemplate[]  _requirementList;
        [DefaultValue("")]
        public string name =  string.Empty;
        /** 
        events to respond to
        */
        public WorldEvent[] events = new WorldEvent[0];
        [DefaultValue("")]
        public string requirement_id =  string.Empty;
        /** 
        actions to perform
        */
        public BaseAction[] actions = new BaseAction[0];
        public string[] requirementList_id = new string[0];
        public WorldTrigger(): base(null) {}
        
        public WorldTrigger(ValvivexRoot root): base(root) {}
        [JsonFx.Json.JsonIgnoreAttribute()]
        public RequirementTemplate requirement {
            get {
                // Looked up again whenever _IsPropertyDirty(_requirement, requirement_id) is true;
                // otherwise the cached object is returned.
                if (_IsPropertyDirty(_requirement, requirement_id))	_requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
                return _requirement;
            }
        }
        [JsonFx.Json.JsonIgnoreAttribute()]
        public RequirementTemplate[] requirementList {
            get {
                // Cached on first access while null; later edits to requirementList_id do not
                // change the returned array.
                if (null == _requirementList)	_requirementList = GetDb<GameConfig>().GetRequirementsList(requirementList_id);
                return _requirementList;
            }
        }
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 1:
                name = _input.ReadString();
                break;
            case 5:
                // The factory picks the subclass from each element's type tag before that
                // element's fields are read.
                events = _input.ReadObjects(typeof(WorldEvent), WorldEvent.ReadAndCreate) as WorldEvent[];
                break;
            case 6:
                requirement_id = _input.ReadString();
                break;
            case 7:
                actions = _input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate) as BaseAction[];
                break;
            case 8:
                requirementList_id = _input.ReadStrings();
                break;
            default:
                _input.Skip();
                break;
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (false == String.IsNullOrEmpty(name))
                _output.Write(1, name);
            if (null != events)
                _output.Write(5, events);
            if (false == String.IsNullOrEmpty(requirement_id))
                _output.Write(6, requirement_id);
            if (null != actions)
                _output.Write(7, actions);
            // Written without a null check, unlike events and actions.
            _output.Write(8, requirementList_id);
        }
    }
}
