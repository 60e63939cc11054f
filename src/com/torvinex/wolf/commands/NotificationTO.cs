/*
 * Holds one server notification and turns it to and from numbered fields. type says which payload
 * field to read; each payload has its own field, and ReadKey fills only those present. Write
 * leaves out every default and null value, and unknown keys are skipped when reading.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> A notification from the server to the player. Its type names the one payload it carries */
public class NotificationTO : ValvivexItem {

    /// <summary>
    /// Names the payload of the notification.
    /// </summary>
    public enum NotificationType : int {
      UnknownNotification = 0,
      /// <summary>
      /// For types 1 to 9 the payload is field number type + 3: ShieldChanged (1) is field 4,
      /// Reward (9) is field 12.
      /// </summary>
      ShieldChanged = 1,
      SystemMessage = 2,
      WarProgress = 3,
      WarProgressUpdate = 4,
      AllianceInfoUpdated = 5,
      AllianceLeagueChange = 6,
      AllianceMembership = 7,
      /// <summary>
      /// Pairs with defaultNotification, field 11.
      /// </summary>
      Default = 8,
      Reward = 9,
    }

    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    // Field number:   2
    [DefaultValue(NotificationType.UnknownNotification)]
    public NotificationType type;

    /** Server time in milliseconds when the notification was made */
    // Field number:   3
    [DefaultValue(0L)]
    public long timestamp;

    // Field number:   4
    [DefaultValue((object)null)]
    public ShieldChangeTO shieldChanged;

    // Field number:   5
    [DefaultValue((object)null)]
    public SystemMessageTO systemMessage;

    /** The war's new state */
    // Field number:   6
    [DefaultValue((object)null)]
    public ContestTO warProgress;

    // Field number:   7
    [DefaultValue((object)null)]
    public WarPlayerProgressUpdateTO warProgressUpdate;

    /** The player's alliance after the change */
    // Field number:   8
    [DefaultValue((object)null)]
    public AllianceTO allianceInfoUpdated;

    // Field number:   9
    [DefaultValue((object)null)]
    public AllianceLeagueChangeTO allianceLeagueChange;

    /** The player's membership after the change */
    // Field number:  10
    [DefaultValue((object)null)]
    public AllianceMembershipRequestTO allianceMembership;

    // Field number:  11
    [DefaultValue((object)null)]
    public DefaultNotificationTO defaultNotification;

    /** The reward given */
    // Field number:  12
    [DefaultValue((object)null)]
    public RewardTO reward;


    /** Construct empty instance*/
    public NotificationTO() : base(null) {}

    /** Construct instance with root pointer */
    public NotificationTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          type = (NotificationType)_input.ReadUint();
          break;
        case 3:
          // Read with ReadLongZ and written with WriteZ; the two must stay paired.
          timestamp = _input.ReadLongZ();
          break;
        case 4:
          // A payload that never arrived stays null, so readers check the field named by type.
          shieldChanged = (ShieldChangeTO)_input.ReadObject(typeof(ShieldChangeTO));
          break;
        case 5:
          systemMessage = (SystemMessageTO)_input.ReadObject(typeof(SystemMessageTO));
          break;
        case 6:
          warProgress = (ContestTO)_input.ReadObject(typeof(ContestTO));
          break;
        case 7:
          warProgressUpdate = (WarPlayerProgressUpdateTO)_input.ReadObject(typeof(WarPlayerProgressUpdateTO));
          break;
        case 8:
          allianceInfoUpdated = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
          break;
        case 9:
          allianceLeagueChange = (AllianceLeagueChangeTO)_input.ReadObject(typeof(AllianceLeagueChangeTO));
          break;
        case 10:
          allianceMembership = (AllianceMembershipRequestTO)_input.ReadObject(typeof(AllianceMembershipRequestTO));
          break;
        case 11:
          defaultNotification = (DefaultNotificationTO)_input.ReadObject(typeof(DefaultNotificationTO));
          break;
        case 12:
          reward = (RewardTO)_input.ReadObject(typeof(RewardTO));
          break;
        default:
          // Keys this class does not know are passed over.
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(id)) {
        _output.Write(1u, id);
      }

      // UnknownNotification is 0 and is never written.
      if((int)type != 0) {
        _output.Write(2u, (uint)type);
      }

      if(timestamp != 0L) {
        _output.WriteZ(3u, timestamp);
      }

      // Each non-null payload is written, whatever type says.
      if(shieldChanged != null) {
        _output.Write(4u, shieldChanged);
      }

      if(systemMessage != null) {
        _output.Write(5u, systemMessage);
      }

      if(warProgress != null) {
        _output.Write(6u, warProgress);
      }

      if(warProgressUpdate != null) {
        _output.Write(7u, warProgressUpdate);
      }

      if(allianceInfoUpdated != null) {
        _output.Write(8u, allianceInfoUpdated);
      }

      if(allianceLeagueChange != null) {
        _output.Write(9u, allianceLeagueChange);
      }

      if(allianceMembership != null) {
        _output.Write(10u, allianceMembership);
      }

      if(defaultNotification != null) {
        _output.Write(11u, defaultNotification);
      }

      if(reward != null) {
        _output.Write(12u, reward);
      }
    }
  }
}
