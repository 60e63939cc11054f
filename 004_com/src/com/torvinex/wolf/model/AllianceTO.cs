using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> An alliance as the server sends it: its id and name, how players join it, its flag, honour and member count, and whether it is verified */
public class AllianceTO : ValvivexItem {

    public enum AllianceType : int {
      Open = 0,
      ByRequest = 1,
      Closed = 2,
    }


    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string name = string.Empty;

    /** Translation key of a name the game gave the alliance */
    // Field number:   3
    [DefaultValue("")]
    public string nameId = string.Empty;

    // Field number:   4
    [DefaultValue(AllianceType.Open)]
    public AllianceType type = AllianceType.Open;

    // Field number:   5
    [DefaultValue(null)]
    public AllianceFlag flag;

    // Field number:   6
    [DefaultValue(0)]
    public int honor;

    // Field number:   7
    [DefaultValue(0)]
    public int membersCount;

    // Field number:   8
    [DefaultValue(VerificationType.NotVerified)]
    public VerificationType verification = VerificationType.NotVerified;


    /** Construct empty instance*/
    public AllianceTO() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          name = _input.ReadString();
          break;
        case 3:
          nameId = _input.ReadString();
          break;
        case 4:
          type = (AllianceType)_input.ReadUint();
          break;
        case 5:
          flag = (AllianceFlag)_input.ReadObject(typeof(AllianceFlag));
          break;
        case 6:
          honor = _input.ReadIntZ();
          break;
        case 7:
          membersCount = _input.ReadIntZ();
          break;
        case 8:
          verification = (VerificationType)_input.ReadUint();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(id)) {
        _output.Write(1u, id);
      }

      if(!string.IsNullOrEmpty(name)) {
        _output.Write(2u, name);
      }

      if(!string.IsNullOrEmpty(nameId)) {
        _output.Write(3u, nameId);
      }

      if(type != AllianceType.Open) {
        _output.Write(4u, (uint)type);
      }

      if(flag != null) {
        _output.Write(5u, flag);
      }

      if(honor != 0) {
        _output.WriteZ(6u, honor);
      }

      if(membersCount != 0) {
        _output.WriteZ(7u, membersCount);
      }

      if(verification != VerificationType.NotVerified) {
        _output.Write(8u, (uint)verification);
      }

    }
  }
}
