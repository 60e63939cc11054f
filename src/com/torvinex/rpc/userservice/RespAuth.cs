/*
 * Holds the answer to an auth request and turns it to and from protobuf-style numbered fields.
 * ReadKey stores keys 4 to 9 and passes any other key to BaseResp. Write lets BaseResp write its
 * fields first, then writes only the fields that differ from their defaults, so an absent field
 * reads back as its default.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.commands;

namespace com.torvinex.rpc.userservice {
/** <b>Response</b> The answer to ReqAuth; OK comes with a ticket for the calls that follow */
public class RespAuth : BaseResp {

    // Field number:   4
    [DefaultValue(AuthResponseStatus.UNKNOWN)]
    public AuthResponseStatus authStatus;

    // Field number:   5
    [DefaultValue("")]
    public string ticket = string.Empty;

    // Field number:   6
    [DefaultValue("")]
    public string cinta = string.Empty;

    // Field number:   7
    [DefaultValue("")]
    public string clide = string.Empty;

    // Field number:   8
    [DefaultValue("")]
    public string username = string.Empty;

    // Field number:   9
    public LoginConflict[] conflicts = new LoginConflict[0];


    /** Construct empty instance*/
    public RespAuth() : base(null) {}

    /** Construct instance with root pointer */
    public RespAuth(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 4:
          // The status arrives as an unsigned number and is cast; a value with no named member is
          // kept as it stands.
          authStatus = (AuthResponseStatus)_input.ReadUint();
          break;
        case 5:
          ticket = _input.ReadString();
          break;
        case 6:
          cinta = _input.ReadString();
          break;
        case 7:
          clide = _input.ReadString();
          break;
        case 8:
          username = _input.ReadString();
          break;
        case 9:
          // Replaces the whole array with what was read.
          conflicts = (LoginConflict[])_input.ReadObjects(typeof(LoginConflict));
          break;
        default:
          // Keys not handled here go to BaseResp, which owns the other field numbers.
          base.ReadKey(_key, _input);
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      base.Write(_output);

      // UNKNOWN is 0 and is left out, so it reads back as UNKNOWN.
      if((int)authStatus != 0) {
        _output.Write(4u, (uint)authStatus);
      }

      if(!string.IsNullOrEmpty(ticket)) {
        _output.Write(5u, ticket);
      }

      if(!string.IsNullOrEmpty(cinta)) {
        _output.Write(6u, cinta);
      }

      if(!string.IsNullOrEmpty(clide)) {
        _output.Write(7u, clide);
      }

      if(!string.IsNullOrEmpty(username)) {
        _output.Write(8u, username);
      }

      // Only null is left out; an empty array is still written.
      if(conflicts != null) {
        _output.Write(9u, conflicts);
      }
    }
  }
}
