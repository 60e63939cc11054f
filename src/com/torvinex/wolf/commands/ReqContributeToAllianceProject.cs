/*
 * Carries an amount, a projectTemplateId and a contributionTime as fields 1 to 3. Both numbers go
 * through the Z-suffixed read and write calls.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ContributeToAllianceProject request */
public class ReqContributeToAllianceProject : ValvivexItem {

    // Field number:   1
    [DefaultValue(0)]
    public int amount;

    // Field number:   2
    [DefaultValue("")]
    public string projectTemplateId = string.Empty;

    // Field number:   3
    [DefaultValue(0L)]
    public long contributionTime;


    /** Construct empty instance*/
    public ReqContributeToAllianceProject() : base(null) {}

    /** Construct instance with root pointer */
    public ReqContributeToAllianceProject(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          // ReadIntZ must stay paired with WriteZ for field 1 in Write, just as ReadLongZ must
          // stay paired with WriteZ for field 3.
          amount = _input.ReadIntZ();
          break;
        case 2:
          projectTemplateId = _input.ReadString();
          break;
        case 3:
          contributionTime = _input.ReadLongZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // Zero is never written, so an amount of 0 and a missing amount both decode to 0. The same
      // holds for contributionTime at field 3.
      if(amount != 0) {
        _output.WriteZ(1u, amount);
      }

      if(!string.IsNullOrEmpty(projectTemplateId)) {
        _output.Write(2u, projectTemplateId);
      }

      if(contributionTime != 0) {
        _output.WriteZ(3u, contributionTime);
      }
    }
  }
}
