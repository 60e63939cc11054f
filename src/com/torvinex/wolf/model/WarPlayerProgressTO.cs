using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> How far one player of an alliance has come in a war */
public class WarPlayerProgressTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string clide = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string name = string.Empty;

    /** Id of the player's alliance role */
    // Field number:   3
    [DefaultValue("")]
    public string role = string.Empty;

    // Field number:   4
    [DefaultValue((object)null)]
    public PersonalFlag flag;

    // Field number:   5
    [DefaultValue(false)]
    public bool female;

    /** Contest points the player has won for the alliance */
    // Field number:   6
    [DefaultValue(0)]
    public int points;

    /** Attacks left; one is spent on each attack */
    // Field number:   7
    [DefaultValue(0)]
    public int morale;

    /** Bases beaten; also the index of the next base the player may attack */
    // Field number:   8
    [DefaultValue(0)]
    public int wins;


    /** Construct empty instance*/
    public WarPlayerProgressTO() : base(null) {}

    /** Construct instance with root pointer */
    public WarPlayerProgressTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          clide = _input.ReadString();
          break;
        case 2:
          name = _input.ReadString();
          break;
        case 3:
          role = _input.ReadString();
          break;
        case 4:
          flag = (PersonalFlag)_input.ReadObject(typeof(PersonalFlag));
          break;
        case 5:
          female = _input.ReadBool();
          break;
        case 6:
          points = _input.ReadIntZ();
          break;
        case 7:
          morale = _input.ReadIntZ();
          break;
        case 8:
          wins = _input.ReadIntZ();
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

      if(!string.IsNullOrEmpty(name)) {
        _output.Write(2u, name);
      }

      if(!string.IsNullOrEmpty(role)) {
        _output.Write(3u, role);
      }

      if(flag != null) {
        _output.Write(4u, flag);
      }

      if(female) {
        _output.Write(5u, female);
      }

      if(points != 0) {
        _output.WriteZ(6u, points);
      }

      if(morale != 0) {
        _output.WriteZ(7u, morale);
      }

      if(wins != 0) {
        _output.WriteZ(8u, wins);
      }
    }
  }
}
