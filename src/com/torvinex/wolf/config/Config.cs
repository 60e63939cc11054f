/*
 * Config types here are reward variants and a battle boost definition that serialize to and from a
 * keyed binary stream through valvivex ProtoInput and ProtoOutput. Each reward subclass writes the
 * BaseReward fields first and then nests its own fields in one sub-object under a tag unique to
 * the class: 12, 10, 9 or 21. On reading, that tag switches the reward into its nested mode so the
 * inner keys map to subclass fields. BattleBoost is flat: every field has its own key and no
 * nesting is used. Fields holding ids also expose lazily resolved objects from GameConfig.
 */
namespace com.torvinex.wolf.config{
  /// <summary>
  /// Reward granting name changes; its count lives in the nested block under tag 12.
  /// </summary>
  [System.Serializable]
  public class PlayerNameChangeReward : BaseReward{
    /// <summary>
    /// Only written when nonzero, so a reader that sees no key 1 keeps this default of 0.
    /// </summary>
    [System.ComponentModel.DefaultValue(0)]
    public int changes=0;
    
    public PlayerNameChangeReward()
    {
    }
    
    public PlayerNameChangeReward(valvivex.ValvivexRoot root):base(root)
    {
    }
    
    /// <summary>
    /// True only while this object's own nested block is being read or written; it decides whether
    /// keys mean subclass fields or base fields.
    /// </summary>
    bool _wbase=false;
    /// <summary>
    /// With the flag clear, key 12 opens the nested block and every other key goes to BaseReward;
    /// with it set, key 1 is read and other inner keys fall back to the base.
    /// </summary>
    protected override void ReadKey(int _key, valvivex.ProtoInput _input){
      if(_wbase){
        switch(_key){
          case 1: // changes
            changes=_input.ReadIntZ();
            break;
          default:
            base.ReadKey(_key, _input);
            break;
        }
      }
      else if(_key==12)
      {
        // Set before ReadObject(this) so the keys read inside the nested block take the subclass
        // branch above, and cleared afterward so later outer keys go back to the base.
        _wbase=true;
        _input.ReadObject(this);
        _wbase=false;
      }
      else
      {
        base.ReadKey(_key,_input);
      }
    }
    
    /// <summary>
    /// First call writes the base fields, then writes this object again as a nested value under 12
    /// with the flag set, which routes to the else branch to emit only the subclass fields.
    /// </summary>
    public override void Write(valvivex.ProtoOutput _output){
      if(!_wbase){
        base.Write(_output);
        _wbase=true;
        _output.Write(12,this);
        _wbase=false;
      }
      else
      {
      if(changes!=0)
        _output.WriteZ(1,changes);
      }
    }
  }
}
namespace com.torvinex.wolf.config{
  /// <summary>
  /// Reward granting a chest, stored in the nested block under tag 10 as a chest id and a quantity.
  /// </summary>
  [System.Serializable]
  public class ChestReward : BaseReward{
    private ClientChestTemplate _chestId;
    /// <summary>
    /// Resolved from chestId_id through GameConfig when _IsPropertyDirty reports the cached value
    /// as stale for the current id; otherwise the cached object is returned.
    /// </summary>
    [JsonFx.Json.JsonIgnore]
    public ClientChestTemplate chestId{ get { if(_IsPropertyDirty(_chestId, chestId_id)){ _chestId=GetDb<config.GameConfig>().GetClientChestById(chestId_id); } return _chestId;} }
    [System.ComponentModel.DefaultValue("")]
    public string chestId_id=string.Empty;
    /// <summary>
    /// The default is 1, not 0: a quantity of 3 is written as key 2 inside block 10, while a
    /// quantity of 1 is omitted and restored from this default on read.
    /// </summary>
    [System.ComponentModel.DefaultValue(1)]
    public int quantity=1;
    
    public ChestReward()
    {
    }
    
    public ChestReward(valvivex.ValvivexRoot root):base(root)
    {
    }
    
