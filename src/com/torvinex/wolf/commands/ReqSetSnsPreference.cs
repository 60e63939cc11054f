using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a SetSnsPreference request */
public class ReqSetSnsPreference : ValvivexItem {

    /** The kinds of notification the player has turned off */
    // Field number:   1
    [DefaultValue((object)null)]
    public SnsPreferenceTO preference;


    /** Construct empty instance*/
    public ReqSetSnsPreference() : base(null) {}

    /** Construct instance with root pointer */
    public ReqSetSnsPreference(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          preference = (SnsPreferenceTO)_input.ReadObject(typeof(SnsPreferenceTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(preference != null) {
        _output.Write(1u, preference);
      }
    }
  }
}
