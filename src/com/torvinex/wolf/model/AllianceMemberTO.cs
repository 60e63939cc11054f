using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One member of an alliance */
public class AllianceMemberTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string clide = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string name = string.Empty;

    /** Id of the alliance role the member holds */
    // Field number:   3
    [DefaultValue("")]
    public string role = string.Empty;

    // Field number:   4
    [DefaultValue(false)]
    public bool female;

    // Field number:   5
    [DefaultValue(0)]
    public int honor;

    // Field number:   6
    public PersonalFlag flag;

    /** Server time in milliseconds when the member was last seen playing */
    // Field number:   7
    [DefaultValue(0L)]
    public long lastActivity;

    /** The member's counted statistics, day by day */
    // Field number:   8
    public AllianceMemberStatTO[] stats = new AllianceMemberStatTO[0];


    /** Construct empty instance*/
    public AllianceMemberTO() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceMemberTO(ValvivexRoot root) : base(root) {}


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
          female = _input.ReadBool();
          break;
        case 5:
          honor = _input.ReadIntZ();
          break;
        case 6:
          flag = (PersonalFlag)_input.ReadObject(typeof(PersonalFlag));
          break;
        case 7:
          lastActivity = _input.ReadLongZ();
          break;
        case 8:
          stats = (AllianceMemberStatTO[])_input.ReadObjects(typeof(AllianceMemberStatTO));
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

      if(female) {
        _output.Write(4u, female);
      }

      if(honor != 0) {
        _output.WriteZ(5u, honor);
      }

      if(flag != null) {
        _output.Write(6u, flag);
      }

      if(lastActivity != 0L) {
        _output.WriteZ(7u, lastActivity);
      }

      if(stats != null && stats.Length > 0) {
        _output.Write(8u, stats);
      }
    }
  }
}
