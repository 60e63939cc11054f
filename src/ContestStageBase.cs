using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// The stage a contest is in for the player, and what the player can do in it. Each stage of a
/// contest is its own handler: when the server moves the contest on, UserContests makes the next
/// stage's handler and this one announces it through TransitionedOut. While the stage stays the
/// same its data is refreshed in place (Changed).
/// </summary>
public abstract class ContestStageBase
{
	/// <summary>
	/// Seconds between two nudges of the server about a stage that has run out.
	/// </summary>
	const double NudgeIntervalSeconds = 5;

	DateTime lastNudge = DateTime.MinValue;

	protected ContestStageBase(UserContests contests, ContestTO to)
	{
		Contests = contests;
		To = to;
	}

	/// <summary>
	/// Raised with the handler of the next stage when the contest leaves this one.
	/// </summary>
	public event Action<ContestStageBase> TransitionedOut;

	/// <summary>
	/// Raised when the stage's data has been refreshed.
	/// </summary>
	public event Action Changed;

	public UserContests Contests { get; private set; }

	/// <summary>
	/// The server's state of the contest; null while the player takes no part in one.
	/// </summary>
	public ContestTO To { get; private set; }

	public abstract ContestType Type { get; }

	public abstract ContestStageType StageType { get; }

	/// <summary>
	/// Whether the player has looked at the contest since it reached this stage.
	/// </summary>
	public bool UserHaveSeen { get; set; }

	/// <summary>
	/// The contest the player takes part in; null in the None stage.
	/// </summary>
	public ContestTemplate ContestTemplate
	{
		get { return To == null || string.IsNullOrEmpty(To.contestId) ? null : Config.Shared.GetContestById(To.contestId); }
	}

	/// <summary>
	/// The current stage's entry in the contest's template.
	/// </summary>
	public virtual ContestStage StageTemplate
	{
		get { return FindStage(StageType); }
	}

	/// <summary>
	/// When the stage began, on the server's clock (UTC).
	/// </summary>
	public DateTime StartTime
	{
		get { return To == null || To.stageStartTime == 0 ? DateTime.MinValue : DateUtils.UnixTimeStampToDateTime(To.stageStartTime); }
	}

	/// <summary>
	/// When the stage ends, on the server's clock (UTC); DateTime.MaxValue for a stage with no end.
	/// </summary>
	public DateTime EndTime
	{
		get { return To == null || To.stageEndTime == 0 ? DateTime.MaxValue : DateUtils.UnixTimeStampToDateTime(To.stageEndTime); }
	}

	/// <summary>
	/// Whether the stage is moved on by the server at its end time, so a client that sees it run out
	/// may nudge the server for the next one.
	/// </summary>
	public bool CanBeNudged
	{
		get { return EndTime != DateTime.MaxValue; }
	}

	/// <summary>
	/// Time left in the stage; negative once it has run out, zero for a stage with no end.
	/// </summary>
	public TimeSpan GetTimeToExpire()
	{
		if (EndTime == DateTime.MaxValue) {
			return TimeSpan.Zero;
		}
		return EndTime - ServerTime.Instance.GetCurrentTime();
	}

	/// <summary>
	/// Time since the stage began; zero when the start is not known.
	/// </summary>
	public TimeSpan GetTimeSince()
	{
		if (StartTime == DateTime.MinValue) {
			return TimeSpan.Zero;
		}
		return ServerTime.Instance.GetCurrentTime() - StartTime;
	}

	/// <summary>
	/// Once the stage has run out, asks the server for the contest's next stage; at most once every
	/// few seconds. True when a request was queued.
	/// </summary>
	public bool TryNudgeForNextStage()
	{
		if (GetTimeToExpire().TotalMilliseconds >= 0 || !CanBeNudged) {
			return false;
		}
		DateTime now = DateTime.UtcNow;
		if ((now - lastNudge).TotalSeconds < NudgeIntervalSeconds) {
			return false;
		}
		lastNudge = now;
		comms.GetContestsCommand.CreateAndEnqueue();
		return true;
	}

	/// <summary>
	/// The stage of the given type in the contest's template, or in the template of the contest
	/// that can be entered next when the player takes part in none; null when there is none.
	/// </summary>
	public ContestStage FindStage(ContestStageType type)
	{
		ContestTemplate template = ContestTemplate ?? FindAvailableContest();
		if (template == null || template.stages == null) {
			return null;
		}
		return ArrayUtils.Find(template.stages, s => s.type == type);
	}

	/// <summary>
	/// The first contest of this kind in the config, which the player may enter; null when there is
	/// none.
	/// </summary>
	public ContestTemplate FindAvailableContest()
	{
		ContestTemplate[] contests = Config.Shared.contests;
		if (contests == null) {
			return null;
		}
		return ArrayUtils.Find(contests, c => c.type == Type);
	}

