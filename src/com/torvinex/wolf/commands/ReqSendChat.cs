using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a SendChat request: a line said in a chat channel, which may share a battle for the channel to replay */
public class ReqSendChat : ValvivexItem {

    // Field number:   1
    [DefaultValue(ChatTO.Scope.UnknownScope)]
    public ChatTO.Scope scope = ChatTO.Scope.UnknownScope;

    /** The id of the alliance, or the clide of the other player of a private conversation */
    // Field number:   2
    [DefaultValue("")]
    public string channelId = string.Empty;

    // Field number:   3
    [DefaultValue("")]
    public string text = string.Empty;

    /** The battle shared with the channel, when the line shares one */
    // Field number:   4
    [DefaultValue((object)null)]
    public BattleResultTO sharedBattle;


    /** Construct empty instance*/
    public ReqSendChat() : base(null) {}

    /** Construct instance with root pointer */
    public ReqSendChat(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          scope = (ChatTO.Scope)_input.ReadUint();
          break;
        case 2:
          channelId = _input.ReadString();
          break;
        case 3:
          text = _input.ReadString();
          break;
        case 4:
          sharedBattle = (BattleResultTO)_input.ReadObject(typeof(BattleResultTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(scope != ChatTO.Scope.UnknownScope) {
        _output.Write(1u, (uint)scope);
      }

      if(!string.IsNullOrEmpty(channelId)) {
        _output.Write(2u, channelId);
      }

      if(!string.IsNullOrEmpty(text)) {
        _output.Write(3u, text);
      }

      if(sharedBattle != null) {
        _output.Write(4u, sharedBattle);
      }
    }
  }
}
