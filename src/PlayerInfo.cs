using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// The player's standing and markers: level and experience, the tutorial group the player was put
/// in, the personal flag, and the switches (named on/off markers that tutorials and requirements
/// set and test).
/// </summary>
public class PlayerInfo
{
	readonly HashSet<string> switches = new HashSet<string>();
	int level;

	public int TutorialGroup { get; private set; }
	public int Xp { get; private set; }
	public PersonalFlag Flag { get; private set; }

	public event Action FlagUpdated;
	public event Action LevelChanged;

	/// <summary>
	/// A switch set with send: the server is to be told. The id and the new value.
	/// </summary>
	public event Action<string, bool> SwitchSent;

	public void PopulateFromTO(ProfileTO to)
	{
		switches.Clear();
		if (to == null) {
			return;
		}
		TutorialGroup = to.tutorialGroup;
		Xp = to.xp;
		SetLevel(to.level);
		if (to.switches != null) {
			foreach (var id in to.switches) {
				if (!string.IsNullOrEmpty(id)) {
					switches.Add(id);
				}
			}
		}
		if (to.flag != null) {
			SetPersonalFlag(to.flag);
		}
	}

	public void PopulateToTO(ProfileTO to)
	{
		to.tutorialGroup = TutorialGroup;
		to.xp = Xp;
		to.level = level;
		to.switches = new List<string>(switches).ToArray();
		to.flag = Flag;
	}

	/// <summary>
	/// Experience earned here, ahead of the server. When it crosses the experience of a higher
	/// level (the config's player levels), the player reaches that level at once, is given its
	/// level-up rewards (as the server gives them) and is shown it, outside battle.
	/// </summary>
	public void AddXp(int xp)
	{
		PlayerLevel before = FindReachedLevel(Xp);
		Xp += xp;
		PlayerLevel after = FindReachedLevel(Xp);
		if (after != null && after != before && after.level > level) {
			PlayerLevel old = FindLevel(level) ?? before;
			SetLevel(after.level);
			foreach (BaseReward reward in after.levelupRewards) {
				Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
			}
			Session.Instance.Queues.QueueNonBattle(() => PlayerLevelIncreasedDialog.ShowLevelIncrease(old, after));
		}
	}

	static PlayerLevel FindLevel(int number)
	{
		return ArrayUtils.Find(Config.Shared.playerLevels, l => l.level == number);
	}

	/// <summary>
	/// The highest player level whose experience xp has reached; null when none.
	/// </summary>
	static PlayerLevel FindReachedLevel(int xp)
	{
		PlayerLevel reached = null;
		foreach (PlayerLevel playerLevel in Config.Shared.playerLevels) {
			if (playerLevel.xpRequired <= xp && (reached == null || playerLevel.level > reached.level)) {
				reached = playerLevel;
			}
		}
		return reached;
	}

	public int GetLevel()
	{
		return level;
	}

	/// <summary>
	/// The experience the player has and the experience the next level needs (the config's player
	/// levels give the experience at which each is reached). Relative to the level, both count
	/// from where the current level starts. At the top level the next is the current.
	/// </summary>
	public void GetCurrentAndNextXP(out int currentXp, out int nextXp, bool relativeToLevel)
	{
		PlayerLevel current = null;
		PlayerLevel next = null;
		foreach (PlayerLevel playerLevel in Config.Shared.playerLevels) {
			if (playerLevel.level == level) {
				current = playerLevel;
			} else if (playerLevel.level == level + 1) {
				next = playerLevel;
			}
		}
		int levelStart = relativeToLevel && current != null ? current.xpRequired : 0;
		currentXp = Xp - levelStart;
		nextXp = next != null ? next.xpRequired - levelStart : currentXp;
	}

	void SetLevel(int newLevel)
	{
		if (newLevel != level) {
			level = newLevel;
			if (LevelChanged != null) {
				LevelChanged();
			}
		}
	}

	public bool HasSwitch(string id)
	{
		return !string.IsNullOrEmpty(id) && switches.Contains(id);
	}

	public void SetSwitch(string id, bool value = true, bool send = true)
	{
		if (string.IsNullOrEmpty(id)) {
			return;
		}
		bool changed = value ? switches.Add(id) : switches.Remove(id);
		if (changed) {
			Logger.InfoCh("actions", "Switch ", id, " = ", value);
		}
		if (send && SwitchSent != null) {
			SwitchSent(id, value);
		}
	}

	/// <summary>
	/// Marks that the player has played this version of the app ("app-version-20" for 0.20.x), so
	/// tutorials about what is new in a version can tell who has seen it.
	/// </summary>
	public void SetVersionSwitch()
	{
		SetSwitch("app-version-" + AppUtils.GetSprintName(Application.version), true, false);
	}

	public void SetPersonalFlag(PersonalFlag flag)
	{
		Flag = flag;
		if (FlagUpdated != null) {
			FlagUpdated();
		}
	}

	/// <summary>
	/// How long a player's name may be: the config's limit, and never more than 24 characters.
	/// </summary>
	static int MaxNameLength
	{
		get {
			int max = Config.Shared.globals.maxPlayerName;
			return max > 0 ? Mathf.Min(max, 24) : 24;
		}
	}

	/// <summary>
	/// A name a player may go by: not blank, not too long, and each character one that name entry
	/// takes (CharUtils.ValidateNameInput, so no leading or double spaces).
	/// </summary>
	public static bool IsNameValid(string name)
	{
		if (string.IsNullOrEmpty(name) || name.Trim().Length == 0 || name.Length > MaxNameLength) {
			return false;
		}
		for (int i = 0; i < name.Length; i++) {
			if (CharUtils.ValidateNameInput(name.Substring(0, i), i, name[i]) == 0) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The name cut to the length a player's name may have; null stays null.
	/// </summary>
	public static string CropName(string name)
	{
		if (name == null || name.Length <= MaxNameLength) {
			return name;
		}
		return name.Substring(0, MaxNameLength).TrimEnd();
	}
}
