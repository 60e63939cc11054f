using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> The kingdom league matches of one day */
public class FixtureListTO : ValvivexItem {

    // Field number:   1
    public FixtureTO[] fixtures = new FixtureTO[0];


    /** Construct empty instance*/
    public FixtureListTO() : base(null) {}

    /** Construct instance with root pointer */
    public FixtureListTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          fixtures = (FixtureTO[])_input.ReadObjects(typeof(FixtureTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(fixtures != null) {
        _output.Write(1u, fixtures);
      }
    }
  }
}
