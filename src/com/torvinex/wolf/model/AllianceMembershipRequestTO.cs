using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> A player's membership of an alliance as it is asked for, answered and changed */
public class AllianceMembershipRequestTO : ValvivexItem {

    /** Where the membership stands: asked for and waiting, approved and ready to be claimed, declined, cancelled by the player, or ended by a kick */
    public enum AllianceMembershipStatus : int {
      Unknown = 0,
      Requested = 1,
      Approved = 2,
      Declined = 3,
      Cancelled = 4,
      Kicked = 5,
    }

    /** The player whose membership this is */
    // Field number:   1
    [DefaultValue("")]
    public string clide = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string allianceId = string.Empty;

    // Field number:   3
    [DefaultValue("")]
    public string allianceName = string.Empty;

    // Field number:   4
    [DefaultValue(AllianceMembershipStatus.Unknown)]
    public AllianceMembershipStatus status;

    /** Id of the alliance role the player holds */
    // Field number:   5
    [DefaultValue("")]
    public string role = string.Empty;

    /** Id of the role held before the change */
    // Field number:   6
    [DefaultValue("")]
    public string previousRole = string.Empty;

    /** Name of the member who answered the request or changed the role */
    // Field number:   7
    [DefaultValue("")]
    public string alliancePlayerName = string.Empty;

    /** Id of that member's role */
    // Field number:   8
    [DefaultValue("")]
    public string alliancePlayerRole = string.Empty;

    /** Message from that member, given with a decline or a kick */
    // Field number:   9
    [DefaultValue("")]
    public string comment = string.Empty;

    /** Server time in milliseconds of the last change */
    // Field number:  10
    [DefaultValue(0L)]
    public long timestamp;


    /** Construct empty instance*/
    public AllianceMembershipRequestTO() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceMembershipRequestTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          clide = _input.ReadString();
          break;
        case 2:
          allianceId = _input.ReadString();
          break;
        case 3:
          allianceName = _input.ReadString();
          break;
        case 4:
          status = (AllianceMembershipStatus)_input.ReadUint();
          break;
        case 5:
          role = _input.ReadString();
          break;
        case 6:
          previousRole = _input.ReadString();
          break;
        case 7:
          alliancePlayerName = _input.ReadString();
          break;
        case 8:
          alliancePlayerRole = _input.ReadString();
          break;
        case 9:
          comment = _input.ReadString();
          break;
        case 10:
          timestamp = _input.ReadLongZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(clide)) {
        _output.Write(1u, clide);
      }

      if(!string.IsNullOrEmpty(allianceId)) {
        _output.Write(2u, allianceId);
      }

      if(!string.IsNullOrEmpty(allianceName)) {
        _output.Write(3u, allianceName);
      }

      if((int)status != 0) {
        _output.Write(4u, (uint)status);
      }

      if(!string.IsNullOrEmpty(role)) {
        _output.Write(5u, role);
      }

      if(!string.IsNullOrEmpty(previousRole)) {
        _output.Write(6u, previousRole);
      }

      if(!string.IsNullOrEmpty(alliancePlayerName)) {
        _output.Write(7u, alliancePlayerName);
      }

      if(!string.IsNullOrEmpty(alliancePlayerRole)) {
        _output.Write(8u, alliancePlayerRole);
      }

      if(!string.IsNullOrEmpty(comment)) {
        _output.Write(9u, comment);
      }

      if(timestamp != 0L) {
        _output.WriteZ(10u, timestamp);
      }
    }
  }
}
