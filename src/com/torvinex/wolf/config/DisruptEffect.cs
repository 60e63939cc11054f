/*
 * Lists the ids of abilities to run when a disrupt effect finishes and resolves them to
 * AbilityTemplate objects through the GameConfig database.
 */
namespace com.torvinex.wolf.config
{
    using JsonFx.Json;
    using valvivex;

    public class DisruptEffect : ValvivexItem
    {
        public DisruptEffect() : base(null) { }
        public DisruptEffect(ValvivexRoot root) : base(root) { }

        /// <summary>
        /// Abilities On Finish  
        /// </summary>
        public string[] 	    abilitiesOnFinish_id = new string[0];
        
        /// <summary>
        /// Resolved on the first read of abilitiesOnFinish, with the whole id array passed to
        /// GetAbilitiesList in one call, and reused from then on as long as it is not null.
        /// </summary>
        private AbilityTemplate[] _abilitiesOnFinish;
        [JsonIgnore]
        public AbilityTemplate[] abilitiesOnFinish { get { if (_abilitiesOnFinish == null) _abilitiesOnFinish = GetDb<GameConfig>().GetAbilitiesList(abilitiesOnFinish_id); return _abilitiesOnFinish; } }
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: abilitiesOnFinish_id = _input.ReadStrings(); break;
                default: _input.Skip(); break;
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, abilitiesOnFinish_id);
        }
    }
}
