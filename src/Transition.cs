using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loading cover shown while scenes and data load. Show fades it in and hands back a Lock; the
/// cover stays until every lock is released, then fades out. Text and progress show on the cover
/// while it is up; a negative progress hides the bar.
/// </summary>
public class Transition : MonoBehaviour
{
	/// <summary>
	/// Keeps the cover up until released. Releasing twice does nothing.
	/// </summary>
	public class Lock
	{
		public TransitionType Type { get; private set; }
		public bool Released { get; private set; }

		internal Lock(TransitionType type)
		{
			Type = type;
		}

		public void Release()
		{
			if (Released) {
				return;
			}
			Released = true;
			if (_instance != null) {
				_instance.locks.Remove(this);
			}
		}

		internal void MarkReleased()
		{
			Released = true;
		}
	}

	static Transition _instance;

	readonly List<Lock> locks = new List<Lock>();

	TranstionState state = TranstionState.Clear;
	TransitionType type = TransitionType.Default;
	float alpha;
	string text = string.Empty;
	float progress = -1f;

	static Transition Instance
	{
		get {
			if (_instance == null) {
				_instance = AppUtils.GetOrCreateStaticGameObject<Transition>("Transition");
			}
			return _instance;
		}
	}

	public static TranstionState State
	{
		get { return _instance == null ? TranstionState.Clear : _instance.state; }
	}

	/// <summary>
	/// True from the moment a cover is asked for until it has fully faded out.
	/// </summary>
	public static bool Transitioning
	{
		get { return State != TranstionState.Clear; }
	}

	/// <summary>
	/// How much the cover hides the screen, from 0 to 1.
	/// </summary>
	public static float Alpha
	{
		get { return _instance == null ? 0f : _instance.alpha; }
	}

	public static TransitionType CurrentType
	{
		get { return _instance == null ? TransitionType.Default : _instance.type; }
	}

	public static string Text
	{
		get { return _instance == null ? string.Empty : _instance.text; }
	}

	public static float Progress
	{
		get { return _instance == null ? -1f : _instance.progress; }
	}

	public static Lock Show(TransitionType type)
	{
		var transition = Instance;
		var transitionLock = new Lock(type);
		transition.locks.Add(transitionLock);

		if (transition.state == TranstionState.Clear || transition.state == TranstionState.FadingOut) {
			transition.type = type;
			transition.state = transition.alpha >= 1f ? TranstionState.FadedIn : TranstionState.FadingIn;
			if (transition.state == TranstionState.FadingIn && transition.alpha <= 0f) {
				// A fresh cover starts without the text and bar of the previous one.
				transition.text = string.Empty;
				transition.progress = -1f;
			}
		}
		return transitionLock;
	}

	/// <summary>
	/// Drops every lock, so the cover fades out whoever asked for it.
	/// </summary>
	public static void ReleaseAllLocks()
	{
		if (_instance == null) {
			return;
		}
		foreach (var l in _instance.locks) {
			l.MarkReleased();
		}
		_instance.locks.Clear();
	}

	public static void SetText(string text)
	{
		Instance.text = text ?? string.Empty;
	}

	public static void SetProgress(float progress)
	{
		Instance.progress = progress < 0f ? -1f : Mathf.Clamp01(progress);
	}

	/// <summary>
	/// Seconds to cover, or uncover, the whole screen.
	/// </summary>
	static float FadeTime(TransitionType type)
	{
		switch (type) {
			case TransitionType.QuickLoad: return 0.15f;
			case TransitionType.UiScene: return 0.2f;
			case TransitionType.Battle:
			case TransitionType.Bold: return 0.5f;
			default: return 0.3f;
		}
	}

	void Update()
	{
		float step = Time.unscaledDeltaTime / FadeTime(type);
		switch (state) {
			case TranstionState.FadingIn:
				alpha = Mathf.Min(1f, alpha + step);
				if (alpha >= 1f) {
					state = TranstionState.FadedIn;
				}
				break;
			case TranstionState.FadedIn:
				if (locks.Count == 0) {
					state = TranstionState.FadingOut;
				}
				break;
			case TranstionState.FadingOut:
				alpha = Mathf.Max(0f, alpha - step);
				if (alpha <= 0f) {
					state = TranstionState.Clear;
				}
				break;
		}
	}

	void OnDestroy()
	{
		if (_instance == this) {
			foreach (var l in locks) {
				l.MarkReleased();
			}
			locks.Clear();
			_instance = null;
		}
	}
}
