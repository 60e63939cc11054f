// Stand-in for Fabric (outside code, audio middleware): EventManager, takes posted sound events and keeps which are active.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	/// <summary>
	/// Nothing is heard. A played event stays active, for its object (or for no object), until a
	/// stop event for it or until that object is destroyed. SetSwitch keeps the switch value of an
	/// event (and sets it on a SwitchComponent of that name below the manager); AddPreset and
	/// RemovePreset keep the presets of an event. The one manager is the one whose object woke last.
	/// </summary>
	public class EventManager : MonoBehaviour
	{
		static EventManager instance;

		readonly List<KeyValuePair<string, GameObject>> active = new List<KeyValuePair<string, GameObject>>();
		readonly Dictionary<string, string> switches = new Dictionary<string, string>();
		readonly Dictionary<string, HashSet<string>> presets = new Dictionary<string, HashSet<string>>();

		public static EventManager Instance
		{
			get { return instance; }
		}

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		public bool PostEvent(string eventName)
		{
			return PostEvent(eventName, EventAction.PlayEvent, null, null);
		}

		public bool PostEvent(string eventName, GameObject parentGameObject)
		{
			return PostEvent(eventName, EventAction.PlayEvent, null, parentGameObject);
		}

		public bool PostEvent(string eventName, EventAction eventAction)
		{
			return PostEvent(eventName, eventAction, null, null);
		}

		/// <summary>A GameObject parameter of a play or stop event is the object it is for.</summary>
		public bool PostEvent(string eventName, EventAction eventAction, object parameter)
		{
			GameObject parent = parameter as GameObject;
			return PostEvent(eventName, eventAction, parent != null ? null : parameter, parent);
		}

		/// <summary>False for an event with no name, or a switch or preset with no value.</summary>
		public bool PostEvent(string eventName, EventAction eventAction, object parameter, GameObject parentGameObject)
		{
			if (string.IsNullOrEmpty(eventName))
			{
				return false;
			}
			DropDestroyed();
			switch (eventAction)
			{
				case EventAction.PlayEvent:
					if (FindActive(eventName, parentGameObject, true) < 0)
					{
						active.Add(new KeyValuePair<string, GameObject>(eventName, parentGameObject));
					}
					return true;
				case EventAction.StopEvent:
					active.RemoveAll(e => e.Key == eventName && (parentGameObject == null || e.Value == parentGameObject));
					return true;
				case EventAction.SetSwitch:
				{
					string value = parameter as string;
					if (string.IsNullOrEmpty(value))
					{
						return false;
					}
					switches[eventName] = value;
					foreach (SwitchComponent sc in GetComponentsInChildren<SwitchComponent>(true))
					{
						if (sc.name == eventName)
						{
							sc.SelectedName = value;
						}
					}
					return true;
				}
				case EventAction.AddPreset:
				case EventAction.RemovePreset:
				{
					string preset = parameter as string;
					if (string.IsNullOrEmpty(preset))
					{
						return false;
					}
					HashSet<string> set;
					if (!presets.TryGetValue(eventName, out set))
					{
						presets[eventName] = set = new HashSet<string>();
					}
					if (eventAction == EventAction.AddPreset)
					{
						set.Add(preset);
					}
					else
					{
						set.Remove(preset);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>Whether the event plays for the object; with no object, whether it plays at all.</summary>
		public bool IsEventActive(string eventName, GameObject parentGameObject)
		{
			DropDestroyed();
			return FindActive(eventName, parentGameObject, parentGameObject != null) >= 0;
		}

		/// <summary>The switch value last set for the event; null when none was.</summary>
		public string GetSwitch(string eventName)
		{
			string value;
			return switches.TryGetValue(eventName, out value) ? value : null;
		}

		/// <summary>The presets added to the event and not removed.</summary>
		public ICollection<string> GetPresets(string eventName)
		{
			HashSet<string> set;
			return presets.TryGetValue(eventName, out set) ? (ICollection<string>)set : new string[0];
		}

		int FindActive(string eventName, GameObject parent, bool exact)
		{
			for (int i = 0; i < active.Count; i++)
			{
				if (active[i].Key == eventName && (!exact || active[i].Value == parent))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>Events of objects that have been destroyed are no longer active.</summary>
		void DropDestroyed()
		{
			active.RemoveAll(e => !ReferenceEquals(e.Value, null) && e.Value == null);
		}
	}
}
