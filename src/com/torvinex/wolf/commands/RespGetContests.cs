using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a GetContests request */
public class RespGetContests : ValvivexItem {

    // Field number:   1
    public ContestTO[] contests = new ContestTO[0];


    /** Construct empty instance*/
    public RespGetContests() : base(null) {}

    /** Construct instance with root pointer */
    public RespGetContests(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          contests = (ContestTO[])_input.ReadObjects(typeof(ContestTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(contests != null) {
        _output.Write(1u, contests);
      }
    }
  }
}
