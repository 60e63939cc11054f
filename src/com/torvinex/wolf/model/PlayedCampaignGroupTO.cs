/*
 * Pairs a campaign group id with the nodes played in it. ReadKey fills the fields by number, and
 * Write emits only a non-empty id and a non-empty node array, so a default group encodes to
 * nothing.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> Progress in one campaign group */
public class PlayedCampaignGroupTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string groupId = string.Empty;

    // Field number:   2
    public PlayedCampaignNodeTO[] playedNodes = new PlayedCampaignNodeTO[0];


    /** Construct empty instance*/
    public PlayedCampaignGroupTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayedCampaignGroupTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          groupId = _input.ReadString();
          break;
        case 2:
          // The decoded array replaces playedNodes entirely; if key 2 appears twice, only the
          // later array is kept.
          playedNodes = (PlayedCampaignNodeTO[])_input.ReadObjects(typeof(PlayedCampaignNodeTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(groupId)) {
        _output.Write(1u, groupId);
      }

      if(playedNodes != null && playedNodes.Length > 0) {
        _output.Write(2u, playedNodes);
      }
    }
  }
}
