using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> The player's (or the player's alliance's) state in one contest: its stage, the stage's times and the standings */
public class ContestTO : ValvivexItem {

    /** Id of the contest's ContestTemplate; empty while the player takes no part */
    // Field number:   1
    [DefaultValue("")]
    public string contestId = string.Empty;

    // Field number:   2
    [DefaultValue(ContestType.ContestTypeUnknown)]
    public ContestType type;

    // Field number:   3
    [DefaultValue(ContestStageType.ContestStageUnknown)]
    public ContestStageType stage;

    /** Server time in milliseconds when the stage began */
    // Field number:   4
    [DefaultValue(0L)]
    public long stageStartTime;

    /** Server time in milliseconds when the stage ends; 0 when it has no end */
    // Field number:   5
    [DefaultValue(0L)]
    public long stageEndTime;

    /** Kingdom league: the fixture day, from 0. Elite mode: the day of service, from 1 */
    // Field number:   6
    [DefaultValue(0)]
    public int round;

    /** War: each alliance's side */
    // Field number:   7
    public WarProgressItemTO[] warProgress = new WarProgressItemTO[0];

    /** Kingdom league: the standings */
    // Field number:   8
    public KLProgressItemTO[] klProgress = new KLProgressItemTO[0];

    /** Kingdom league: the matches of each day */
    // Field number:   9
    public FixtureListTO[] fixtures = new FixtureListTO[0];

    /** Personal tournament: the standings */
    // Field number:  10
    public PTProgressItemTO[] ptProgress = new PTProgressItemTO[0];

    /** Elite mode: the longest service, in days */
    // Field number:  11
    [DefaultValue(0)]
    public int bestStreak;


    /** Construct empty instance*/
    public ContestTO() : base(null) {}

    /** Construct instance with root pointer */
    public ContestTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          contestId = _input.ReadString();
          break;
        case 2:
          type = (ContestType)_input.ReadUint();
          break;
        case 3:
          stage = (ContestStageType)_input.ReadUint();
          break;
        case 4:
          stageStartTime = _input.ReadLongZ();
          break;
        case 5:
          stageEndTime = _input.ReadLongZ();
          break;
        case 6:
          round = _input.ReadIntZ();
          break;
        case 7:
          warProgress = (WarProgressItemTO[])_input.ReadObjects(typeof(WarProgressItemTO));
          break;
        case 8:
          klProgress = (KLProgressItemTO[])_input.ReadObjects(typeof(KLProgressItemTO));
          break;
        case 9:
          fixtures = (FixtureListTO[])_input.ReadObjects(typeof(FixtureListTO));
          break;
        case 10:
          ptProgress = (PTProgressItemTO[])_input.ReadObjects(typeof(PTProgressItemTO));
          break;
        case 11:
          bestStreak = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(contestId)) {
        _output.Write(1u, contestId);
      }

      if((int)type != 0) {
        _output.Write(2u, (uint)type);
      }

      if((int)stage != 0) {
        _output.Write(3u, (uint)stage);
      }

      if(stageStartTime != 0L) {
        _output.WriteZ(4u, stageStartTime);
      }

      if(stageEndTime != 0L) {
        _output.WriteZ(5u, stageEndTime);
      }

      if(round != 0) {
        _output.WriteZ(6u, round);
      }

      if(warProgress != null) {
        _output.Write(7u, warProgress);
      }

      if(klProgress != null) {
        _output.Write(8u, klProgress);
      }

      if(fixtures != null) {
        _output.Write(9u, fixtures);
      }

      if(ptProgress != null) {
        _output.Write(10u, ptProgress);
      }

      if(bestStreak != 0) {
        _output.WriteZ(11u, bestStreak);
      }
    }
  }
}
