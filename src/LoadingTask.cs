using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step of the login load, run as a coroutine on the session's object. It starts once every
/// task it depends on has finished, keeps the loading cover up while it runs, and reports its
/// progress (0 to 1) and a line of text for the cover. Its weight is its share of the whole bar.
/// </summary>
public abstract class LoadingTask : MonoBehaviour
{
	public float TaskWeight = 1f;

	public readonly List<LoadingTask> Dependencies = new List<LoadingTask>();

	public event Action ProgressUpdated;
	public event Action TextUpdated;

	public float Progress { get; private set; }
	public string Text { get; private set; }
	public bool Running { get; private set; }

	Transition.Lock transitionLock;
	Coroutine coroutine;

	/// <summary>
	/// The work of the task; each yielded value is waited on as in a coroutine.
	/// </summary>
	protected abstract IEnumerable Load();

	public Coroutine StartLoad()
	{
		if (coroutine == null) {
			coroutine = StartCoroutine(Run());
		}
		return coroutine;
	}

	IEnumerator Run()
	{
		while (Dependencies.Exists(d => d != null && d.Progress < 1f)) {
			yield return null;
		}

		Running = true;
		transitionLock = Transition.Show(TransitionType.Wolf);
		Logger.InfoCh("load", GetType().Name, " started");

		foreach (var step in Load()) {
			yield return step;
		}

		Running = false;
		ReleaseTransition();
		SetProgress(1f);
		Logger.InfoCh("load", GetType().Name, " finished");
	}

	/// <summary>
	/// Lets the cover go before the task ends, for a task that shows its own.
	/// </summary>
	protected void ReleaseTransition()
	{
		if (transitionLock != null) {
			transitionLock.Release();
			transitionLock = null;
		}
	}

	protected void SetText(string text)
	{
		Text = text;
		if (TextUpdated != null) {
			TextUpdated();
		}
	}

	protected void SetProgress(float progress)
	{
		Progress = Mathf.Clamp01(progress);
		if (ProgressUpdated != null) {
			ProgressUpdated();
		}
	}

	/// <summary>
	/// Moves the progress on by a share; the task's end sets it to 1 in any case.
	/// </summary>
	protected void AddProgress(float amount)
	{
		SetProgress(Math.Min(0.99f, Progress + amount));
	}

	void OnDestroy()
	{
		ReleaseTransition();
	}
}