    bool _wbase=false;
    protected override void ReadKey(int _key, valvivex.ProtoInput _input){
      if(_wbase){
        switch(_key){
          case 1: // chestId_id
            chestId_id=_input.ReadString();
            break;
          case 2: // quantity
            quantity=_input.ReadIntZ();
            break;
          default:
            base.ReadKey(_key, _input);
            break;
        }
      }
      else if(_key==10)
      {
        // Same flag-guarded nested read as the other rewards, keyed on 10 for this class.
        _wbase=true;
        _input.ReadObject(this);
        _wbase=false;
      }
      else
      {
        base.ReadKey(_key,_input);
      }
    }
    
    public override void Write(valvivex.ProtoOutput _output){
      if(!_wbase){
        base.Write(_output);
        _wbase=true;
        _output.Write(10,this);
        _wbase=false;
      }
      else
      {
      if(!string.IsNullOrEmpty(chestId_id))
        _output.Write(1,chestId_id);
      if(quantity!=1)
        _output.WriteZ(2,quantity);
      }
    }
  }
}
namespace com.torvinex.wolf.config{
  /// <summary>
  /// Reward for a league level, nested under tag 9 with the level as key 1.
  /// </summary>
  [System.Serializable]
  public class LeagueLevelReward : BaseReward{
    [System.ComponentModel.DefaultValue(0)]
    public int level=0;
    
    public LeagueLevelReward()
    {
    }
    
    public LeagueLevelReward(valvivex.ValvivexRoot root):base(root)
    {
    }
    
    bool _wbase=false;
    protected override void ReadKey(int _key, valvivex.ProtoInput _input){
      if(_wbase){
        switch(_key){
          case 1: // level
            level=_input.ReadIntZ();
            break;
          default:
            base.ReadKey(_key, _input);
            break;
        }
      }
      else if(_key==9)
      {
        _wbase=true;
        _input.ReadObject(this);
        _wbase=false;
      }
      else
      {
        base.ReadKey(_key,_input);
      }
    }
    
    public override void Write(valvivex.ProtoOutput _output){
      if(!_wbase){
        base.Write(_output);
        _wbase=true;
        _output.Write(9,this);
        _wbase=false;
      }
      else
      {
      if(level!=0)
        _output.WriteZ(1,level);
      }
    }
  }
}
namespace com.torvinex.wolf.config{
  /// <summary>
  /// Reward unlocking a troop upgrade path, nested under tag 21.
  /// </summary>
  [System.Serializable]
  public class TroopUnlockReward : BaseReward{
    private TroopUpgradePath _troopUpgradePath;
    [JsonFx.Json.JsonIgnore]
    public TroopUpgradePath troopUpgradePath{ get { if(_IsPropertyDirty(_troopUpgradePath, troopUpgradePath_id)){ _troopUpgradePath=GetDb<config.GameConfig>().GetTroopUpgradePathById(troopUpgradePath_id); } return _troopUpgradePath;} }
    [System.ComponentModel.DefaultValue("")]
    public string troopUpgradePath_id=string.Empty;
    
    public TroopUnlockReward()
    {
    }
    
    public TroopUnlockReward(valvivex.ValvivexRoot root):base(root)
    {
    }
    
    bool _wbase=false;
    protected override void ReadKey(int _key, valvivex.ProtoInput _input){
      if(_wbase){
        switch(_key){
          // Inside block 21 the path id uses key 2, and any other inner key, key 1 included, goes
          // to BaseReward.
          case 2: // troopUpgradePath_id
            troopUpgradePath_id=_input.ReadString();
            break;
          default:
            base.ReadKey(_key, _input);
            break;
        }
      }
      else if(_key==21)
      {
        _wbase=true;
        _input.ReadObject(this);
        _wbase=false;
      }
      else
      {
        base.ReadKey(_key,_input);
      }
    }
    
