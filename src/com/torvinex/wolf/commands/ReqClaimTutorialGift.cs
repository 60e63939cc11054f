/*
 * Carries a single tutorialGiftId string, read from and written to field 1.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ClaimTutorialGift request */
public class ReqClaimTutorialGift : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string tutorialGiftId = string.Empty;


    /** Construct empty instance*/
    public ReqClaimTutorialGift() : base(null) {}

    /** Construct instance with root pointer */
    public ReqClaimTutorialGift(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          tutorialGiftId = _input.ReadString();
          break;
        default:
          // Any key other than 1 goes to Skip and leaves tutorialGiftId unchanged.
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // An empty id is left out of the output. On read the field then stays string.Empty, so empty
      // and absent look alike.
      if(!string.IsNullOrEmpty(tutorialGiftId)) {
        _output.Write(1u, tutorialGiftId);
      }
    }
  }
}
