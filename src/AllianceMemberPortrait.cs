/*
 * Fills a member portrait with name, honour, level and role, and a last-activity marker. Emblem
 * creation is delayed so that portraits set up together build their emblems at least 0.1 s apart,
 * in Update. The member overload subscribes to that member's Changed event and runs Setup again on
 * each change; every Setup first drops the previous subscription.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

/// <summary>
/// Handles a generic member portrait with honour, name and level display.
/// </summary>
public class AllianceMemberPortrait : MonoBehaviour
{
	const float EMBLEM_CREATION_DELAY = 0.1f;

	[SerializeField] EmblemSymbol emblem;
	[SerializeField] UILabel playerName;
	[SerializeField] UILabel playerLevelAndRole;
	[SerializeField] ResourceAmountSymbol playerHonour;
	[SerializeField] GameObject[] lastActivityIndicators;

	private float nextEmblemCreationTime = -1f;
	/// <summary>
	/// Shared by all portraits: the time slot given to the most recently queued emblem.
	/// </summary>
	private static float lastEmblemCreationTime = 0;

	private string currentClide;

	private AllianceMember trackedAllianceMember;

	private PersonalFlag personalFlag;

	public void Setup(AllianceMember member, bool skipEmblemQueue = false)
	{
		if (member == null)
			return;
		Setup(member.Clide, member.Name, member.Honor, member.Role.id, 1, member.Flag, member.Alliance.Info.Flag);

		trackedAllianceMember = member;
		trackedAllianceMember.Changed += Refresh;

		// Moves this emblem's slot to now, so Update builds it on a following frame instead of
		// waiting for its staggered slot.
		if (skipEmblemQueue)
			nextEmblemCreationTime = Time.time;

		if (lastActivityIndicators != null && lastActivityIndicators.Length > 0)
		{
			Array.ForEach(lastActivityIndicators, a => a.SetActive(false));

			var texts = new List<float>(Config.Shared.globals.memberLastActivityThresholdsMins);
			var index = 0;

			var diff = ServerTime.Instance.GetCurrentTime() - member.LastActivity;
			// Advances while the time since last activity exceeds each threshold (in minutes), so
			// the index counts the thresholds passed, capped at the last indicator. E.g. with
			// thresholds 5 and 60 and 30 idle minutes, the index is 1.
			for(index = 0; index < texts.Count && index < lastActivityIndicators.Length && diff > new TimeSpan(0, 0, Mathf.CeilToInt(texts[index] * 60f)); index++);
			index = Mathf.Min(index, lastActivityIndicators.Length - 1);
			lastActivityIndicators[index].SetActive(true);
		}
	}

	public void Setup(WarPlayerProgressTO playerProgress, AllianceFlag allianceFlag, int castleLevel = 1)
	{
		Setup(playerProgress.clide, playerProgress.name, 0, playerProgress.role, castleLevel, playerProgress.flag, allianceFlag);

		if (lastActivityIndicators != null)
		{
			GameObjectUtils.SetAllActive(false, lastActivityIndicators);
		}
	}

	public void Setup(string clide, string name, int honour, string role, int castleLevel, PersonalFlag personalFlag, AllianceFlag allianceFlag)
	{
		ClearTrackedAllianceMember();

		// The emblem is rebuilt only when the clide changes; setting up the same player again
		// keeps the current one.
		var shouldCreateEmblem = clide != currentClide;
		currentClide = clide;

		this.personalFlag = personalFlag;

		if (playerName != null)
		{
			playerName.text = name;
		}

		if (playerHonour != null)
		{
			playerHonour.Type = ResourceType.Honour;
			playerHonour.SetAmount(honour);
		}

		if (playerLevelAndRole != null)
		{
			playerLevelAndRole.PopulateAlliance(role, castleLevel);
		}

		// stagger emblem creation to avoid framerate stutters
		if (shouldCreateEmblem)
		{
			// If the last slot lies more than the delay in the past, the chain restarts at now;
			// each new emblem then gets the slot one delay after the previous one. E.g. three
			// setups at t=10 get slots 10, 10.1 and 10.2.
			if (Time.time - lastEmblemCreationTime > EMBLEM_CREATION_DELAY)
			{
				lastEmblemCreationTime = Time.time - EMBLEM_CREATION_DELAY;
			}
			nextEmblemCreationTime = lastEmblemCreationTime + EMBLEM_CREATION_DELAY;
			lastEmblemCreationTime = nextEmblemCreationTime;
		}
    }

	private void ClearTrackedAllianceMember()
	{
		if (trackedAllianceMember != null)
			trackedAllianceMember.Changed -= Refresh;
		trackedAllianceMember = null;
	}

	void Update()
	{
		// A slot of -1 means no emblem is pending.
		if (Time.time > nextEmblemCreationTime && nextEmblemCreationTime > 0)
		{
			if (emblem != null)
				emblem.Setup(personalFlag, currentClide);

			nextEmblemCreationTime = -1;
		}

	}

	private void OnDestroy()
	{
		if (trackedAllianceMember != null)
			trackedAllianceMember.Changed -= Refresh;
	}

	void Refresh(AllianceMember member)
	{
		// Skips the refresh once this component has been destroyed.
		if (this)
			Setup(trackedAllianceMember);
	}
}
