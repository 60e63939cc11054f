using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One base on an alliance's war track, held by one of its players */
public class WarNodeTO : ValvivexItem {

    /** Id the attack request names the node by */
    // Field number:   1
    [DefaultValue("")]
    public string nodeId = string.Empty;

    /** The defending player's id */
    // Field number:   2
    [DefaultValue("")]
    public string clide = string.Empty;

    // Field number:   3
    [DefaultValue("")]
    public string playerName = string.Empty;

    /** Id of the defending player's alliance role */
    // Field number:   4
    [DefaultValue("")]
    public string role = string.Empty;

    // Field number:   5
    [DefaultValue(0)]
    public int castleLevel;

    /** Contest points won by beating the base */
    // Field number:   6
    [DefaultValue(0)]
    public int rewardPoints;

    /** Attacks on this base that can be watched */
    // Field number:   7
    public WarReplayTO[] replays = new WarReplayTO[0];


    /** Construct empty instance*/
    public WarNodeTO() : base(null) {}

    /** Construct instance with root pointer */
    public WarNodeTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          nodeId = _input.ReadString();
          break;
        case 2:
          clide = _input.ReadString();
          break;
        case 3:
          playerName = _input.ReadString();
          break;
        case 4:
          role = _input.ReadString();
          break;
        case 5:
          castleLevel = _input.ReadIntZ();
          break;
        case 6:
          rewardPoints = _input.ReadIntZ();
          break;
        case 7:
          replays = (WarReplayTO[])_input.ReadObjects(typeof(WarReplayTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(nodeId)) {
        _output.Write(1u, nodeId);
      }

      if(!string.IsNullOrEmpty(clide)) {
        _output.Write(2u, clide);
      }

      if(!string.IsNullOrEmpty(playerName)) {
        _output.Write(3u, playerName);
      }

      if(!string.IsNullOrEmpty(role)) {
        _output.Write(4u, role);
      }

      if(castleLevel != 0) {
        _output.WriteZ(5u, castleLevel);
      }

      if(rewardPoints != 0) {
        _output.WriteZ(6u, rewardPoints);
      }

      if(replays != null) {
        _output.Write(7u, replays);
      }
    }
  }
}
