using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a VisitPlayer request; no player when none has that clide */
public class RespVisitPlayer : ValvivexItem {

    // Field number:   1
    [DefaultValue((object)null)]
    public PlayerTO player;


    /** Construct empty instance*/
    public RespVisitPlayer() : base(null) {}

    /** Construct instance with root pointer */
    public RespVisitPlayer(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(player != null) {
        _output.Write(1u, player);
      }
    }
  }
}
