/*
 * Holds the display settings for one troop type and converts them to and from a keyed binary form.
 * ReadKey is called with one field key at a time and stores the decoded value in the matching
 * public field. Write emits each field under the same key, in most cases only when it differs from
 * the value in its initializer and DefaultValue attribute. The deathRemovalOverlay property turns
 * the stored deathRemovalOverlay_id into a UnityAsset through the GameConfig database and caches
 * it in a private field.
 */
using System.ComponentModel;
using SharedLogic = SA.Foundation.Utility.SharedLogic;
using SharedLogicUtility = SA.Foundation.Utility.SharedLogicUtility;
using JsonWriter = JsonFx.Json.JsonWriter;

using valvivex;

namespace com.torvinex.wolf.config
{
  public class TroopView : ValvivexItem 
  {
    [DefaultValue(0)]
    public int transitionPriority;
    [DefaultValue(false)]
    public bool forceTransition;
    [DefaultValue(0f)]
    public float healthBarOffset;
    [DefaultValue(0f)]
    public float deathRemovalDelay;
    /// <summary>
    /// Cache behind the deathRemovalOverlay property; it is never written out, only
    /// deathRemovalOverlay_id is.
    /// </summary>
    private UnityAsset _deathRemovalOverlay;
    [DefaultValue("")]
    public string id = string.Empty;
    [DefaultValue(1f)]
    public float scaleFactor = 1f;
    [DefaultValue(1f)]
    public float walkPlaybackSpeedBattle = 1f;
    [DefaultValue(1f)]
    public float transitionLength = 1f;
    [DefaultValue(1f)]
    public float maxPendingTime = 1f;
    /// <summary>
    /// Has no DefaultValue attribute, and Write emits it under key 8 on every call, even when it
    /// holds no elements.
    /// </summary>
    public int[] maxInHomeCanvas = new int[0];
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    [DefaultValue(1f)]
    public float healthBarSize = 1f;
    [DefaultValue(true)]
    public bool useBatching = true;
    [DefaultValue("")]
    public string deathRemovalOverlay_id = string.Empty;
    [DefaultValue(0.5f)]
    public float walkPlaybackSpeedCanvas = 0.5f;
    [DefaultValue(0.5f)]
    public float walkMoveMultiplierCanvas = 0.5f;
    [DefaultValue("")]
    public string walkSFX = string.Empty;

    public TroopView() : base(null)
    {
    }

    public TroopView(ValvivexRoot root) : base(root)
    {
    }

    /// <summary>
    /// JsonIgnore keeps the resolved asset out of JSON output. The lookup by id runs only when
    /// _IsPropertyDirty reports true for the cached asset and the current id; otherwise the cached
    /// instance is returned unchanged.
    /// </summary>
    [JsonFx.Json.JsonIgnore]
    public UnityAsset deathRemovalOverlay { get { if (_IsPropertyDirty(_deathRemovalOverlay, deathRemovalOverlay_id)) _deathRemovalOverlay = GetDb<GameConfig>().GetUnityAssetById(deathRemovalOverlay_id); return _deathRemovalOverlay; } }

    /// <summary>
    /// Each key number must match the one Write uses for the same field. Integers are read with the
    /// Z variants to pair with WriteZ. Keys with no case, such as 9, fall to default and are
    /// skipped.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 1:
          id = _input.ReadString();
          break;

        case 2:
          scaleFactor = _input.ReadFloat();
          break;

        case 3:
          walkPlaybackSpeedBattle = _input.ReadFloat();
          break;

        case 4:
          transitionPriority = _input.ReadIntZ();
          break;

        case 5:
          transitionLength = _input.ReadFloat();
          break;

        case 6:
          maxPendingTime = _input.ReadFloat();
          break;

        case 7:
          forceTransition = _input.ReadBool();
          break;

        case 8:
          maxInHomeCanvas = _input.ReadIntsZ();
          break;

        case 10:
          extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
          break;

        case 11:
          healthBarOffset = _input.ReadFloat();
          break;

        case 12:
          healthBarSize = _input.ReadFloat();
          break;

        case 13:
          useBatching = _input.ReadBool();
          break;

        case 14:
          deathRemovalDelay = _input.ReadFloat();
          break;

        case 15:
          deathRemovalOverlay_id = _input.ReadString();
          break;

        case 16:
          walkPlaybackSpeedCanvas = _input.ReadFloat();
          break;

        case 17:
          walkMoveMultiplierCanvas = _input.ReadFloat();
          break;

        case 18:
          walkSFX = _input.ReadString();
          break;

        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// Leaving out default-valued fields means a reader keeps the initializer value, so a default
    /// changed here must also change in the initializer and the DefaultValue attribute. For
    /// example, a scaleFactor of 1f writes nothing, while 1.5f writes key 2.
    /// </summary>
    public override void Write(ProtoOutput _output)
    {
      if (!string.IsNullOrEmpty(id))
        _output.Write(1, id);

      // Floats are compared exactly, so 1.0000001f counts as different from 1f and is written.
      if (scaleFactor != 1.0f)
        _output.Write(2, scaleFactor);

      if (walkPlaybackSpeedBattle != 1.0f)
        _output.Write(3, walkPlaybackSpeedBattle);

      if (transitionPriority != 0)
        _output.WriteZ(4, transitionPriority);

      if (transitionLength != 1.0f)
        _output.Write(5, transitionLength);

      if (maxPendingTime != 1.0f)
        _output.Write(6, maxPendingTime);

      if (forceTransition)
        _output.Write(7, forceTransition);

      _output.WriteZ(8, maxInHomeCanvas);

      if (extensions != null)
        _output.Write(10, (ProtoItem[]) extensions);

      if (healthBarOffset != 0.0f)
        _output.Write(11, healthBarOffset);

      if (healthBarSize != 1.0f)
        _output.Write(12, healthBarSize);

      if (useBatching != true)
        _output.Write(13, useBatching);

      if (deathRemovalDelay != 0.0f)
        _output.Write(14, deathRemovalDelay);

      if (!string.IsNullOrEmpty(deathRemovalOverlay_id))
        _output.Write(15, deathRemovalOverlay_id);

      if (walkPlaybackSpeedCanvas != 0.5f)
        _output.Write(16, walkPlaybackSpeedCanvas);

      if (walkMoveMultiplierCanvas != 0.5f)
        _output.Write(17, walkMoveMultiplierCanvas);

      if (!string.IsNullOrEmpty(walkSFX))
        _output.Write(18, walkSFX);
    }



  }

}
