using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> The player's whole state at login, with the server's time, any newer game and language config, the news, an unfinished attack, the notifications and the battle log */
public class RespSync : ValvivexItem {

    // Field number:   1
    [DefaultValue((object)null)]
    public PlayerTO player;

    /** Server time in milliseconds */
    // Field number:   2
    [DefaultValue(0L)]
    public long serverTime;

    /** Sent only when the client's config is out of date */
    // Field number:   3
    [DefaultValue((object)null)]
    public GameConfig gameConfig;

    /** Sent only when the client's language config is out of date */
    // Field number:   4
    [DefaultValue((object)null)]
    public com.torvinex.wolf.langconfig.LangConfig langConfig;

    /** The news feed as it stands */
    // Field number:   5
    [DefaultValue((object)null)]
    public com.torvinex.wolf.newsconfig.NewsConfig newsConfig;

    /** The attack the player left unfinished, to be restored; null when there is none */
    // Field number:   6
    [DefaultValue((object)null)]
    public PlayerToAttackTO activeAttack;

    /** Notifications already seen, kept for the player's history */
    // Field number:   7
    public NotificationTO[] historicNotifications = new NotificationTO[0];

    /** Notifications that arrived while the player was away */
    // Field number:   8
    public NotificationTO[] missedNotifications = new NotificationTO[0];

    /** The player's battle log: the latest attacks on the player's base */
    // Field number:   170
    public BattleResultTO[] recentDefences = new BattleResultTO[0];

    /** The player's battle log: the player's latest attacks */
    // Field number:   171
    public BattleResultTO[] recentAttacks = new BattleResultTO[0];


    /** Construct empty instance*/
    public RespSync() : base(null) {}

    /** Construct instance with root pointer */
    public RespSync(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
          break;
        case 2:
          serverTime = _input.ReadLongZ();
          break;
        case 3:
          gameConfig = (GameConfig)_input.ReadObject(typeof(GameConfig));
          break;
        case 4:
          langConfig = (com.torvinex.wolf.langconfig.LangConfig)_input.ReadObject(typeof(com.torvinex.wolf.langconfig.LangConfig));
          break;
        case 5:
          newsConfig = (com.torvinex.wolf.newsconfig.NewsConfig)_input.ReadObject(typeof(com.torvinex.wolf.newsconfig.NewsConfig));
          break;
        case 6:
          activeAttack = (PlayerToAttackTO)_input.ReadObject(typeof(PlayerToAttackTO));
          break;
        case 7:
          historicNotifications = (NotificationTO[])_input.ReadObjects(typeof(NotificationTO));
          break;
        case 8:
          missedNotifications = (NotificationTO[])_input.ReadObjects(typeof(NotificationTO));
          break;
        case 170:
          recentDefences = (BattleResultTO[])_input.ReadObjects(typeof(BattleResultTO));
          break;
        case 171:
          recentAttacks = (BattleResultTO[])_input.ReadObjects(typeof(BattleResultTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(player != null) {
        _output.Write(1u, player);
      }

      if(serverTime != 0) {
        _output.WriteZ(2u, serverTime);
      }

      if(gameConfig != null) {
        _output.Write(3u, gameConfig);
      }

      if(langConfig != null) {
        _output.Write(4u, langConfig);
      }

      if(newsConfig != null) {
        _output.Write(5u, newsConfig);
      }

      if(activeAttack != null) {
        _output.Write(6u, activeAttack);
      }

      if(historicNotifications != null) {
        _output.Write(7u, historicNotifications);
      }

      if(missedNotifications != null) {
        _output.Write(8u, missedNotifications);
      }

      if(recentDefences != null) {
        _output.Write(170u, recentDefences);
      }

      if(recentAttacks != null) {
        _output.Write(171u, recentAttacks);
      }
    }
  }
}
