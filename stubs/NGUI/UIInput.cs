// Stand-in for NGUI (outside code): UIInput, a text field that keeps its value and shows it (or its hint) on its label.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// There is no keyboard here: Insert types text into the field (each character through
/// onValidate, up to characterLimit) and Submit ends the entry. onChange runs when the value
/// changes, onSubmit on Submit; UIInput.current is the field while they run.
/// </summary>
public class UIInput : MonoBehaviour
{
	/// <summary>Returns the character to add, or 0 to refuse it.</summary>
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	/// <summary>The field whose callbacks are running.</summary>
	public static UIInput current;

	public UILabel label;
	public int characterLimit = 0;
	public OnValidate onValidate;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";
	[SerializeField] protected string mDefaultText = "";

	/// <summary>The hint shown on the label while the value is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	/// <summary>The entered text, cut to characterLimit.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit)
			{
				v = v.Substring(0, characterLimit);
			}
			if (mValue != v)
			{
				mValue = v;
				UpdateLabel();
				Run(onChange);
			}
		}
	}

	protected virtual void Start()
	{
		UpdateLabel();
	}

	/// <summary>Types the text at the end of the value, as a keyboard would.</summary>
	public void Insert(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		string v = mValue;
		foreach (char typed in text)
		{
			if (characterLimit > 0 && v.Length >= characterLimit)
			{
				break;
			}
			char c = onValidate != null ? onValidate(v, v.Length, typed) : typed;
			if (c != 0)
			{
				v += c;
			}
		}
		value = v;
	}

	/// <summary>Ends the entry: onSubmit runs.</summary>
	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = before;
		}
	}

	void UpdateLabel()
	{
		if (label != null)
		{
			label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
		}
	}
}
