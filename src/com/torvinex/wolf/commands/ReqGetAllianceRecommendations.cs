using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a GetAllianceRecommendations request: alliances the player could join */
public class ReqGetAllianceRecommendations : ValvivexItem {


    /** Construct empty instance*/
    public ReqGetAllianceRecommendations() : base(null) {}

    /** Construct instance with root pointer */
    public ReqGetAllianceRecommendations(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
    }
  }
}
