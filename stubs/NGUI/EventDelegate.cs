// Stand-in for NGUI (outside code): EventDelegate, a callback kept in a list that widgets and tweens run.
using System.Collections.Generic;

/// <summary>
/// One callback in a notification list (UITweener.onFinished, UIInput.onSubmit, ...). A one-shot
/// delegate is dropped from its list once it has run.
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	/// <summary>When true, Execute(list) removes this delegate after running it.</summary>
	public bool oneShot;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public bool isValid
	{
		get { return mCallback != null; }
	}

	/// <summary>Runs the callback; false when there is none.</summary>
	public bool Execute()
	{
		if (mCallback == null)
		{
			return false;
		}
		mCallback();
		return true;
	}

	public override string ToString()
	{
		return mCallback == null ? "[delegate]" : mCallback.Method.Name;
	}

	/// <summary>
	/// Runs every delegate of the list in order, dropping the one-shot ones. Delegates added to the
	/// list while it runs wait for the next Execute.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null || list.Count == 0)
		{
			return;
		}
		EventDelegate[] snapshot = list.ToArray();
		foreach (EventDelegate del in snapshot)
		{
			if (del == null)
			{
				list.Remove(del);
				continue;
			}
			del.Execute();
			if (del.oneShot)
			{
				list.Remove(del);
			}
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
		{
			foreach (EventDelegate del in list)
			{
				if (del != null && del.isValid)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>Replaces the list's content with the one callback.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null)
		{
			return;
		}
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			return null;
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate del)
	{
		if (list != null && del != null)
		{
			list.Add(del);
		}
	}
}
