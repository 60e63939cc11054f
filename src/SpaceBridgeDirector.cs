/*
 * Plays a reveal as a set of keyframes, each one run by its own coroutine: wait startTime, spawn a
 * prefab, post a sound, show the troop or generic reward, move the camera, wait out the rest of
 * the keyframe, then clean up. activeKeyframes counts the keyframes not yet finished. The last one
 * to finish calls StopSequence, which raises OnSequenceFinished. Setup must supply the view before
 * any sequence runs, because the keyframes use it without checks.
 */
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using System;

public class SpaceBridgeDirector : MonoBehaviour
{
	public event Action OnSequenceFinished = delegate {};

	int activeKeyframes = 0;
	public bool IsRunning { get { return this.activeKeyframes > 0; }}
	
	TroopTemplate troopRewardTemplate;
	SpaceBridgeView spaceBridge;
	bool isDuplicate = false;
	Transform spawnedElements;

	void Awake()
	{
		// Keyframe prefabs are parented under this object so that StartSequence can destroy every
		// leftover one.
		spawnedElements = new GameObject("SpawnedElements").transform;
		spawnedElements.SetParent(this.transform, false);
	}

	public void Setup(SpaceBridgeView spaceBridge)
	{
		this.spaceBridge = spaceBridge;
	}

	/// <summary>
	/// The warm-up loops the first keyframe of sequence 0 without counting it, so IsRunning stays
	/// false. It ends only when StartSequence or StopSequence stops all coroutines.
	/// </summary>
	public void WarmupSequence()
	{
		if(!this)
			return;

		SpaceBridgeSequenceTemplate baseSequence = Config.Shared.spaceBridge.sequences[0];
		if(baseSequence != null && baseSequence.keyframes != null && baseSequence.keyframes.Length > 0)
		{
			SpaceBridgeSequenceKeyframeTemplate firstFrameTemplate = baseSequence.keyframes[0];
			if(firstFrameTemplate != null)
				this.StartCoroutine(KeyframeUpdate(firstFrameTemplate, true));
		}
	}

	public bool StartSequence(BaseReward reward)
	{
		// Stopping the coroutines cancels the warm-up and any earlier sequence before the state is
		// reset.
		this.StopAllCoroutines();

		for(int i = 0; i < spawnedElements.childCount; ++i)
			GameObject.Destroy(spawnedElements.GetChild(i).gameObject);
		
		if(this.spaceBridge != null && this.spaceBridge.TroopContainer != null)
			this.spaceBridge.TroopContainer.Setup(null, false, false);
		
		this.isDuplicate = false;
		this.activeKeyframes = 0;
		this.troopRewardTemplate = null;

		SpaceBridgeSequenceTemplate sequenceTemplate = null;
		SpaceBridgeSequenceTemplate[] sequences = Config.Shared.spaceBridge.sequences;
		if(sequences.Length > 0)
		{
			if(reward is TroopUnlockReward)
			{
				string upgradePath = ((TroopUnlockReward)reward).troopUpgradePath_id;

				TroopLevelTO currentReward = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(upgradePath);

				if(Session.Instance.Profile.Troops.HasJustUnlockedTroop(upgradePath))
				{
					// Get from config based on max stars - can't assume [0] is the unlock sequence
					sequenceTemplate = ArrayUtils.Find(sequences, a => Config.Shared.GetTroopUpgradePathById(upgradePath).troopStars <= a.maxStarsRequired); 

				} else
				{
					// Assume the first sequence is the duplicate
					sequenceTemplate = sequences[0];
					this.isDuplicate = true;
				}

				// The just-unlocked flag is cleared after it is read, so the next reward for the
				// same path counts as a duplicate.
				Session.Instance.Profile.Troops.ClearJustUnlockedTroop();

				if(currentReward != null)
				{
					// A non-null template makes the keyframes drive the troop container; otherwise
					// they drive the generic reward.
					this.troopRewardTemplate = TroopUtils.GetTemplate(currentReward);
				}
			}
			else
			{
				sequenceTemplate = sequences[0];
			}
		}

		if(sequenceTemplate != null && sequenceTemplate.keyframes.Length > 0)
		{
			// Example: 4 keyframes set the count to 4, each finished keyframe subtracts 1, and at
			// 0 StopSequence fires. With no sequence or no keyframes this returns false and
			// OnSequenceFinished never fires.
			this.activeKeyframes = sequenceTemplate.keyframes.Length;
			for(int i = 0; i < this.activeKeyframes; ++i)
			{
				this.StartCoroutine(this.KeyframeUpdate(sequenceTemplate.keyframes[i]));
			}
			
		}

		return this.IsRunning;
	}

