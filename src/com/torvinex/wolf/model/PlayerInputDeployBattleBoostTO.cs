/*
 * Describes one boost placement as an id plus x and y floats, decoded field by field in ReadKey
 * and written by Write only where a value differs from its default.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> A battle boost cast on a tile position */
public class PlayerInputDeployBattleBoostTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string boostId = string.Empty;

    // Field number:   2
    [DefaultValue(0f)]
    public float x;

    // Field number:   3
    [DefaultValue(0f)]
    public float y;


    /** Construct empty instance*/
    public PlayerInputDeployBattleBoostTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayerInputDeployBattleBoostTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          boostId = _input.ReadString();
          break;
        case 2:
          x = _input.ReadFloat();
          break;
        case 3:
          y = _input.ReadFloat();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(boostId)) {
        _output.Write(1u, boostId);
      }

      // A coordinate of exactly 0 is omitted and reads back as 0 from the field initializer, so a
      // boost at x 0, y 3.5 writes only fields 1 and 3.
      if(x != 0f) {
        _output.Write(2u, x);
      }

      if(y != 0f) {
        _output.Write(3u, y);
      }

    }
  }
}
