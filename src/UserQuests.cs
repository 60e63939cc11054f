using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player's quests. Quest progress follows the player's stats and switches, so the quests are
/// told before a stat changes (PreStateChange) and look again once in the next frame (Update),
/// however many stats changed in between. The quests the player has claimed are kept with the
/// profile.
/// </summary>
public class UserQuests : PlayerComponent
{
	bool stateChanged;

	readonly List<CompletedQuestTO> completed = new List<CompletedQuestTO>();

	/// <summary>
	/// Raised in the frame after the player's state changed.
	/// </summary>
	public event Action StateChanged;

	public void PreStateChange()
	{
		stateChanged = true;
	}

	public void Update()
	{
		if (!stateChanged) {
			return;
		}
		stateChanged = false;
		if (StateChanged != null) {
			StateChanged();
		}
	}

	public override void PopulateFromTO(PlayerTO to)
	{
		completed.Clear();
		if (to.completedQuests != null) {
			completed.AddRange(to.completedQuests);
		}
	}

	public override void PopulateToTO(PlayerTO to)
	{
		to.completedQuests = completed.ToArray();
	}

	/// <summary>
	/// Records the quest as claimed; the player's state changed.
	/// </summary>
	public void AddCompletedQuest(CompletedQuestTO quest)
	{
		PreStateChange();
		completed.RemoveAll(q => q.id == quest.id);
		completed.Add(quest);
	}

	public QuestStatus GetQuestStatus(string questId)
	{
		return GetQuestStatus(Config.Shared.GetQuestById(questId));
	}

	public QuestStatus GetQuestStatus(QuestTemplate template)
	{
		return new QuestStatus(template, (UserProfile)Profile, completed.Exists(q => q.id == template.id));
	}

	/// <summary>
	/// The quests whose reward is waiting to be claimed.
	/// </summary>
	public int GetNumberOfClaimableQuests()
	{
		int count = 0;
		foreach (QuestTemplate quest in Config.Shared.quests) {
			if (GetQuestStatus(quest).CanComplete()) {
				count++;
			}
		}
		return count;
	}
}
