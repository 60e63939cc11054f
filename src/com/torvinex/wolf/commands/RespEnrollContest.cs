using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a EnrollContest request */
public class RespEnrollContest : ValvivexItem {

    /// <summary>
    /// Only Ok comes with the contest's new state.
    /// </summary>
    public enum EnrollContestStatus : int {
      UnknownEnrollContestStatus = 0,
      OkEnrollContestStatus = 1,
      RequirementsNotMetEnrollContestStatus = 2,
      AlreadyEnrolledEnrollContestStatus = 3,
      NotAvailableEnrollContestStatus = 4,
    }

    // Field number:   1
    [DefaultValue(EnrollContestStatus.UnknownEnrollContestStatus)]
    public EnrollContestStatus status;

    // Field number:   2
    [DefaultValue((object)null)]
    public ContestTO contest;


    /** Construct empty instance*/
    public RespEnrollContest() : base(null) {}

    /** Construct instance with root pointer */
    public RespEnrollContest(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          status = (EnrollContestStatus)_input.ReadUint();
          break;
        case 2:
          contest = (ContestTO)_input.ReadObject(typeof(ContestTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if((int)status != 0) {
        _output.Write(1u, (uint)status);
      }

      if(contest != null) {
        _output.Write(2u, contest);
      }
    }
  }
}
