/*
 * Holds one tutorial gift, an id and a list of rewards, read key by key through ReadKey and
 * written back under the same keys by Write.
 */
using SharedLogic = SA.Foundation.Utility.SharedLogic;
using SharedLogicUtility = SA.Foundation.Utility.SharedLogicUtility;
using JsonWriter = JsonFx.Json.JsonWriter;

using valvivex;

namespace com.torvinex.wolf.config
{
  public class TutorialGift : ValvivexItem 
  {
    public string id = string.Empty;
    public BaseReward[] rewards = new BaseReward[0];

    public TutorialGift() : base(null)
    {
    }

    public TutorialGift(ValvivexRoot root) : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 1:
          id = _input.ReadString();
          break;

        case 2:
          // ReadAndCreate is handed to ReadObjects as the element reader, so each reward is built
          // through BaseReward.ReadAndCreate rather than from the type alone.
          rewards = (BaseReward[]) _input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
          break;

        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      _output.Write(1, id);

      if (rewards != null)
        _output.Write(2, (ProtoItem[]) rewards);
    }


  }

}
