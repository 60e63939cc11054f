using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a ClaimMembership request */
public class RespClaimMembership : ValvivexItem {

    /** The alliance joined; left out when the membership was not approved */
    // Field number:   1
    public AllianceTO alliance;

    /** The player's contests as they stand in the alliance joined */
    // Field number:   2
    public ContestTO[] contests = new ContestTO[0];


    /** Construct empty instance*/
    public RespClaimMembership() : base(null) {}

    /** Construct instance with root pointer */
    public RespClaimMembership(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
          break;
        case 2:
          contests = (ContestTO[])_input.ReadObjects(typeof(ContestTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(alliance != null) {
        _output.Write(1u, alliance);
      }

      if(contests != null) {
        _output.Write(2u, contests);
      }
    }
  }
}
