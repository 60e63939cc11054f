using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> The player's whole state at login, with the server's time and any newer game config */
public class RespSync : ValvivexItem {

    // Field number:   1
    [DefaultValue((object)null)]
    public PlayerTO player;

    /** Server time in milliseconds */
    // Field number:   2
    [DefaultValue(0L)]
    public long serverTime;

    /** Sent only when the client's config is out of date */
    // Field number:   3
    [DefaultValue((object)null)]
    public GameConfig gameConfig;


    /** Construct empty instance*/
    public RespSync() : base(null) {}

    /** Construct instance with root pointer */
    public RespSync(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
          break;
        case 2:
          serverTime = _input.ReadLongZ();
          break;
        case 3:
          gameConfig = (GameConfig)_input.ReadObject(typeof(GameConfig));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(player != null) {
        _output.Write(1u, player);
      }

      if(serverTime != 0) {
        _output.WriteZ(2u, serverTime);
      }

      if(gameConfig != null) {
        _output.Write(3u, gameConfig);
      }
    }
  }
}