	IEnumerator KeyframeUpdate(SpaceBridgeSequenceKeyframeTemplate keyframe, bool endless = false)
	{
		yield return new WaitForSeconds(keyframe.startTime);

		// start
		float delay = Mathf.Max(0, keyframe.endTime - keyframe.startTime);
		
		GameObject prefabInst = null;
		if(keyframe.prefab != null)
		{
			prefabInst = GameObject.Instantiate(ResourceLoader.Instance.Load(keyframe.prefab) as GameObject);
			prefabInst.transform.SetParent(this.spawnedElements, true);
		}

		if (!string.IsNullOrEmpty(keyframe.soundEvent))
		{
			Sound.PostEvent(keyframe.soundEvent);
		}

		if(this.troopRewardTemplate != null)
		{
			// show/remove troop
			if(keyframe.showReward)
			{
				// The container is emptied before the reward is set, so the troop is rebuilt each
				// time a keyframe shows it.
				spaceBridge.TroopContainer.Setup(null, false, false);
				spaceBridge.TroopContainer.Setup(this.troopRewardTemplate, this.isDuplicate, false);
			}
		}
		else
		{
			if(!keyframe.highlightReward)
			{
				spaceBridge.ClearGenericReward();
			}
			else if(keyframe.showReward)
			{
				spaceBridge.ShowGenericReward();
			}
		}

		if(keyframe.moveCamera != null)
		{
			// The speed passed on is the view's smoothing time. For example, a speed of 2 becomes
			// 0.5 s.
			spaceBridge.SetCameraPosition(keyframe.moveCamera.position, 1.0f / keyframe.moveCamera.speed);
		}

		if(endless)
		{
			while(true)
				yield return null;
		}
		
		yield return new WaitForSeconds(delay);

		// end stuff
		if(prefabInst != null)
			GameObject.Destroy(prefabInst);

		// A stop event is sent only for keyframes with a positive duration.
		if (string.IsNullOrEmpty(keyframe.soundEvent) == false && delay > 0.0f)
		{
			Sound.PostStopEvent(keyframe.soundEvent);
		}
			
		--this.activeKeyframes;
		if(this.activeKeyframes == 0)
			this.StopSequence();
	}

	/// <summary>
	/// Stopping all coroutines here also ends a warm-up loop that is still running.
	/// </summary>
	void StopSequence()
	{
		this.troopRewardTemplate = null;
		this.StopAllCoroutines();
		this.activeKeyframes = 0;
		
		if(OnSequenceFinished != null)
		{
			OnSequenceFinished();
		}
	}

	public bool WasDupe()
	{
		return this.isDuplicate;
	}

	/// <summary>
	/// Clears the troop if one is shown, otherwise the generic reward. The VFX and sound are played
	/// only when withVfx is set and a VFX prefab exists.
	/// </summary>
	public void RemoveReward(bool withVfx = true)
	{
		if(spaceBridge != null)
		{
			if(spaceBridge.TroopContainer != null && spaceBridge.TroopContainer.HasTroop)
			{
				if(spaceBridge.RemoveVfxPrefab != null)
				{
					if(withVfx)
					{
						GameObject.Instantiate(spaceBridge.RemoveVfxPrefab);
						Sound.PostEvent(TroopUtils.LEVEL_UP_SFX);
					}
				}

				spaceBridge.TroopContainer.Setup(null, false, false);
			}
			else
			{
				spaceBridge.ClearGenericReward();
			}
		}
	}

	public void ResetCamera()
	{
		// Position 0 returns the camera to the start of its rails.
		this.spaceBridge.SetCameraPosition(0, 1.0f / Config.Shared.spaceBridge.cameraResetSpeed);
	}
}
