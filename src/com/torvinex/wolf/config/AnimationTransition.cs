using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** <b>Value</b><br />Defines the transitions from one animation to the next */
public class AnimationTransition : ValvivexItem {

    /** The name of an animation */
    // Field number:   1
    [DefaultValue("")]
    public string animationName = string.Empty;

    /** The name of an animation */
    // Field number:   2
    public string[] validTransitions = new string[0];


    /** Construct empty instance*/
    public AnimationTransition() : base(null) {}

    /** Construct instance with root pointer */
    public AnimationTransition(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Unknown keys are skipped.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          animationName = _input.ReadString();
          break;
        case 2:
          validTransitions = _input.ReadStrings();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// The name is omitted when empty; the transition list is always written.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(animationName)) {
        _output.Write(1u, animationName);
      }

      _output.Write(2u, validTransitions);
    }
  }
}
