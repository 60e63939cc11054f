using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.network.proto {
/** <b>Header</b> Leads every message between client and server. A response carries the tokenid of its call; a push message carries a tokenid of its own, such as ERROR */
public class ServerClientMessageHeader : ValvivexItem {

    /// <summary>
    /// Anything but OK means the body could not be handled.
    /// </summary>
    public enum Status : int {
      OK = 0,
      BAD_REQUEST = 1,
      UNKNOWN_METHOD = 2,
      SERVER_ERROR = 3,
    }

    // Field number:   1
    [DefaultValue("")]
    public string tokenid = string.Empty;

    /** The service a call goes to, such as wolf or user */
    // Field number:   2
    [DefaultValue("")]
    public string service = string.Empty;

    // Field number:   3
    [DefaultValue("")]
    public string method = string.Empty;

    /** The auth ticket a call is made with */
    // Field number:   4
    [DefaultValue("")]
    public string ticket = string.Empty;

    /** How the server took the message */
    // Field number:   5
    [DefaultValue(Status.OK)]
    public Status status;


    /** Construct empty instance*/
    public ServerClientMessageHeader() : base(null) {}

    /** Construct instance with root pointer */
    public ServerClientMessageHeader(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          tokenid = _input.ReadString();
          break;
        case 2:
          service = _input.ReadString();
          break;
        case 3:
          method = _input.ReadString();
          break;
        case 4:
          ticket = _input.ReadString();
          break;
        case 5:
          status = (Status)_input.ReadUint();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(tokenid)) {
        _output.Write(1u, tokenid);
      }

      if(!string.IsNullOrEmpty(service)) {
        _output.Write(2u, service);
      }

      if(!string.IsNullOrEmpty(method)) {
        _output.Write(3u, method);
      }

      if(!string.IsNullOrEmpty(ticket)) {
        _output.Write(4u, ticket);
      }

      if((int)status != 0) {
        _output.Write(5u, (uint)status);
      }
    }
  }
}
