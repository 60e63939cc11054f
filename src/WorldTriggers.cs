using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Hands world events to whoever waits for them: the setup's scripted triggers (a tutorial), whose
/// actions run once when one of their events happens and their requirement holds, and handlers
/// added at run time (speech bubbles), called each time.
/// </summary>
public class WorldTriggers : TileWorldComponent
{
	private class Handler
	{
		public Action<WorldEvent, object> Callback;
		public WorldEvent[] Events;
		public object Context;
	}

	private readonly List<Handler> handlers = new List<Handler>();
	private readonly HashSet<WorldTrigger> fired = new HashSet<WorldTrigger>();

	public void AddTrigger(Action<WorldEvent, object> callback, WorldEvent[] events, object context)
	{
		handlers.Add(new Handler { Callback = callback, Events = events, Context = context });
	}

	public void RemoveTrigger(Action<WorldEvent, object> callback)
	{
		handlers.RemoveAll(h => h.Callback == callback);
	}

	public override void InitialEntitiesPopulated()
	{
		TriggerGameEvent(WorldGameEventType.Init);
	}

	public override void Tick(float deltaTime)
	{
		if (Listens<WorldTickEvent>())
		{
			Trigger(new WorldTickEvent());
		}
	}

	public void TriggerGameEvent(WorldGameEventType type)
	{
		Trigger(new WorldGameEvent { type = type });
	}

	public void TriggerBuildingCompleteEvent()
	{
		Trigger(new WorldBuildingCompleteEvent());
	}

	public void TriggerBackFromBattleEvent(bool won)
	{
		Trigger(new WorldBackFromBattleEvent { won = won });
	}

	/// <summary>
	/// A troop, technique or boost was deployed; ids that are not troops count as spells.
	/// </summary>
	public void TriggerDeployEvent(bool fromInput, string deployId, bool worldBound)
	{
		bool isSpell = global::Config.Shared.GetTroopById(deployId) == null;
		Trigger(new WorldDeployEvent
		{
			deployId = deployId ?? string.Empty,
			isSpell = isSpell ? BooleanOrDontCare.True : BooleanOrDontCare.False,
			worldBound = worldBound,
		});
	}

	public void TriggerManaChangeEvent(int newMana)
	{
		Trigger(new WorldManaChangeEvent { newMana = new IntRange { min = newMana, max = newMana } });
	}

	/// <summary>
	/// The client context changed; triggers waiting on their requirement get another look.
	/// </summary>
	public void OnContextEvaluated()
	{
		Trigger(new EvaluateContextEvent());
	}

	private bool Listens<T>() where T : WorldEvent
	{
		foreach (Handler h in handlers)
		{
			if (h.Events != null && Array.Exists(h.Events, e => e is T))
			{
				return true;
			}
		}
		WorldTrigger[] triggers = Setup.Triggers;
		if (triggers != null)
		{
			foreach (WorldTrigger t in triggers)
			{
				if (t != null && !fired.Contains(t) && t.events != null && Array.Exists(t.events, e => e is T))
				{
					return true;
				}
			}
		}
		return false;
	}

	public void Trigger(WorldEvent worldEvent)
	{
		// Handlers may add or remove handlers while they run.
		foreach (Handler h in handlers.ToArray())
		{
			if (handlers.Contains(h) && Matches(h.Events, worldEvent))
			{
				h.Callback(worldEvent, h.Context);
			}
		}

		WorldTrigger[] triggers = Setup.Triggers;
		if (triggers == null)
		{
			return;
		}
		foreach (WorldTrigger trigger in triggers)
		{
			if (trigger == null || fired.Contains(trigger) || !Matches(trigger.events, worldEvent))
			{
				continue;
			}
			if (trigger.requirement != null && !Requirements.Eval(trigger.requirement))
			{
				continue;
			}
			fired.Add(trigger);
			Logger.InfoCh("actions", "World trigger " + trigger.name + " on " + worldEvent.GetType().Name);
			if (trigger.actions != null && trigger.actions.Length > 0)
			{
				Session.Instance.Actions.Run(trigger.actions);
			}
		}
	}

	private static bool Matches(WorldEvent[] expected, WorldEvent happened)
	{
		if (expected == null)
		{
			return false;
		}
		foreach (WorldEvent e in expected)
		{
			if (e != null && Matches(e, happened))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same kind of event, and every detail the expected event names agrees.
	/// </summary>
	private static bool Matches(WorldEvent expected, WorldEvent happened)
	{
		if (expected.GetType() != happened.GetType())
		{
			return false;
		}
		if (expected is WorldGameEvent)
		{
			return ((WorldGameEvent)expected).type == ((WorldGameEvent)happened).type;
		}
		if (expected is WorldBackFromBattleEvent)
		{
			// Waiting for a win needs a win; otherwise any return matches.
			return !((WorldBackFromBattleEvent)expected).won || ((WorldBackFromBattleEvent)happened).won;
		}
		if (expected is WorldDeployEvent)
		{
			WorldDeployEvent a = (WorldDeployEvent)expected;
			WorldDeployEvent b = (WorldDeployEvent)happened;
			if (!string.IsNullOrEmpty(a.deployId) && a.deployId != b.deployId)
			{
				return false;
			}
			if (a.isSpell != BooleanOrDontCare.DontCare && a.isSpell != b.isSpell)
			{
				return false;
			}
			return !a.worldBound || b.worldBound;
		}
		if (expected is WorldManaChangeEvent)
		{
			IntRange range = ((WorldManaChangeEvent)expected).newMana;
			IntRange value = ((WorldManaChangeEvent)happened).newMana;
			return range == null || (value != null && value.min >= range.min && value.min <= range.max);
		}
		return true;
	}
}
