/*
 * Carries the id of one contest under key 1; an empty id is not written and reads back as empty.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a EnrollContest request */
public class ReqEnrollContest : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string contestId = string.Empty;


    /** Construct empty instance*/
    public ReqEnrollContest() : base(null) {}

    /** Construct instance with root pointer */
    public ReqEnrollContest(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Key 1 is the only known field; any other key goes to Skip and leaves contestId as it was.
    /// </summary>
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
