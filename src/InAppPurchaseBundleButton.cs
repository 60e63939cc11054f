/*
 * Shows a HUD button for the bundle whose timeline ends soonest, with a countdown and a portrait
 * loaded from that bundle. Start enables the object only when bundle timelines are on and IAPs are
 * not disabled, then runs Setup and subscribes it to the profile's timeline updates; OnDestroy
 * removes that subscription. Setup stores the chosen timeline in timelineShown, which the click
 * handler later reads to log analytics and open that timeline's dialog.
 */
using System.Collections.Generic;

using UnityEngine;

using com.torvinex.wolf.model;
using com.torvinex.wolf.util;
using com.torvinex.wolf.config;

// Bundle button on the HUD
public class InAppPurchaseBundleButton : MonoBehaviour {
	// UI references
	[SerializeField] private GameObject switchRoot;             // The root object that gets switched off when there is no bundle
	[SerializeField] private ButtonSymbol button;               // The button
	[SerializeField] private Countdown countdown;               // The countdown shown around the button
	[SerializeField] private UIScalingSprite buttonImage;       // The sprite on the button
	[SerializeField] private Material buttonImageMaterial;      // The material for the button image

	// State
	private UserTimeline timelineShown;                         // The current timeline, if there is one

	// Things that need to happen on startup
	private void Start () {
		// Both flags resolve to false when unset, so the button appears only when bundle timelines
		// are switched on explicitly.
		gameObject.SetActive(Config.Shared.feature.bundleTimelines.Resolve(false) && !Config.Shared.feature.disableIAPs.Resolve(false));
		if(Session.HasProfile)
		{
			Setup();
			// Paired with the removal in OnDestroy, so the profile's event stops calling into this
			// component once it is gone.
			Session.Instance.Profile.Timelines.Updated += Setup;
		}
	}

	private void OnDestroy()
	{
		if(Session.HasProfile)
		{
			Session.Instance.Profile.Timelines.Updated -= Setup;
		}
	}

	/// <summary>
	/// Generic setup method, run at startup and timeline update.  Hides and shows this object, sets up the bundle button image, and sets up analytics.
	/// </summary>
	private void Setup()
	{
		// Setup can run from the timeline event after the component is destroyed; Unity's
		// destroyed-object check returns early in that case.
		if(!this)
		{
			return;
		}
		timelineShown = Session.Instance.Profile.Timelines.GetTimelineWithBundleEndingSoonest();
		if(timelineShown != null)
		{
			if(countdown)
			{
				// The countdown is shown only when the timeline has a next event, and only then
				// gets a target time.
				countdown.gameObject.SetActive(timelineShown.NextEvent.HasValue);
				if(timelineShown.NextEvent.HasValue)
				{
					countdown.SetTargetTime(timelineShown.NextEvent.Value);
				}
			}
			if(buttonImage && timelineShown.Bundle != null && timelineShown.Bundle.buttonPortrait != null)
			{
				Logger.InfoCh("BUNDLE_BUTTON", "Loading " + timelineShown.Bundle.buttonPortrait.id);
				ResourceLoader.Instance.LoadInto(buttonImage, timelineShown.Bundle.buttonPortrait, false);
				Logger.InfoCh("BUNDLE_BUTTON", "Loaded " + buttonImage.atlas + " " + buttonImage.spriteName);
				buttonImage.ColoursAreRelativeUVs = true;
				if(buttonImageMaterial != null)
				{
					UIUtils.ResetMaterial(buttonImage, buttonImageMaterial);
				}
				// A bundle.view event is sent on every Setup that loads a portrait, so each
				// timeline update can send another one.
				Dictionary<string,string> parameters = new Dictionary<string, string>();
				parameters.Add("iap_timeline", timelineShown.Template.id);
				parameters.Add("iap_bundle", timelineShown.Bundle.id);
				Analytics.AddBundleParameters(parameters, timelineShown.Template, timelineShown.StepTemplate);
				Analytics.TrackEvent("bundle.view", parameters);
			}
		}
		if(switchRoot)
		{
			// With no timeline the root is switched off, while the countdown and image keep
			// whatever earlier setup left on them.
			switchRoot.SetActive(timelineShown != null);
		}
	}

	private void Update ()
	{

	}

	/// <summary>
	/// What happens when you click the bundle button.  Simply opens the relevant timeline step dialog with the button as the source.
	/// </summary>
	private void BundleClicked()
	{
		// The click is tracked even when no timeline is shown, in which case the parameters are
		// empty.
		Dictionary<string,string> parameters = new Dictionary<string,string>();
		if(timelineShown != null)
		{
			parameters["iap_timeline"] = timelineShown.Template.id;
			parameters["iap_bundle"] = timelineShown.Bundle.id;
			Analytics.AddBundleParameters(parameters, timelineShown.Template, timelineShown.StepTemplate);
			timelineShown.OpenDialog("hud_button");
		}
		Analytics.TrackEvent("bundle.click", parameters);
	}
}
