/*
 * Fires abilities on a timetable. Timings are sorted by minTime, and each Tick adds elapsed time
 * and makes the earliest timing active once its minTime is reached. An active timing fires at
 * once, or only once enough matching enemies are in range, after which the effect removes itself.
 * If removed with no timing active and none fired, the fallback abilities fire; if removed with a
 * timing active but not fired, that timing fires.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EntityTimedAbilityEffect : EntityEffect
{
	private float time;
	private float nextTimingTime;
	private bool stopped;
	private bool triggered;
	private TimedAbilityEffect template;
	private List<TimedAbilityEffectTiming> timings;
	private TimedAbilityEffectTiming activeTiming;

	public EntityTimedAbilityEffect(EffectTemplate effectTemplate) : base(effectTemplate)
	{
		template = effectTemplate.timedAbilityEffect;
		// The copy lets timings be removed without changing the template's array; minTimes 5 and 2
		// sort to 2 then 5.
		timings = new List<TimedAbilityEffectTiming>(template.timings);
		timings.Sort((t1, t2) => t1.minTime.CompareTo(t2.minTime));
	}

	public override void Tick(float deltaTime)
	{
		base.Tick(deltaTime);
		time += deltaTime;
		// nextTimingTime skips the check until the next timing's minTime, and it starts at 0, so
		// the first tick checks.
		if (!stopped && time >= nextTimingTime)
		{
			if (timings.Count > 0)
			{
				TimedAbilityEffectTiming timing = timings[0];
				// At most one timing becomes active per tick, and it leaves the list once taken.
				if (time >= timing.minTime)
				{
					activeTiming = timing;
					timings.RemoveAt(0);
					TileLogger.Log(this, () => "ActiveTiming time = " + activeTiming.minTime);
				}
				else
				{
					nextTimingTime = timing.minTime;
				}
			}
			else
			{
				// With no timings left the effect stops; if none fired, only removal will fire the
				// fallback.
				stopped = true;
			}
		}
		ProcessActiveTiming();
	}

	private void ProcessActiveTiming()
	{
		if (activeTiming == null)
		{
			return;
		}
		uint prefCountReq = activeTiming.targetableCount;
		string[] targetableFlags = activeTiming.targetableFlags;
		// A required count of 0 or an empty flag list fires the timing straight away.
		if (prefCountReq > 0 && targetableFlags.Length > 0)
		{
			int count = 0;
			Tiles.ForEachEntityInRange(CenterPosition, 0.0f, activeTiming.targetableRange, (target, distance) =>
			{
				if (Owner.IsEnemy(target) && Abilities.MatchesTargetableTags(target, targetableFlags))
				{
					count++;
				}
				// Returning false ends the range scan early; with a requirement of 3 it stops at
				// the third matching enemy.
				return count < prefCountReq;
			}, true);
			if (count >= prefCountReq)
			{
				TileLogger.Log(this, () => "TriggerTiming due to going above pref count, minTime=" + activeTiming.minTime);
				// TriggerTiming sets triggered and stopped before the removal, so neither branch
				// of OnRemoved fires again.
				TriggerTiming();
				Effects.RemoveEffect(this);
			}
		}
		else
		{
			TileLogger.Log(this, () => "TriggerTiming due to no pref, minTime=" + activeTiming.minTime);
			TriggerTiming();
			Effects.RemoveEffect(this);
		}
	}

	private void TriggerTiming()
	{
		if (activeTiming != null)
		{
			TriggerAbilities(activeTiming.abilities);
			triggered = true;
			activeTiming = null;
			stopped = true;
		}
	}

	public override void OnRemoved()
	{
		base.OnRemoved();
		if (activeTiming == null && !triggered)
		{
			TriggerAbilities(template.fallbackAbility);
		}
		else if (!stopped)
		{
			TileLogger.Log(this, () => "TriggerTiming due to death. time = " + activeTiming.minTime);
			TriggerTiming();
		}
	}

	private void TriggerAbilities(AbilityTemplate[] abilities)
	{
		// Each ability is self-cast by the entity that carries this effect.
		if (abilities.Length == 0)
		{
			return;
		}
		global::CastData castData = global::CastData.CreateSelfCast(Entity);
		foreach (AbilityTemplate ability in abilities)
		{
			Abilities.CastCustomAbilityImmediately(ability, castData);
		}
	}
}
