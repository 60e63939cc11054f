using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a PayToSkipContest request */
public class ReqPayToSkipContest : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string contestId = string.Empty;

    /** The premium price the client showed */
    // Field number:   2
    [DefaultValue(0)]
    public int cost;


    /** Construct empty instance*/
    public ReqPayToSkipContest() : base(null) {}

    /** Construct instance with root pointer */
    public ReqPayToSkipContest(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          contestId = _input.ReadString();
          break;
        case 2:
          cost = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(contestId)) {
        _output.Write(1u, contestId);
      }

      if(cost != 0) {
        _output.WriteZ(2u, cost);
      }
    }
  }
}
