/*
 * Carries a building id, a new charge and a start time in milliseconds: ReadKey sets one field per
 * key, and Write sends only non-zero fields, so a zero field is left off and reads back as zero.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ChargeBuilding request */
public class ReqChargeBuilding : ValvivexItem {

    // Field number:   1
    [DefaultValue(0)]
    public int buildingId;

    // Field number:   2
    [DefaultValue(0)]
    public int newCharge;

    /** Unix time in milliseconds */
    // Field number:   3
    [DefaultValue(0L)]
    public long startTime;


    /** Construct empty instance*/
    public ReqChargeBuilding() : base(null) {}

    /** Construct instance with root pointer */
    public ReqChargeBuilding(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Keys 1 to 3 must match the numbers used in Write; any other key goes to Skip and leaves the
    /// fields unchanged.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          buildingId = _input.ReadIntZ();
          break;
        case 2:
          newCharge = _input.ReadIntZ();
          break;
        case 3:
          startTime = _input.ReadLongZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(buildingId != 0) {
        _output.WriteZ(1u, buildingId);
      }

      if(newCharge != 0) {
        _output.WriteZ(2u, newCharge);
      }

      // A start time of 0 counts as unset and is not sent.
      if(startTime != 0) {
        _output.WriteZ(3u, startTime);
      }
    }
  }
}
