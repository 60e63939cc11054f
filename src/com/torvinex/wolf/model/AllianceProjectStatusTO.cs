using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> How far one level of an alliance project has come */
public class AllianceProjectStatusTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string projectTemplateId = string.Empty;

    /** Every member's donations; left out when only the totals were asked for */
    // Field number:   2
    public AllianceProjectDonationTO[] donations = new AllianceProjectDonationTO[0];

    // Field number:   3
    [DefaultValue(0)]
    public int totalDonated;

    // Field number:   4
    [DefaultValue(false)]
    public bool completed;


    /** Construct empty instance*/
    public AllianceProjectStatusTO() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceProjectStatusTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          projectTemplateId = _input.ReadString();
          break;
        case 2:
          donations = (AllianceProjectDonationTO[])_input.ReadObjects(typeof(AllianceProjectDonationTO));
          break;
        case 3:
          totalDonated = _input.ReadIntZ();
          break;
        case 4:
          completed = _input.ReadBool();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(projectTemplateId)) {
        _output.Write(1u, projectTemplateId);
      }

      if(donations != null && donations.Length > 0) {
        _output.Write(2u, donations);
      }

      if(totalDonated != 0) {
        _output.WriteZ(3u, totalDonated);
      }

      if(completed) {
        _output.Write(4u, completed);
      }
    }
  }
}
