using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** Class holding an array of actions */
public class ActionItem : ValvivexItem {

    /** ID of a requirement */
    // Field number:   1
    [DefaultValue("")]
    public string requirement_id = string.Empty;
    /// <summary>
    /// Cached lookup for requirement_id; refreshed whenever _IsPropertyDirty reports it no longer
    /// matches the id.
    /// </summary>
    private RequirementTemplate _requirement;

    /** Sequential actions being executed */
    // Field number:   2
    public BaseAction[] actions = new BaseAction[0];

    /** Should the requirement be negated */
    // Field number:   3
    [DefaultValue(false)]
    public bool negateRequirement;

    /** List of IDs of Multiple-Requirement-Templates' */
    // Field number:   4
    public string[] requirementList_id = new string[0];
    /// <summary>
    /// Filled once on first access and never refreshed, so later changes to requirementList_id are
    /// not picked up.
    /// </summary>
    RequirementTemplate[] _requirementList;


    /** Construct empty instance*/
    public ActionItem() : base(null) {}

    /** Construct instance with root pointer */
    public ActionItem(ValvivexRoot root) : base(root) {}


    /** Requirement to be fulfilled in order to execute the actions */
    [JsonIgnore]
    public RequirementTemplate requirement {
      get {
        // Re-resolves only when the cache is stale for the current id, so reading the property
        // repeatedly costs one lookup.
        if(_IsPropertyDirty(_requirement, requirement_id)) {
          _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
        }

        return _requirement;
      }
    }
    /** List of Multiple-Requirement-Templates' */
    [JsonIgnore]
    public RequirementTemplate[] requirementList {
      get {
        // Null is the only trigger: once resolved, the array stays even if requirementList_id is
        // replaced.
        if(_requirementList == null) {
          _requirementList = GetDb<GameConfig>().GetRequirementsList(requirementList_id);
        }

        return _requirementList;
      }
    }


    /// <summary>
    /// Unknown keys are skipped so data carrying newer field numbers still loads.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          requirement_id = _input.ReadString();
          break;
        case 2:
          // Each element is built through BaseAction.ReadAndCreate rather than a plain type, so
          // the stream can yield concrete action subclasses.
          actions = (BaseAction[]) _input.ReadObjects(typeof(BaseAction), new System.Func<ProtoInput, object>(BaseAction.ReadAndCreate));
          break;
        case 3:
          negateRequirement = _input.ReadBool();
          break;
        case 4:
          requirementList_id = _input.ReadStrings();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// Fields equal to their defaults are left out; a reader falls back to the field initialisers
    /// for anything absent.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(requirement_id)) {
        _output.Write(1u, requirement_id);
      }

      if(actions != null) {
        _output.Write(2u, actions);
      }

      if(negateRequirement) {
        _output.Write(3u, negateRequirement);
      }

      // Written unconditionally, unlike the other fields; what an empty or null array produces is
      // up to ProtoOutput.
      _output.Write(4u, requirementList_id);
    }
  }
}
