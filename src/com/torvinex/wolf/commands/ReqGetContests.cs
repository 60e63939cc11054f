using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a GetContests request */
public class ReqGetContests : ValvivexItem {

    /** The contest to answer for; empty for all */
    // Field number:   1
    [DefaultValue("")]
    public string contestId = string.Empty;


    /** Construct empty instance*/
    public ReqGetContests() : base(null) {}

    /** Construct instance with root pointer */
    public ReqGetContests(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          contestId = _input.ReadString();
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
    }
  }
}
