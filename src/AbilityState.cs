using System;
using com.torvinex.wolf.config;

/// <summary>
/// One cast of an ability as it runs: pre-cast (the ability's castTime), the cast itself (the hit
/// goes out through the world's ability caster), then post-cast (its postCastTimes in turn). Views follow it through its events.
/// </summary>
public class AbilityState
{
	public enum Stage
	{
		PreCasting,
		Casting,
		PostCasting,
		Finished,
		Cancelled,
	}

	public readonly AbilityTemplate Ability;
	public readonly CastData CastData;
	private readonly Action<AbilityState, CastData> onFinished;
	private float stageTimeLeft;

	public Stage CurrentStage { get; private set; }

	public event Action<AbilityState> StateChanged;
	public event Action<AbilityState> CastStarted;
	public event Action<AbilityState> CastCancelled;
	public event Action<AbilityState> PreCastFinish;
	public event Action<AbilityState> PostCastFinish;

	public AbilityState(AbilityTemplate ability, CastData castData, Action<AbilityState, CastData> onFinished)
	{
		Ability = ability;
		CastData = castData;
		this.onFinished = onFinished;
		CurrentStage = Stage.PreCasting;
		stageTimeLeft = ability != null ? ability.castTime : 0f;
	}

	public TileEntity TargetEntity
	{
		get { return CastData != null ? CastData.Target : null; }
	}

	public bool IsPreCasting
	{
		get { return CurrentStage == Stage.PreCasting; }
	}

	public bool Casting
	{
		get { return CurrentStage == Stage.Casting; }
	}

	public bool IsPostCasting
	{
		get { return CurrentStage == Stage.PostCasting; }
	}

	/// <summary>
	/// Ability with several shots after the cast (a burst), fired in turns.
	/// </summary>
	public bool IsTakingTurnsCasting
	{
		get { return Ability != null && Ability.postCastTimes != null && Ability.postCastTimes.Length > 1; }
	}

	public bool Ended
	{
		get { return CurrentStage == Stage.Finished || CurrentStage == Stage.Cancelled; }
	}

	public float StageTimeLeft
	{
		get { return stageTimeLeft; }
	}

	/// <summary>
	/// Runs the state on by deltaTime; the cast happens through caster when pre-cast ends.
	/// </summary>
	public void Tick(float deltaTime, AbilityCaster caster)
	{
		if (Ended)
		{
			return;
		}
		stageTimeLeft -= deltaTime;
		if (stageTimeLeft > 0f)
		{
			return;
		}
		switch (CurrentStage)
		{
			case Stage.PreCasting:
				Fire(PreCastFinish);
				SetStage(Stage.Casting, 0f);
				Fire(CastStarted);
				caster.Cast(Ability, CastData);
				SetStage(Stage.PostCasting, Ability.postCastTimes == null ? 0f : System.Linq.Enumerable.Sum(Ability.postCastTimes));
				break;
			case Stage.PostCasting:
				Fire(PostCastFinish);
				SetStage(Stage.Finished, 0f);
				if (onFinished != null)
				{
					onFinished(this, CastData);
				}
				break;
		}
	}

	public void Cancel()
	{
		if (!Ended)
		{
			SetStage(Stage.Cancelled, 0f);
			Fire(CastCancelled);
		}
	}

	private void SetStage(Stage stage, float time)
	{
		CurrentStage = stage;
		stageTimeLeft = time;
		Fire(StateChanged);
	}

	private void Fire(Action<AbilityState> handler)
	{
		if (handler != null)
		{
			handler(this);
		}
	}
}