    public override void Write(valvivex.ProtoOutput _output){
      if(!_wbase){
        base.Write(_output);
        _wbase=true;
        _output.Write(21,this);
        _wbase=false;
      }
      else
      {
      // Empty and null ids are both omitted, so either one reads back as string.Empty.
      if(!string.IsNullOrEmpty(troopUpgradePath_id))
        _output.Write(2,troopUpgradePath_id);
      }
    }
  }
}
namespace com.torvinex.wolf.config{
  /// <summary>
  /// Standalone battle boost definition read and written as a flat list of keys; it has no base
  /// fields and no _wbase flag.
  /// </summary>
  [System.Serializable]
  public class BattleBoost : valvivex.ValvivexItem{
    private UnityAsset _image;
    [JsonFx.Json.JsonIgnore]
    public UnityAsset image{ get { if(_IsPropertyDirty(_image, image_id)){ _image=GetDb<config.GameConfig>().GetUnityAssetById(image_id); } return _image;} }
    private ScalingSprite _uiImage;
    [JsonFx.Json.JsonIgnore]
    public ScalingSprite uiImage{ get { if(_IsPropertyDirty(_uiImage, uiImage_id)){ _uiImage=GetDb<config.GameConfig>().GetScalingSpriteById(uiImage_id); } return _uiImage;} }
    private AbilityTemplate _ability;
    [JsonFx.Json.JsonIgnore]
    public AbilityTemplate ability{ get { if(_IsPropertyDirty(_ability, ability_id)){ _ability=GetDb<config.GameConfig>().GetAbilityById(ability_id); } return _ability;} }
    [System.ComponentModel.DefaultValue("")]
    public string id=string.Empty;
    [System.ComponentModel.DefaultValue(0)]
    public int rarity=0;
    [System.ComponentModel.DefaultValue("")]
    public string name=string.Empty;
    [System.ComponentModel.DefaultValue("")]
    public string description=string.Empty;
    [System.ComponentModel.DefaultValue("")]
    public string image_id=string.Empty;
    [System.ComponentModel.DefaultValue("")]
    public string uiImage_id=string.Empty;
    [System.ComponentModel.DefaultValue("")]
    public string ability_id=string.Empty;
    /// <summary>
    /// Starts as an empty array rather than null, so by default it passes the null check in Write
    /// and is written under key 100 even with no entries.
    /// </summary>
    public valvivex.StringKeyStringValuePair[] extensions=new valvivex.StringKeyStringValuePair[0];
    
    /// <summary>
    /// Passes a null root to the base item; the other constructor supplies one.
    /// </summary>
    public BattleBoost():base(null)
    {
    }
    
    public BattleBoost(valvivex.ValvivexRoot root):base(root)
    {
    }
    
    protected override void ReadKey(int _key, valvivex.ProtoInput _input){
        switch(_key){
          case 1: // id
            id=_input.ReadString();
            break;
          case 2: // rarity
            rarity=_input.ReadIntZ();
            break;
          case 3: // name
            name=_input.ReadString();
            break;
          case 4: // description
            description=_input.ReadString();
            break;
          case 8: // image_id
            image_id=_input.ReadString();
            break;
          case 9: // uiImage_id
            uiImage_id=_input.ReadString();
            break;
          case 10: // ability_id
            ability_id=_input.ReadString();
            break;
          case 100: // extensions
            extensions=(valvivex.StringKeyStringValuePair[])_input.ReadObjects(typeof(valvivex.StringKeyStringValuePair));
            break;
          default:
            // Unrecognized keys are skipped instead of failing, so streams with extra keys still
            // load.
            _input.Skip();
            break;
        }
    }
    
    public override void Write(valvivex.ProtoOutput _output){
      // Each value is written only when it differs from its declared default, which keeps the
      // output compact and lets ReadKey leave defaults untouched.
      if(!string.IsNullOrEmpty(id))
        _output.Write(1,id);
      if(rarity!=0)
        _output.WriteZ(2,rarity);
      if(name!=string.Empty)
        _output.Write(3,name);
      if(description!=string.Empty)
        _output.Write(4,description);
      if(!string.IsNullOrEmpty(image_id))
        _output.Write(8,image_id);
      if(!string.IsNullOrEmpty(uiImage_id))
        _output.Write(9,uiImage_id);
      if(!string.IsNullOrEmpty(ability_id))
        _output.Write(10,ability_id);
      if(extensions!=null)
        _output.Write(100,extensions);
    }
  }
}
