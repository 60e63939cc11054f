/*
 * Boots the app from the startup scene. It sets landscape auto-rotation, drops any existing
 * session, loads expansion content, covers the screen with a transition and initialises the app,
 * then shows a pending error or starts a login. While content downloads, OnGUI draws a percentage
 * label and a bar from the progress callback. Login chooses between developer login, mocked comms,
 * an unsupported-device dialog, an email-access prompt and an online session start. Every branch
 * except the online one releases the transition lock itself; the online branch receives it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Threading;
using System.Diagnostics;

using com.torvinex.apelink;
using com.torvinex.profiler;
using com.torvinex.wolf.config;

public class Main : MonoBehaviour {

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void EarlyLoad()
	{
	}

	// Use this for initialization
	IEnumerator Start() {
		InitialiseApeLink();
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.AutoRotation;

		if (Session.Exists)
		{
			Session.Instance.Destroy();
		}

		// Progress and error are stored in fields that OnGUI reads each frame.
		yield return StartCoroutine(ObbLoader.Load((float progress) => { obbProgress = progress; }, (string error) => {
				obbError = error;
			}));

		// On failure the scene is reloaded after 15 seconds, which runs Start again and retries
		// the load.
		if( !string.IsNullOrEmpty(obbError) )
		{
			LogstashLogger.Instance.SendMessageWithJBLog( "Failed to load OBB: " + obbError, null );

			// Show the error for 15 secs before retrying
			yield return new WaitForSeconds(15.0f);
			Application.LoadLevel( "Main");
			yield break;
		}

		Transition.Lock trans = Transition.Show(TransitionType.Wolf);
		
		yield return null; // ensure all components are awake
		while (Transition.State == TranstionState.FadingIn)
		{
			yield return null; // hold off loading until transition covers
		}

		App.EnsureInit();

		// leave chance for touch input after scene change
        RootUI.Instance.TouchControlsEnabled = true; 

		// Takes one pending error, if any; when present, it is shown in place of the login.
		ErrorIncident errorIncident = App.Instance.Errors.Pop();
		if( errorIncident != null )
		{
			// Special case, config failed to load, show a suitable error and prompt to retry
			// These configs are vital for starting the app.
			if( Config.Shared == null || Config.Shared.globals == null )
			{
				ErrorIncident incident = new ErrorIncident( 12, "Something went wrong...\nPlease contact support if you continue to have this issue." );
				incident.FriendlyButtonText = "Retry";
                incident.ReleatedToAppIntegrity = true;// Timing issues
			}
		}

        WolfDevice.PreloadInit();

		if( errorIncident != null )
		{
			// Releases this lock, waits for the screen to clear, then drops every lock, so the
			// error shows over an uncovered screen.
			trans.Release();

			while (Transition.State != TranstionState.Clear)
			{
				yield return null;
			}

			Transition.ReleaseAllLocks();

			errorIncident.Show();
		}
		
		else
		{
			Login(trans);
			yield return null; // Allow one frame for components to start executing.
		}
	}

	/// <summary>
	/// Static, so it persists across scene reloads in the same process; only the first online
	/// attempt passes true.
	/// </summary>
	static bool triedLogInBefore = false;

	private void Login(Transition.Lock transitionLock)
	{
		if (DeviceSettings.DevLogin)
		{
			transitionLock.Release();
			DevLoginDialog.Show();
		}
		else if (DeviceSettings.MockedComms)
		{
			transitionLock.Release();
			Session.Instance.StartPlayingMocked(null);
		}
		else if (WolfDevice.IsUnsupported())
		{
            transitionLock.Release();
            string message = Lang.Tran("unsupported-device-prompt", "Sorry - Transformers: Earth Wars does not support your device model.");
            BasicDialog.Show(
				message,
				new Dictionary<string, Action>() {
					{ Lang.Tran("quit-confirm", "Yes"), () =>  {
						Application.Quit();
					}}
				}
			);
		}
		else if (!EmailAccessDialog.EnteredBefore && GameFeatures.Instance.Features_AskEmailAccess)
		{
			transitionLock.Release();
			EmailAccessDialog.Show(() => {
				App.Instance.Restart();
			});
		}
		else
		{
			// Only this branch passes the lock on instead of releasing it here.
			Session.Instance.StartPlayingOnline(EnvironmentPrefs.environment, 0, !triedLogInBefore, transitionLock);
		}

		// Set after every branch, so later online attempts pass false.
		triedLogInBefore = true;
	}

	// obb loading
	public UnityEngine.Object[] PreObbAssets;

	float obbProgress = 0f;
	string obbError = null;

	void OnGUI()
	{
		// Draws only while progress is strictly between 0 and 1.
		if( obbProgress > 0 && obbProgress < 1.0f )
		{
			GUIStyle bigStyle= new GUIStyle( GUI.skin.label );
			bigStyle.fontSize = 26;

			GUILayout.BeginArea( new Rect(0,0,Screen.width,Screen.height ) );
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();

			if( string.IsNullOrEmpty( obbError ) )
			{
				GUILayout.Label( string.Format("Downloading missing content.. {0}", obbProgress.ToString("P") ), bigStyle, GUILayout.MinWidth( Screen.width*0.5f ) );
			}
			else 
			{
				GUILayout.Label( obbError );
			}

			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.HorizontalScrollbar( 0, obbProgress, 0, 1 );
			GUILayout.FlexibleSpace();
			GUILayout.EndArea();
		}
	}

	// LOGGING
	
	static DateTime LogTime = DateTime.Now;

	/// <summary>
	/// Calls compile away unless NOT_FULL_RELEASE is defined. Each call logs the time elapsed since
	/// the previous call, or since the class was initialised for the first call.
	/// </summary>
	[System.Diagnostics.Conditional("NOT_FULL_RELEASE")]
	public static void StartupLog( string message )
	{
		DateTime now = DateTime.Now;
		UnityEngine.Debug.Log( now.ToString("u") + ": time since " + (now-LogTime) + " " + message );
		LogTime = now;
	}
	
	[System.Diagnostics.Conditional("NOT_FULL_RELEASE")]
	void InitialiseApeLink()
	{
		// Returns early when already initialised, so repeated runs of Start register the modules
		// only once.
		if( ApeLink.Instance != null )
		{
			return;
		}

		ApeLink.Initialise( true );
		ApeLink.Instance.RegisterModule( new ApeLinkProfilerModule() );
		ApeLink.Instance.RegisterModule( new ApeLinkJBConsoleModule() );
	}
}
