using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
/** <b>Config</b> Config holding data wich should be synced to all client but is not yet used*/
//Indices: 1
public class AudioConfig : ValvivexItem {

    // Field number:   1
    public StringKeyUnityAssetValuePair[] Music = new StringKeyUnityAssetValuePair[0];

  // Field number:100
  public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    /** Construct empty instance*/
    public AudioConfig() : base(null) {}

    /** Construct instance with root pointer */
    public AudioConfig(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Keys other than 1 and 100 are skipped.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          // The music entries are nested records read as a whole array that replaces the initial
          // empty one.
          Music = (StringKeyUnityAssetValuePair[]) _input.ReadObjects(typeof(StringKeyUnityAssetValuePair));
          break;
        case 100:
          extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// Null arrays are omitted; empty ones are still written.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(Music != null) {
        _output.Write(1u, Music);
      }

      if(extensions != null) {
        _output.Write(100u, extensions);
      }
    }
  }
}
