/*
 * Carries an array of MoveBuildingTO entries as field 1.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a EditVillage request */
public class ReqEditVillage : ValvivexItem {

    // Field number:   1
    public MoveBuildingTO[] moveBuildings = new MoveBuildingTO[0];


    /** Construct empty instance*/
    public ReqEditVillage() : base(null) {}

    /** Construct instance with root pointer */
    public ReqEditVillage(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          // ReadObjects produces a new array that replaces the initial empty one outright; nothing
          // is appended to it.
          moveBuildings = (MoveBuildingTO[])_input.ReadObjects(typeof(MoveBuildingTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // Only null skips the field. An empty array is still passed to Write, whereas the battle and
      // campaign requests also test Length.
      if(moveBuildings != null) {
        _output.Write(1u, moveBuildings);
      }
    }
  }
}
