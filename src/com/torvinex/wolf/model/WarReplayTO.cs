using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> A recorded attack on a war node, to watch again */
public class WarReplayTO : ValvivexItem {

    /** The attacking player's id */
    // Field number:   1
    [DefaultValue("")]
    public string attackerClide = string.Empty;

    /** The id of the battle's replay */
    // Field number:   2
    [DefaultValue("")]
    public string battleId = string.Empty;


    /** Construct empty instance*/
    public WarReplayTO() : base(null) {}

    /** Construct instance with root pointer */
    public WarReplayTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          attackerClide = _input.ReadString();
          break;
        case 2:
          battleId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(attackerClide)) {
        _output.Write(1u, attackerClide);
      }

      if(!string.IsNullOrEmpty(battleId)) {
        _output.Write(2u, battleId);
      }
    }
  }
}
