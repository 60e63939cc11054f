using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a NamePlayer request: the name the player goes by from now on */
public class ReqNamePlayer : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string name = string.Empty;

    /** A name the game gave, not one the player chose; it uses up no name change */
    // Field number:   2
    [DefaultValue(false)]
    public bool isDefault;


    /** Construct empty instance*/
    public ReqNamePlayer() : base(null) {}

    /** Construct instance with root pointer */
    public ReqNamePlayer(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          name = _input.ReadString();
          break;
        case 2:
          isDefault = _input.ReadBool();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(name)) {
        _output.Write(1u, name);
      }

      if(isDefault) {
        _output.Write(2u, isDefault);
      }
    }
  }
}
