/*
 * Carries an answer about one membership: the clide it concerns, whether it is approved, and an
 * optional comment, as numbered fields 1 to 3.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ApproveMembership request */
public class ReqApproveMembership : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string clide = string.Empty;

    // Field number:   2
    [DefaultValue(false)]
    public bool approved;

    /** Sent with a decline only */
    // Field number:   3
    [DefaultValue("")]
    public string comment = string.Empty;


    /** Construct empty instance*/
    public ReqApproveMembership() : base(null) {}

    /** Construct instance with root pointer */
    public ReqApproveMembership(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Keys may come in any order and each sets one field; any unknown key is skipped, so fields
    /// that are not sent keep their defaults.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          clide = _input.ReadString();
          break;
        case 2:
          approved = _input.ReadBool();
          break;
        case 3:
          comment = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// False and empty values are omitted: a decline without a comment writes only key 1, and the
    /// reader's default of false for approved stands for the decline.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(clide)) {
        _output.Write(1u, clide);
      }

      if(approved) {
        _output.Write(2u, approved);
      }

      if(!string.IsNullOrEmpty(comment)) {
        _output.Write(3u, comment);
      }
    }
  }
}