	/// <summary>
	/// True in the stages where the player takes part: waiting, before, during and after.
	/// </summary>
	public bool IsWaitingActiveOrPost()
	{
		switch (StageType) {
		case ContestStageType.ContestStageWaiting:
		case ContestStageType.ContestStagePre:
		case ContestStageType.ContestStageInProgress:
		case ContestStageType.ContestStagePost:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Whether the player may enter a contest now: only while taking part in none, and when one
	/// exists. The contest's own requirements are checked on entry (CheckCanEnroll, StartContest).
	/// </summary>
	public virtual bool CanStartContest()
	{
		return StageType == ContestStageType.ContestStageNone && !Contests.IsEnrolling(Type) && FindAvailableContest() != null;
	}

	/// <summary>
	/// Whether the player may enter a contest now, its requirements included; errorMsg says why not.
	/// </summary>
	public bool CheckCanEnroll(out string errorMsg)
	{
		errorMsg = string.Empty;
		if (!CanStartContest()) {
			errorMsg = Lang.Tran("contest-cannot-enroll", "Not available");
			return false;
		}
		Requirements.EvalResult result = Requirements.Eval(BasePredicate.Create(FindAvailableContest().enrollRequirements));
		if (!result) {
			errorMsg = result.GetShortMessage();
			return false;
		}
		return true;
	}

	/// <summary>
	/// Enters the contest that is available. When its requirements are not met the player is told
	/// why, and nothing is sent.
	/// </summary>
	public void StartContest()
	{
		if (!CanStartContest()) {
			return;
		}
		ContestTemplate template = FindAvailableContest();
		Requirements.Eval(BasePredicate.Create(template.enrollRequirements)).Act(result => {
			if (result.Success && CanStartContest()) {
				comms.EnrollContestCommand.CreateAndEnqueue(template);
			}
		});
	}

	/// <summary>
	/// The rewards for finishing at the given place (from 0) of the standings: those of the post
	/// stage whose rank range holds the place.
	/// </summary>
	public BaseReward[] GetRewardsForPosition(int positionIndex)
	{
		ContestStage post = FindStage(ContestStageType.ContestStagePost);
		if (post == null || post.stageSuccessfulRewards == null || positionIndex < 0) {
			return new BaseReward[0];
		}
		return ContestUtils.GetRewardsForRank(post.stageSuccessfulRewards, positionIndex + 1);
	}

	/// <summary>
	/// Opens the contest's dialog for this stage.
	/// </summary>
	public abstract void ShowMainDialog();

	/// <summary>
	/// Opens the contest's standings.
	/// </summary>
	public virtual void ShowLeaderboard()
	{
	}

	/// <summary>
	/// Adds this stage's panel to the contest dialog's container.
	/// </summary>
	public void LoadUiPanelInto(GameObject parent)
	{
		string panel = GetUiPanelName();
		if (parent == null || string.IsNullOrEmpty(panel)) {
			return;
		}
		GameObject prefab = Resources.Load("UI/contests/" + panel) as GameObject;
		if (prefab == null) {
			Logger.WarnCh("UI", "Missing contest panel ", panel);
			return;
		}
		NGUITools.AddChild(parent, prefab);
	}

	/// <summary>
	/// The name of this stage's panel prefab; null when the stage has none.
	/// </summary>
	protected virtual string GetUiPanelName()
	{
		return null;
	}

	/// <summary>
	/// Takes the server's newer state of the same stage.
	/// </summary>
	public void Refresh(ContestTO to)
	{
		To = to;
		OnRefreshed();
		if (Changed != null) {
			Changed();
		}
	}

	protected virtual void OnRefreshed()
	{
	}

	/// <summary>
	/// The contest has reached this stage from the previous one.
	/// </summary>
	internal virtual void OnTransitionedIn(ContestStageBase previous, ContestStateUpdatePeriod period)
	{
	}

	internal void OnTransitionedOut(ContestStageBase next)
	{
		if (TransitionedOut != null) {
			TransitionedOut(next);
		}
	}

	/// <summary>
	/// Adds the dialog named by the prefab at UI/dialogs/name and returns its T; null when the prefab
	/// is missing.
	/// </summary>
	protected static T ShowDialog<T>(string name) where T : Component
	{
		UnityEngine.Object prefab = Resources.Load("UI/dialogs/" + name);
		if (prefab == null) {
			Logger.WarnCh("UI", "Missing dialog ", name);
			return null;
		}
		return RootUI.AddDialogPrefab<T>(prefab);
	}

	public override string ToString()
	{
		return GetType().Name + (To == null ? string.Empty : " " + To.contestId);
	}
}
