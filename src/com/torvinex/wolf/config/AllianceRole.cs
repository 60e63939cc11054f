/*
 * Holds one alliance role's permissions and display settings and converts them to and from a
 * numbered-key binary stream. ReadKey sets one field per key and skips unknown keys. Write emits
 * most fields only when they differ from zero, false, empty or null, so an absent key reads back
 * as that default. icon_id and perks_id resolve lazily through GetDb<GameConfig>() into cached
 * objects, and changeRoles resolves a list of other roles the same way.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** <b>Config</b> Describes an exemplary AllianceRole */
public class AllianceRole : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    // Field number:   3
    [DefaultValue(false)]
    public bool approveJoiner;

    // Field number:   4
    [DefaultValue(false)]
    public bool inviteJoiner;

    // Field number:   5
    [DefaultValue("")]
    public string icon_id = string.Empty;
    UnityAsset _icon;

    // Field number:   8
    [DefaultValue(0L)]
    public uint maxLimit;

    // Field number:   9
    [DefaultValue("")]
    public string perks_id = string.Empty;
    /// <summary>
    /// Holds a single PerkTemplate, because perks_id is one id looked up with GetPerkById.
    /// </summary>
    PerkTemplate _perks;

    // Field number:  10
    public string[] changeRoles_id = new string[0];
    /// <summary>
    /// Other roles taken from changeRoles_id. The changeRoles property fills this once and then
    /// keeps it, even if the ids change later.
    /// </summary>
    AllianceRole[] _changeRoles;

    // Field number:  11
    [DefaultValue(PerkModifierType.Unassigned)]
    public PerkModifierType perkModifierType;

    // Field number:  20
    [DefaultValue(false)]
    public bool canChangeFlag;

    // Field number:  21
    [DefaultValue(false)]
    public bool canChangeSettings;

    // Field number:  22
    [DefaultValue(false)]
    public bool canChangeName;

    // Field number:  23
    [DefaultValue(AllianceRoleKingdomRaidMode.AllowOnRaidMap)]
    public AllianceRoleKingdomRaidMode kingdomRaidMode;

    // Field number:  24
    [DefaultValue("")]
    public string color = string.Empty;

    // Field number:  25
    [DefaultValue(0)]
    public int warRelevance;

  // Field number:1000
  public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    /** Construct empty instance*/
    public AllianceRole() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceRole(ValvivexRoot root) : base(root) {}


    [JsonIgnore]
    public UnityAsset icon {
      get {
        if(_IsPropertyDirty(_icon, icon_id)) {
          _icon = GetDb<GameConfig>().GetUnityAssetById(icon_id);
        }

        return _icon;
      }
    }

    [JsonIgnore]
    public PerkTemplate perks {
      get {
        // Looked up again whenever _IsPropertyDirty returns true for the cached perk and perks_id.
        if(_IsPropertyDirty(_perks, perks_id)) {
          _perks = GetDb<GameConfig>().GetPerkById(perks_id);
        }

        return _perks;
      }
    }

    [JsonIgnore]
    public AllianceRole[] changeRoles {
      get {
        if(_changeRoles == null) {
          _changeRoles = GetDb<GameConfig>().GetAllianceRoleConfigsList(changeRoles_id);
        }

        return _changeRoles;
      }
    }


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 3:
          approveJoiner = _input.ReadBool();
          break;
        case 4:
          inviteJoiner = _input.ReadBool();
          break;
        case 5:
          icon_id = _input.ReadString();
          break;
        case 8:
          maxLimit = _input.ReadUint();
          break;
        case 9:
          perks_id = _input.ReadString();
          break;
        case 10:
          changeRoles_id = _input.ReadStrings();
          break;
        case 11:
          // The enum is cast straight from the stored uint, so a number with no named member still
          // loads as that raw value.
          perkModifierType = (PerkModifierType)_input.ReadUint();
          break;
        case 20:
          canChangeFlag = _input.ReadBool();
          break;
        case 21:
          canChangeSettings = _input.ReadBool();
          break;
        case 22:
          canChangeName = _input.ReadBool();
          break;
        case 23:
          kingdomRaidMode = (AllianceRoleKingdomRaidMode)_input.ReadUint();
          break;
        case 24:
          color = _input.ReadString();
          break;
        case 25:
          // warRelevance is signed, so it uses ReadIntZ here and WriteZ in Write.
          warRelevance = _input.ReadIntZ();
          break;
        case 1000:
          extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(id)) {
        _output.Write(1u, id);
      }

      if(approveJoiner) {
        _output.Write(3u, approveJoiner);
      }

      if(inviteJoiner) {
        _output.Write(4u, inviteJoiner);
      }

      if(!string.IsNullOrEmpty(icon_id)) {
        _output.Write(5u, icon_id);
      }

      if(maxLimit != 0u) {
        _output.Write(8u, maxLimit);
      }

      if(!string.IsNullOrEmpty(perks_id)) {
        _output.Write(9u, perks_id);
      }

      // changeRoles_id is handed to Write without the emptiness check the single ids get.
      _output.Write(10u, changeRoles_id);

      // Enums are written as uint and only when their numeric value is non-zero, which mirrors the
      // cast in ReadKey.
      if((int)perkModifierType != 0) {
        _output.Write(11u, (uint)perkModifierType);
      }

      if(canChangeFlag) {
        _output.Write(20u, canChangeFlag);
      }

      if(canChangeSettings) {
        _output.Write(21u, canChangeSettings);
      }

      if(canChangeName) {
        _output.Write(22u, canChangeName);
      }

      // kingdomRaidMode has no initializer, so a stream without key 23 leaves it at the enum's
      // zero value, whichever member that is.
      if((int)kingdomRaidMode != 0) {
        _output.Write(23u, (uint)kingdomRaidMode);
      }

      if(!string.IsNullOrEmpty(color)) {
        _output.Write(24u, color);
      }

      if(warRelevance != 0) {
        _output.WriteZ(25u, warRelevance);
      }

      if(extensions != null) {
        _output.Write(1000u, extensions);
      }
    }
  }
}
