/*
 * Carries the notification kinds the player turned off as field 1, stored as unsigned numbers.
 * ReadKey converts the uint list from ReadUints into NotificationPref values, and Write sends one
 * key-1 entry per value, or nothing when the array is null or empty.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> The player's notification settings */
public class SnsPreferenceTO : ValvivexItem {

    /** Kinds of notification the player turned off */
    // Field number:   1
    public NotificationPref[] disabledNotifications = new NotificationPref[0];


    /** Construct empty instance*/
    public SnsPreferenceTO() : base(null) {}

    /** Construct instance with root pointer */
    public SnsPreferenceTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          uint[] __disabledNotifications = _input.ReadUints();
          // Casting a uint to the enum keeps a number that has no named NotificationPref member as
          // it is, so an unknown kind survives a read and is written back unchanged.
          disabledNotifications = new NotificationPref[__disabledNotifications.Length];
          for(int i = disabledNotifications.Length - 1; i >= 0; i--) {
            disabledNotifications[i] = (NotificationPref) __disabledNotifications[i];
          }
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(disabledNotifications != null && disabledNotifications.Length > 0) {
        for(int i = 0, count = disabledNotifications.Length; i < count; i++) {
          _output.Write(1u, (uint)disabledNotifications[i]);
        }
      }
    }
  }
}
