using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a PayToSkipUpgradeTroopStage request */
public class ReqPayToSkipUpgradeTroopStage : ValvivexItem {

    /** Id of the troop template in the workshop */
    // Field number:   1
    [DefaultValue("")]
    public string troopId = string.Empty;

    /** Premium currency paid for the time left */
    // Field number:   2
    [DefaultValue(0)]
    public int premiumCost;

    /** Unix time in milliseconds */
    // Field number:   3
    [DefaultValue(0L)]
    public long finishTime;


    /** Construct empty instance*/
    public ReqPayToSkipUpgradeTroopStage() : base(null) {}

    /** Construct instance with root pointer */
    public ReqPayToSkipUpgradeTroopStage(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          troopId = _input.ReadString();
          break;
        case 2:
          premiumCost = _input.ReadIntZ();
          break;
        case 3:
          finishTime = _input.ReadLongZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(troopId)) {
        _output.Write(1u, troopId);
      }

      if(premiumCost != 0) {
        _output.WriteZ(2u, premiumCost);
      }

      if(finishTime != 0) {
        _output.WriteZ(3u, finishTime);
      }
    }
  }
}
