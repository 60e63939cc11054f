// Stand-in for NGUI (outside code): TypewriterEffect, writes a label's text out a few characters per second.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Setting FullText starts typing it into the UILabel on the same object: charsPerSecond
/// characters a second (real time), pausing delayOnPeriod seconds after each '.', '!' or '?'.
/// When the whole text shows, or on Finish, onFinished runs once for that text. Without
/// FullText, typing starts from the label's text on the first frame.
/// </summary>
public class TypewriterEffect : MonoBehaviour
{
	/// <summary>The effect whose onFinished is running.</summary>
	public static TypewriterEffect current;

	public int charsPerSecond = 20;
	public float fadeInTime = 0f;
	public float delayOnPeriod = 0f;
	public bool keepFullDimensions = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFullText;
	int mShown = 0;
	float mWait = 0f;
	bool mActive = false;

	public string FullText
	{
		get { return mFullText; }
		set
		{
			mFullText = value ?? "";
			mShown = 0;
			mWait = 0f;
			mActive = true;
		}
	}

	/// <summary>True while text is still being typed.</summary>
	public bool isActive
	{
		get { return mActive; }
	}

	UILabel label
	{
		get
		{
			if (mLabel == null)
			{
				mLabel = GetComponent<UILabel>();
			}
			return mLabel;
		}
	}

	void Update()
	{
		if (mFullText == null && label != null)
		{
			FullText = label.text;
		}
		if (!mActive)
		{
			return;
		}

		mWait -= Time.unscaledDeltaTime;
		float perChar = charsPerSecond > 0 ? 1f / charsPerSecond : 0f;
		while (mActive && mWait <= 0f && mShown < mFullText.Length)
		{
			char c = mFullText[mShown];
			mShown++;
			mWait += perChar;
			if (c == '.' || c == '!' || c == '?')
			{
				mWait += delayOnPeriod;
			}
		}
		Show();
		if (mShown >= mFullText.Length)
		{
			Done();
		}
	}

	/// <summary>Shows the whole text now and ends the typing.</summary>
	public void Finish()
	{
		if (!mActive)
		{
			return;
		}
		mShown = mFullText.Length;
		Show();
		Done();
	}

	void Show()
	{
		if (label != null)
		{
			label.text = mFullText.Substring(0, mShown);
		}
	}

	void Done()
	{
		mActive = false;
		TypewriterEffect before = current;
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
		}
		finally
		{
			current = before;
		}
	}
}
