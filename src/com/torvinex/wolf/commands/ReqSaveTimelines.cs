using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a SaveTimelines request: the player's offer timelines, kept with the player */
public class ReqSaveTimelines : ValvivexItem {

    // Field number:   1
    public TimelineStatusTO[] timelines = new TimelineStatusTO[0];


    /** Construct empty instance*/
    public ReqSaveTimelines() : base(null) {}

    /** Construct instance with root pointer */
    public ReqSaveTimelines(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          timelines = (TimelineStatusTO[])_input.ReadObjects(typeof(TimelineStatusTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(timelines != null && timelines.Length > 0) {
        _output.Write(1u, timelines);
      }
    }
  }
}
