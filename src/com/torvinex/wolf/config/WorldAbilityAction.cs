/*
 * Holds a caster side as an AbilityTargets value, a point x, y and a list of ability ids. The ids
 * resolve to AbilityTemplate entries through GameConfig. All fields sit in a nested block under
 * outer key 17 after the base fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class WorldAbilityAction: BaseAction
    {
        public WorldAbilityAction()
        {
        }
        public WorldAbilityAction(ValvivexRoot root): base(root)
        {
        }
        
        /// <summary>
        /// Enemy is the default. Write omits it by comparing as uint, and a missing key 1 reads
        /// back as Enemy.
        /// </summary>
        [System.ComponentModel.DefaultValue(AbilityTargets.Enemy)]
        public AbilityTargets caster = AbilityTargets.Enemy;
        
        [System.ComponentModel.DefaultValue(0.0f)]
        public float x = 0.0f;
        
        [System.ComponentModel.DefaultValue(0.0f)]
        public float y = 0.0f;
        
        public string[] abilities_id = new string[0];
        private AbilityTemplate[] _abilities;

        [JsonIgnore]
        public AbilityTemplate[] abilities
        {
            // Caches on null alone, so once filled, the array does not follow later changes to
            // abilities_id.
            get {
                if(_abilities == null)
                    _abilities = this.GetDb<GameConfig>().GetAbilitiesList(abilities_id);
                return _abilities;
            }
        }
        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                // The nested keys are 1, 2, 3 and 5. A 4 inside the block has no case and goes to
                // base.ReadKey.
                switch(_key)
                {
                    case 1:
                        // The uint is cast to AbilityTargets without checking that it is a defined
                        // member.
                        caster = (AbilityTargets)_input.ReadUint();
                        break;
                    case 2:
                        x = _input.ReadFloat();
                        break;
                    case 3:
                        y = _input.ReadFloat();
                        break;
                    case 5:
                        abilities_id = _input.ReadStrings();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;                        
                }
            }else if(_key==17)
            {                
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
                _output.Write(17, this);
                _wbase = false;
            }else
            {
                if ((uint)this.caster != (uint)AbilityTargets.Enemy)
                {
                    _output.Write(1, (uint)this.caster);
                }
                if (this.x != 0.0f)
                {
                    _output.Write(2, this.x);
                }
                if (this.y != 0.0f)
                {
                    _output.Write(3, this.y);
                }
                // Written under key 5 every time, even when empty, unlike the fields above, which
                // are dropped at their defaults.
                _output.Write(5, abilities_id);
            }
        }
    }
}
