using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// What the alliance says of itself: its settings (join policy, motto, message of the day), its
/// flag and its standing (level, league, wars). Filled from the alliance's transfer object; the
/// settings and the flag are changed here first and then sent (UpdateAllianceSettingsCommand,
/// SetAllianceFlagCommand).
/// </summary>
public class AllianceInfo
{
	public AllianceTO.AllianceType Type;
	public string Motto = string.Empty;
	public string MotD = string.Empty;
	public DateTime MotdDate;
	public int Level;
	public int LeagueLevel;
	public int MemberCount;
	public int Honor;
	public int WarsWon;
	public int WarStreak;
	public int WarBestStreak;
	public VerificationType Verification;
	public string FactionId = string.Empty;

	readonly Alliance alliance;
	AllianceFlag flag;

	public AllianceInfo(Alliance alliance)
	{
		this.alliance = alliance;
	}

	/// <summary>
	/// Raised when the flag changes.
	/// </summary>
	public event Action FlagUpdated;

	public AllianceFlag Flag
	{
		get { return flag; }
		set {
			flag = value;
			if (FlagUpdated != null) {
				FlagUpdated();
			}
		}
	}

	public void PopulateFromTO(AllianceTO to)
	{
		Type = to.type;
		Motto = to.motto;
		MotD = to.motd;
		MotdDate = DateUtils.UnixTimeStampToDateTime(to.motdDate);
		Level = to.level;
		LeagueLevel = to.leagueLevel;
		MemberCount = to.membersCount;
		Honor = to.honor;
		WarsWon = to.warsWon;
		WarStreak = to.warStreak;
		WarBestStreak = to.warBestStreak;
		Verification = to.verification;
		FactionId = to.faction;
		// Set through the property only when it changed, so listeners rebake the emblem only then.
		if (!SameFlag(flag, to.flag)) {
			Flag = to.flag;
		}
	}

	public void PopulateToTO(AllianceTO to)
	{
		to.type = Type;
		to.motto = Motto ?? string.Empty;
		to.motd = MotD ?? string.Empty;
		to.motdDate = MotdDate == default(DateTime) ? 0L : MotdDate.DateTimeToUnixMSTimestamp();
		to.level = Level;
		to.leagueLevel = LeagueLevel;
		to.membersCount = MemberCount;
		to.honor = Honor;
		to.warsWon = WarsWon;
		to.warStreak = WarStreak;
		to.warBestStreak = WarBestStreak;
		to.verification = Verification;
		to.faction = FactionId ?? string.Empty;
		to.flag = flag;
	}

	/// <summary>
	/// Who may join, in the player's language.
	/// </summary>
	public string GetOpenCloseString()
	{
		switch (Type) {
		case AllianceTO.AllianceType.ByRequest:
			return Lang.Tran("alliance-type-byrequest", "By Request");
		case AllianceTO.AllianceType.Closed:
			return Lang.Tran("alliance-type-closed", "Closed");
		default:
			return Lang.Tran("alliance-type-open", "Open");
		}
	}

	/// <summary>
	/// The alliance's name, with the verified mark beside it when the alliance is verified.
	/// </summary>
	public void PopulateIconName(InlineIconSymbol symbol)
	{
		if (symbol == null) {
			return;
		}
		symbol.SetLeftText(alliance.Name);
		if (symbol.InternalIconSprite != null) {
			bool verified = Verification != VerificationType.NotVerified && Config.UIConfig.verifiedAllianceIcon != null;
			if (verified) {
				ResourceLoader.Instance.LoadInto(symbol.InternalIconSprite, Config.UIConfig.verifiedAllianceIcon, true);
			}
			symbol.InternalIconSprite.enabled = verified;
		}
		symbol.Reposition();
	}

	static bool SameFlag(AllianceFlag a, AllianceFlag b)
	{
		if (a == null || b == null) {
			return a == b;
		}
		return a.background_id == b.background_id && a.foreground_id == b.foreground_id && a.emblem_id == b.emblem_id;
	}
}
