/*
 * Asks the player for a name, prefilled with a valid social username or else a generated one, and
 * enqueues a NamePlayerCommand when a valid name is confirmed. Validation, typing, blur and
 * confirm each send tracking events, and blur and confirm also send counts per character range.
 * The dialog ignores background closes, so it closes only after a valid confirm and may then open
 * a follow-up prefab.
 */
using com.torvinex.wolf.config;
using UnityEngine;
using com.torvinex.wolf.comms;
using System;
using System.Collections.Generic;

public class NamePlayerDialog : BaseDialog
{
	public UILabel label;
	public UIInput input;
	[SerializeField] ButtonSymbol submitButton; 
	public GameObject postNamingDialog;
	public UILabel errorText;
	TweenAlpha errorTextTween;

	string socialName;    
	string lastRandom;
	int numTimesRandomClicked = 0;

	public static NamePlayerDialog Show()
	{
		NamePlayerDialog dialog = RootUI.AddDialogPrefab<NamePlayerDialog>(ResourceLoader.Instance.Load("UI/dialogs/NameYourVillageDialog"));
		return dialog;
	}

	public static NamePlayerDialog ShowRename()
	{
		UnityEngine.Object resource = ResourceLoader.Instance.Load(Config.UIConfig.changeNameDialog);
		NamePlayerDialog dialog = RootUI.AddDialogPrefab<NamePlayerDialog>(resource);
		return dialog;
	}

	protected override void AddTrackingParameters (Dictionary<string, string> parameters)
	{
		base.AddTrackingParameters(parameters);
		// A quantity a caller has already set is kept; otherwise the current input length is used.
		if(!parameters.ContainsKey("ig_item_quantity"))
		{
			parameters.Add("ig_item_quantity", input.value.Length.ToString());
		}
		parameters.Add("ig_item_group", "account creation");
	}

	protected override void Start()
	{
		base.Start();
		if(label)
		{
			label.text = Lang.Tran("name-your-village");
		}
		// The limit is the configured maximum capped at 24; e.g. a config value of 30 gives 24,
		// and 16 gives 16.
		input.characterLimit = Mathf.Min(Config.Shared.globals.maxPlayerName, 24);
		input.onValidate = ((string text, int charIndex, char addedChar) => {
			TrackEvent("text.input.validcheck");
			return CharUtils.ValidateNameInput(text, charIndex, addedChar);
		}); //Validate between the START and FINISH tracking events to keep track of "erasing" behaviour
		
		input.onSubmit.Add(new EventDelegate(() => {
			TrackRanges("text.input.blur");
		}));
		
		input.onChange.Add(new EventDelegate(() => {
			TrackEvent("text.input.changed");
		})); //Track "typing" behaviour
		
		TrackEvent("text.input.start");
		if(submitButton)
		{
			submitButton.Enabled = true;
		}
		
		//Must set default text before setting error text, otherwise label input label doesn't handle the error text correctly.   
        socialName = CropSize(WolfSocial.GetUsername());
        // An invalid social name is cleared, so the default falls back to the generated name and a
        // confirmed name is never reported as social because of it.
        if (!PlayerInfo.IsNameValid(socialName))
            socialName = null;
        lastRandom = CropSize(NameGen.MakeName(false));
        input.defaultText = (!PlayerInfo.IsNameValid(socialName)) ? lastRandom : socialName;

        SetErrorText(string.Empty);
	}

	protected override void Update()
	{
		base.Update();
	}

	public void RandomClicked()
	{
		numTimesRandomClicked++;
		// lastRandom is updated on each click so ConfirmClicked can tell a generated name from a
		// typed one.
		lastRandom = CropSize(NameGen.MakeName(false));
		input.value = lastRandom;
	}

	private static string CropSize(string name)
	{
		return PlayerInfo.CropName(name);
	}

	/// <summary>
	/// Counts non-whitespace characters per range name, starting each new range at zero; e.g. three
	/// non-space characters in one range give that range a count of 3.
	/// </summary>
	private Dictionary<string,int> CountCharacterRangeNames(string input)
	{
		Dictionary<string,int> results = new Dictionary<string, int>();
		foreach(char c in input)
		{
			if(!Char.IsWhiteSpace(c))
			{
				string rangeName = CharUtils.GetCharacterRangeName(c);
				int total;
				results.TryGetValue(rangeName, out total);
				results[rangeName] = total + 1;
			}
		}
		return results;
	}

	private void TrackRanges(string eventName)
	{
		foreach(var range in CountCharacterRangeNames(input.value))
		{
			// Sends one event per range found, so empty or all-whitespace input sends nothing.
			TrackEvent(eventName, new Dictionary<string, string>() {
				{"ig_item", range.Key},
				{"ig_item_quantity", range.Value.ToString()}
			});
		}		
	}

	private void SetErrorText(string text)
	{
		if(errorText)
		{
			errorText.gameObject.SetActive(true);
			if(errorTextTween != null)
			{
				// Resetting the previous tween lets a new message start fully visible and then
				// fade to zero over 10 seconds.
				errorTextTween.ResetToBeginning();
			}
			errorText.alpha = 1;
			errorText.text = text;
			errorTextTween = TweenAlpha.Begin(errorText.gameObject, 10.0f, 0.0f);			
		}
	}

	public void ConfirmClicked()
	{
		string username = input.value;
		// Blank or whitespace-only input falls back to the prefilled default, and that default is
		// the name validated and sent.
		if(username.Trim().Length == 0)
		{
			username= input.defaultText;
		}

		bool validUsername = PlayerInfo.IsNameValid(username); 
		TrackEvent("text.input.finish", new Dictionary<string, string>() {
			{"ig_item", validUsername ? "valid" : "invalid"},
			{"ig_item_quantity", username.Length.ToString()}
		});		
		TrackRanges("text.input.finish.stat");
        if (!validUsername)
        {
            SetErrorText(Lang.Tran("invalid-name", "That name is not valid"));
			return;
        }
		SetErrorText(string.Empty);
		
		NamePlayerCommand.CreateAndEnqueue(username, false);
		// The funnel page is social when the sent name equals the social name, random when it
		// equals the last generated name, and custom otherwise.
		Analytics.TrackEvent("name.changed", new Dictionary<string, string>() {
			{"ig_progress", numTimesRandomClicked.ToString()},
			{"app_funnel_page", (username == socialName) ? "social" : (username == lastRandom ? "random" : "custom")},
			{"player_name", username}
		});
		// The dialog closes before any follow-up prefab is added.
		Close();
		if (postNamingDialog != null)
		{
			RootUI.AddDialogPrefab(postNamingDialog);
		}
	}

	//we can't allow people to manually close this dialog
	public override void CloseFromBackground()
	{
	}
}
