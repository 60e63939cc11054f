/*
 * Holds one alliance project's settings and converts them to and from a numbered-key binary
 * stream. ReadKey handles one key at a time and overwrites only the matching field, so any key
 * missing from the stream leaves that field's initializer in place. Write leaves out a field when
 * it equals that initializer, so defaults survive a write followed by a read. Fields ending in _id
 * store identifiers. The property of the same name resolves each one through GetDb<GameConfig>()
 * and caches the object in the private field beside the id.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** <b>Config</b> Config holding data wich should be synced to all client but is not yet used*/
public class AllianceProjectTemplate : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string name = string.Empty;

    // Field number:   3
    [DefaultValue(0)]
    public int level;

    // Field number:   5
    public string[] perks_id = new string[0];
    /// <summary>
    /// Stays null until the perks property first resolves perks_id.
    /// </summary>
    PerkTemplate[] _perks;

    // Field number:   6
    [DefaultValue("")]
    public string requirement_id = string.Empty;
    RequirementTemplate _requirement;

    // Field number:   7
    [DefaultValue(null)]
    public Resource resourceRequired = null;

    // Field number:   8
    [DefaultValue("")]
    public string uiImage_id = string.Empty;
    ScalingSprite _uiImage;

    // Field number:   9
    [DefaultValue(null)]
    public MapNode mapNode = null;

    // Field number:  10
    [DefaultValue("")]
    public string description = string.Empty;

    // Field number:  11
    [DefaultValue(20)]
    public int donationChunks = 20;

    // Field number:  12
    [DefaultValue(36000)]
    public int cooldownSeconds = 36000;

    // Field number:  13
    public RewardsPerResource[] donationRewards = new RewardsPerResource[0];

    // Field number:  14
    [DefaultValue("")]
    public string prefab_id = string.Empty;
    UnityAsset _prefab;

    // Field number:  15
    [DefaultValue("")]
    public string upgradingPrefab_id = string.Empty;
    UnityAsset _upgradingPrefab;

    // Field number:  16
    [DefaultValue("")]
    public string zeroProgressPrefab_id = string.Empty;
    UnityAsset _zeroProgressPrefab;

    // Field number:  17
    [DefaultValue(1)]
    public uint famePoints = 1u;

    // Field number:  18
    [DefaultValue(false)]
    public bool mainProject;

    // Field number:  19
    [DefaultValue("")]
    public string upgradePath_id = string.Empty;
    BuildingUpgradePath _upgradePath;

    // Field number: 100
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    /** Construct empty instance*/
    public AllianceProjectTemplate() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceProjectTemplate(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Resolved only while _perks is null, so a change to perks_id after the first read is not
    /// picked up.
    /// </summary>
    [JsonIgnore]
    public PerkTemplate[] perks {
      get {
        if(_perks == null) {
          _perks = GetDb<GameConfig>().GetPerksList(perks_id);
        }

        return _perks;
      }
    }

    [JsonIgnore]
    public RequirementTemplate requirement {
      get {
        // Unlike the list above, a single reference is looked up again whenever _IsPropertyDirty
        // returns true for the cached object and the current id, not just once.
        if(_IsPropertyDirty(_requirement, requirement_id)) {
          _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
        }

        return _requirement;
      }
    }

    [JsonIgnore]
    public ScalingSprite uiImage {
      get {
        if(_IsPropertyDirty(_uiImage, uiImage_id)) {
          _uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
        }

        return _uiImage;
      }
    }

    [JsonIgnore]
    public UnityAsset prefab {
      get {
        // The three prefab properties share GetUnityAssetById, but each keeps its own id and
        // cache, so they can point at different assets.
        if(_IsPropertyDirty(_prefab, prefab_id)) {
          _prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id);
        }

        return _prefab;
      }
    }

    [JsonIgnore]
    public UnityAsset upgradingPrefab {
      get {
        if(_IsPropertyDirty(_upgradingPrefab, upgradingPrefab_id)) {
          _upgradingPrefab = GetDb<GameConfig>().GetUnityAssetById(upgradingPrefab_id);
        }

        return _upgradingPrefab;
      }
    }

    [JsonIgnore]
    public UnityAsset zeroProgressPrefab {
      get {
        if(_IsPropertyDirty(_zeroProgressPrefab, zeroProgressPrefab_id)) {
          _zeroProgressPrefab = GetDb<GameConfig>().GetUnityAssetById(zeroProgressPrefab_id);
        }

        return _zeroProgressPrefab;
      }
    }

    [JsonIgnore]
    public BuildingUpgradePath upgradePath {
      get {
        if(_IsPropertyDirty(_upgradePath, upgradePath_id)) {
          _upgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(upgradePath_id);
        }

        return _upgradePath;
      }
    }


    /// <summary>
    /// Key 4 and any key not listed fall to the default branch and are skipped, so the stream can
    /// carry fields this class does not read.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          name = _input.ReadString();
          break;
        case 3:
          // Signed ints are read with ReadIntZ and written with WriteZ, and uint famePoints uses
          // ReadUint and Write; each read must stay paired with its matching write.
          level = _input.ReadIntZ();
          break;
        case 5:
          perks_id = _input.ReadStrings();
          break;
        case 6:
          requirement_id = _input.ReadString();
          break;
        case 7:
          // A nested object is read whole; if key 7 is absent, resourceRequired stays null and
          // Write leaves it out.
          resourceRequired = (Resource) _input.ReadObject(typeof(Resource));
          break;
        case 8:
          uiImage_id = _input.ReadString();
          break;
        case 9:
          mapNode = (MapNode) _input.ReadObject(typeof(MapNode));
          break;
        case 10:
          description = _input.ReadString();
          break;
        case 11:
          // A value read here replaces the initializer; a stream without key 11 keeps 20.
          donationChunks = _input.ReadIntZ();
          break;
        case 12:
          cooldownSeconds = _input.ReadIntZ();
          break;
        case 13:
          donationRewards = (RewardsPerResource[]) _input.ReadObjects(typeof(RewardsPerResource));
          break;
        case 14:
          prefab_id = _input.ReadString();
          break;
        case 15:
          upgradingPrefab_id = _input.ReadString();
          break;
        case 16:
          zeroProgressPrefab_id = _input.ReadString();
          break;
        case 17:
          famePoints = _input.ReadUint();
          break;
        case 18:
          mainProject = _input.ReadBool();
          break;
        case 19:
          upgradePath_id = _input.ReadString();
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
    /// A field is written only when it differs from its default. For example, donationChunks 20 and
    /// cooldownSeconds 36000 are skipped and come back from the initializers on read, while
    /// donationChunks 10 is written under key 11.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(id)) {
        _output.Write(1u, id);
      }

      if(name != string.Empty) {
        _output.Write(2u, name);
      }

      if(level != 0) {
        _output.WriteZ(3u, level);
      }

      // perks_id goes to Write with no emptiness check, unlike the guarded fields around it.
      _output.Write(5u, perks_id);

      if(!string.IsNullOrEmpty(requirement_id)) {
        _output.Write(6u, requirement_id);
      }

      if(resourceRequired != null) {
        _output.Write(7u, resourceRequired);
      }

      if(!string.IsNullOrEmpty(uiImage_id)) {
        _output.Write(8u, uiImage_id);
      }

      if(mapNode != null) {
        _output.Write(9u, mapNode);
      }

      if(description != string.Empty) {
        _output.Write(10u, description);
      }

      if(donationChunks != 20) {
        _output.WriteZ(11u, donationChunks);
      }

      if(cooldownSeconds != 36000) {
        _output.WriteZ(12u, cooldownSeconds);
      }

      if(donationRewards != null) {
        _output.Write(13u, donationRewards);
      }

      if(!string.IsNullOrEmpty(prefab_id)) {
        _output.Write(14u, prefab_id);
      }

      if(!string.IsNullOrEmpty(upgradingPrefab_id)) {
        _output.Write(15u, upgradingPrefab_id);
      }

      if(!string.IsNullOrEmpty(zeroProgressPrefab_id)) {
        _output.Write(16u, zeroProgressPrefab_id);
      }

      // famePoints defaults to 1, so 0 is written explicitly while 1 is left out.
      if(famePoints != 1u) {
        _output.Write(17u, famePoints);
      }

      if(mainProject) {
        _output.Write(18u, mainProject);
      }

      if(!string.IsNullOrEmpty(upgradePath_id)) {
        _output.Write(19u, upgradePath_id);
      }

      // extensions uses key 100, apart from the template's own keys 1 to 19.
      if(extensions != null) {
        _output.Write(100u, extensions);
      }
    }
  }
}
