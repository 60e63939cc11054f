using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One troop the player owns and its progress */
public class TroopLevelTO : ValvivexItem {

    /** Id of the troop template at its current level */
    // Field number:   1
    [DefaultValue("")]
    public string troopId = string.Empty;

    // Field number:   2
    [DefaultValue(0)]
    public int xp;

    // Field number:   3
    [DefaultValue(0)]
    public int techniqueLevel;

    /** Steps made towards the next technique level */
    // Field number:   4
    [DefaultValue(0)]
    public int techniqueStep;

    /** Entity id of the building the troop is posted to; 0 for none */
    // Field number:   5
    [DefaultValue(0)]
    public int assignedBuildingId;

    // Field number:   6
    [DefaultValue("")]
    public string assignedMissionId = string.Empty;

    /** Server time in milliseconds when the troop was unlocked */
    // Field number:   7
    [DefaultValue(0L)]
    public long unlockedTime;

    /** Server time in milliseconds when the running workshop upgrade began; 0 for none */
    // Field number:   8
    [DefaultValue(0L)]
    public long upgradeStageStartTime;

    /** Spark chunks the troop holds, to spend on technique upgrades */
    // Field number:   9
    [DefaultValue(0)]
    public int sparkChunkCount;


    /** Construct empty instance*/
    public TroopLevelTO() : base(null) {}

    /** Construct instance with root pointer */
    public TroopLevelTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          troopId = _input.ReadString();
          break;
        case 2:
          xp = _input.ReadIntZ();
          break;
        case 3:
          techniqueLevel = _input.ReadIntZ();
          break;
        case 4:
          techniqueStep = _input.ReadIntZ();
          break;
        case 5:
          assignedBuildingId = _input.ReadIntZ();
          break;
        case 6:
          assignedMissionId = _input.ReadString();
          break;
        case 7:
          unlockedTime = _input.ReadLongZ();
          break;
        case 8:
          upgradeStageStartTime = _input.ReadLongZ();
          break;
        case 9:
          sparkChunkCount = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(troopId)) {
        _output.Write(1u, troopId);
      }

      if(xp != 0) {
        _output.WriteZ(2u, xp);
      }

      if(techniqueLevel != 0) {
        _output.WriteZ(3u, techniqueLevel);
      }

      if(techniqueStep != 0) {
        _output.WriteZ(4u, techniqueStep);
      }

      if(assignedBuildingId != 0) {
        _output.WriteZ(5u, assignedBuildingId);
      }

      if(!string.IsNullOrEmpty(assignedMissionId)) {
        _output.Write(6u, assignedMissionId);
      }

      if(unlockedTime != 0L) {
        _output.WriteZ(7u, unlockedTime);
      }

      if(upgradeStageStartTime != 0L) {
        _output.WriteZ(8u, upgradeStageStartTime);
      }

      if(sparkChunkCount != 0) {
        _output.WriteZ(9u, sparkChunkCount);
      }
    }
  }
}
