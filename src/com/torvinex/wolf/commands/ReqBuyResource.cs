/*
 * Pairs the purchaseResource and spendResource objects and moves them to and from the wire as
 * nested fields 1 and 2.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a BuyResource request */
public class ReqBuyResource : ValvivexItem {

    // Field number:   1
    [DefaultValue((object)null)]
    public Resource purchaseResource;

    // Field number:   2
    [DefaultValue((object)null)]
    public Resource spendResource;


    /** Construct empty instance*/
    public ReqBuyResource() : base(null) {}

    /** Construct instance with root pointer */
    public ReqBuyResource(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// ReadObject builds each Resource for its key. Keys other than 1 and 2 go to Skip, so a field
    /// whose key never comes stays null.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          purchaseResource = (Resource)_input.ReadObject(typeof(Resource));
          break;
        case 2:
          spendResource = (Resource)_input.ReadObject(typeof(Resource));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // Null references are omitted, so a decoded request may still have either Resource set to
      // null and callers must test both.
      if(purchaseResource != null) {
        _output.Write(1u, purchaseResource);
      }

      if(spendResource != null) {
        _output.Write(2u, spendResource);
      }
    }
  }
}
