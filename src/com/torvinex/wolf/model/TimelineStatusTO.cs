using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> Where the player is on one bundle timeline: the step, its phase, and when the phase ends */
public class TimelineStatusTO : ValvivexItem {

    public enum Status : int {
      NotStarted = 0,
      Countdown = 1,
      InProgress = 2,
      Cooldown = 3,
      Finished = 4,
    }

    // Field number:   1
    [DefaultValue("")]
    public string timelineId = string.Empty;

    /** Index of the current step in the timeline's steps */
    // Field number:   2
    [DefaultValue(0)]
    public int stepIndex;

    // Field number:   3
    [DefaultValue(Status.NotStarted)]
    public Status status;

    /** Server time in milliseconds when the current phase ends */
    // Field number:   4
    [DefaultValue(0L)]
    public long nextEvent;

    /** Server time in milliseconds of the last change */
    // Field number:   5
    [DefaultValue(0L)]
    public long updatedTime;


    /** Construct empty instance*/
    public TimelineStatusTO() : base(null) {}

    /** Construct instance with root pointer */
    public TimelineStatusTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          timelineId = _input.ReadString();
          break;
        case 2:
          stepIndex = _input.ReadIntZ();
          break;
        case 3:
          status = (Status)_input.ReadUint();
          break;
        case 4:
          nextEvent = _input.ReadLongZ();
          break;
        case 5:
          updatedTime = _input.ReadLongZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(timelineId)) {
        _output.Write(1u, timelineId);
      }

      if(stepIndex != 0) {
        _output.WriteZ(2u, stepIndex);
      }

      if((int)status != 0) {
        _output.Write(3u, (uint)status);
      }

      if(nextEvent != 0L) {
        _output.WriteZ(4u, nextEvent);
      }

      if(updatedTime != 0L) {
        _output.WriteZ(5u, updatedTime);
      }
    }
  }
}
