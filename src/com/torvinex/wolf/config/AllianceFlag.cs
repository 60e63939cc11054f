using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** <b>Value</b><br />Flag indicating the colour  */
public class AllianceFlag : ValvivexItem {

    /** The flag background colour */
    // Field number:   1
    [DefaultValue("")]
    public string background_id = string.Empty;
    /// <summary>
    /// Cached colour for background_id, re-fetched when the id and cache disagree.
    /// </summary>
    private FlagColour _background;

    /** The flag foreground colour */
    // Field number:   2
    [DefaultValue("")]
    public string foreground_id = string.Empty;
    private FlagColour _foreground;

    /** The flag layer shape holding the background and the emblem */
    // Field number:   3
    [DefaultValue("")]
    public string emblem_id = string.Empty;
    private EmblemLayer _emblem;


    /** Construct empty instance*/
    public AllianceFlag() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceFlag(ValvivexRoot root) : base(root) {}


    /** The flag background colour */
    [JsonIgnore]
    public FlagColour background {
      get {
        // Background and foreground resolve through the same colour lookup, so both may name the
        // same entry.
        if(_IsPropertyDirty(_background, background_id)) {
          _background = GetDb<GameConfig>().GetFlagColourById(background_id);
        }

        return _background;
      }
    }
    /** The flag foreground colour */
    [JsonIgnore]
    public FlagColour foreground {
      get {
        if(_IsPropertyDirty(_foreground, foreground_id)) {
          _foreground = GetDb<GameConfig>().GetFlagColourById(foreground_id);
        }

        return _foreground;
      }
    }
    /** The flag layer shape holding the background and the emblem */
    [JsonIgnore]
    public EmblemLayer emblem {
      get {
        // Resolved from the emblem table, not the colour table, although all three ids are plain
        // strings.
        if(_IsPropertyDirty(_emblem, emblem_id)) {
          _emblem = GetDb<GameConfig>().GetEmblemById(emblem_id);
        }

        return _emblem;
      }
    }


    /// <summary>
    /// Keys other than 1 to 3 are skipped, so extra fields in the stream are tolerated.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          background_id = _input.ReadString();
          break;
        case 2:
          foreground_id = _input.ReadString();
          break;
        case 3:
          emblem_id = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// Empty ids are omitted; on reading, an absent key leaves the id as string.Empty.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(background_id)) {
        _output.Write(1u, background_id);
      }

      if(!string.IsNullOrEmpty(foreground_id)) {
        _output.Write(2u, foreground_id);
      }

      if(!string.IsNullOrEmpty(emblem_id)) {
        _output.Write(3u, emblem_id);
      }
    }
  }
}
