using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> The squad taken into battle: troops by shuttle, and the boost chosen */
public class BattleSetupTO : ValvivexItem {

    // Field number:   1
    public BattleTroopTO[] troops = new BattleTroopTO[0];

    // Field number:   2
    [DefaultValue("")]
    public string selectedBattleBoostId = string.Empty;


    /** Construct empty instance*/
    public BattleSetupTO() : base(null) {}

    /** Construct instance with root pointer */
    public BattleSetupTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          troops = (BattleTroopTO[])_input.ReadObjects(typeof(BattleTroopTO));
          break;
        case 2:
          selectedBattleBoostId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(troops != null && troops.Length > 0) {
        _output.Write(1u, troops);
      }

      if(!string.IsNullOrEmpty(selectedBattleBoostId)) {
        _output.Write(2u, selectedBattleBoostId);
      }
    }
  }
}
