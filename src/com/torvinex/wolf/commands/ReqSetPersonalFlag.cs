using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a SetPersonalFlag request: the player takes a new flag */
public class ReqSetPersonalFlag : ValvivexItem {

    // Field number:   1
    public PersonalFlag flag;


    /** Construct empty instance*/
    public ReqSetPersonalFlag() : base(null) {}

    /** Construct instance with root pointer */
    public ReqSetPersonalFlag(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          flag = (PersonalFlag)_input.ReadObject(typeof(PersonalFlag));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(flag != null) {
        _output.Write(1u, flag);
      }
    }
  }
}
