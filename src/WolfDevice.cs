/*
 * Chooses a device profile from config by matching the device model against each profile's model
 * patterns. From that profile, the platform and feature overrides, it derives static quality flags
 * and LOD levels, and it applies the quality level, target frame rate and UI texture scale.
 * PreloadInit runs this with the baked config and UpdateUsingConfig with the shared config; a
 * config with no profiles keeps the current profile. UpdateDeviceDetails separately classifies the
 * screen as a tablet from its DPI, and Android-only queries fall back on failure.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class WolfDevice
{
	/// <summary>
	/// Width in inches at or above which UpdateDeviceDetails treats the screen as a tablet.
	/// </summary>
	public const float MIN_TABLET_SCREEN_WIDTH_INCHES = 4.5f;

	static string _model;
	static Comparison<DeviceProfileTemplate> any;

	public static bool IsLowPerformance;
	public static bool IsUltraLOD;
	public static bool IsTablet;
	public static bool IsLowMemory;
	public static ELODLevel GeneralLOD = ELODLevel.High;
	public static ELODLevel LightingLOD;
	public static ELODLevel WaterLOD;
	public static ELODLevel ShadowsLOD;
	/// <summary>
	/// Starts as a default template, so readers see a value before any profile is applied.
	/// </summary>
	public static DeviceProfileTemplate DeviceProfile{get;private set;} = new DeviceProfileTemplate();

	public static void PreloadInit()
	{
		GetAndApplyProfile(Config.SharedBaked);
	}

	/// <summary>
	/// Order matters here: IsLowPerformance must be final before GeneralLOD is derived from it, and
	/// the texture scale reads both IsLowMemory and IsLowPerformance.
	/// </summary>
	static void GetAndApplyProfile(GameConfig config)
	{
		DeviceProfile = GetMatchingProfile(config);

		IsLowPerformance = DeviceProfile.useLowQualityAssets;
		QualitySettings.SetQualityLevel((int)DeviceProfile.graphicsQualityLevel, true);

		// Only a device that its profile has not already marked low-performance can be demoted
		// here, and any failure of the query is ignored.
		if (!IsLowPerformance) {

			// this will catch devices that don't have a profile but are too low in GPU memory.
			try {
				// only on android when we use this gpu mem query.
				if (Application.platform == RuntimePlatform.Android && SystemInfo.graphicsMemorySize <= config.globals.lodLowAndroidGraphicsMemory) {
					IsLowPerformance = true;
				}
			} catch (Exception) {
			}
		}

		Application.targetFrameRate = GameFeatures.Instance.Display_TargetFPS;

        // Each LOD level comes from ParseLevelSetting, so a feature flag set to true or false
        // overrides the automatic level.
        GeneralLOD = ParseLevelSetting(IsLowPerformance ? ELODLevel.Low : ELODLevel.High, GameFeatures.Instance.Display_HighGeneralLOD);
        LightingLOD = ParseLevelSetting(LODEvaluator.EvaluateLighting(), GameFeatures.Instance.Display_HighLightingLOD);
        WaterLOD = ParseLevelSetting(LODEvaluator.EvaluateWater(), GameFeatures.Instance.Display_HighWaterLOD);
        ShadowsLOD = ParseLevelSetting(DeviceProfile.disableShadows ? ELODLevel.Low : ELODLevel.High, GameFeatures.Instance.Display_HighShadowsLOD);

		// Example: with a threshold of 2048 MB, a device reporting 1536 MB is low-memory.
		IsLowMemory = SystemInfo.systemMemorySize < config.globals.lowMemoryThresholdMb;
		IsUltraLOD = DeviceProfile.useUltraLOD;

        TouchScreenKeyboard.hideInput= config.uiConfig.hideKeyboardInputPreview;
       
        SAUICameraWidget.TextureOverScale = 1f;
		// Example: if the root UI height is 720, a screen taller than 1080 pixels gets double
		// texture scale, but only on a device that is neither low-memory nor low-performance.
		if(!IsLowMemory && !IsLowPerformance && Screen.height > (RootUI.Instance.Height * 1.5f)){
			SAUICameraWidget.TextureOverScale = 2f;
		}

        Logger.Info("Device profile: " + DeviceProfile.id +
                    "\n Device Model: " + Model +
                    "\n IsLowMemory: " + IsLowMemory +
					"\n IsLowPerformance: " + IsLowPerformance +
					"\n GeneralLOD: " + LODUtils.ToString(GeneralLOD) +
					"\n IsUltra: " + DeviceProfile.useUltraLOD +
					"\n Shadows: " + !DeviceProfile.disableShadows +
					"\n Blur: " + !DeviceProfile.disableBlur 
					+ "\n Screen.height: " + Screen.height
					+ "\n RootUI.Instance.Height: " + RootUI.Instance.Height 
					+ "\n SAUICameraWidget.TextureOverScale=" + SAUICameraWidget.TextureOverScale);
	}

	/// <summary>
	/// Profiles are sorted by descending priority, so priorities 10, 0, 5 become 10, 5, 0, and the
	/// last one is the fallback. The first profile whose newline-separated model patterns match
	/// wins. List.Sort is unstable, so profiles with equal priority have no guaranteed order.
	/// </summary>
	static DeviceProfileTemplate GetMatchingProfile(GameConfig config)
	{
		if (config.deviceProfiles.Length == 0) {
			return DeviceProfile; // bring in from Preload the cut-down profile we might have already sourced and applied 
		}

		// Profile ordering. The contract is that the last profile will always match everything.
		var sortedProfiles = new List<DeviceProfileTemplate>(config.deviceProfiles);
		sortedProfiles.Sort((DeviceProfileTemplate l, DeviceProfileTemplate r) => r.priority - l.priority);
		var fallback = sortedProfiles[sortedProfiles.Count - 1];

		// find the first device expression that matches
		var profile = fallback;
		foreach (DeviceProfileTemplate p in sortedProfiles)
		{
			var deviceExpressions = p.models.Split('\n');

			if (MatchesDeviceExpression(deviceExpressions))
			{
				profile = p;
				break;
			}
		}
		return profile;

	}

	/// <summary>
	/// Screen.dpi is 0 when unknown, and that case is treated as a phone. Example: 2048 pixels at
	/// 264 dpi is about 7.8 inches wide, a tablet; 1080 at 440 dpi is about 2.5, a phone.
	/// </summary>
	public static void UpdateDeviceDetails()
	{
		if(Screen.dpi > 0){
			float widthIns = Screen.width/Screen.dpi;
			float heightIns = Screen.height/Screen.dpi;
			Logger.InfoCh("UI", "Estimated physical screen size: " + widthIns + "x" + heightIns + "inches.");

			IsTablet = widthIns >= MIN_TABLET_SCREEN_WIDTH_INCHES;
		}else{
			Logger.InfoCh("UI", "Can not determine screen DPI, assuming phone.");
			IsTablet = false;
		}
		PrintSysInfo();
	}

	public static void PrintSysInfo(){
		Logger.InfoCh("UI", "Screen size: " + Screen.width + "x" + Screen.height + " DPI: " + Screen.dpi);
		Logger.InfoCh("UI", "Is Tablet: " + IsTablet);
		Logger.Info("SystemInfo.systemMemorySize = " + SystemInfo.systemMemorySize);
		Logger.Info("SystemInfo.graphicsMemorySize = " + SystemInfo.graphicsMemorySize);
		Logger.Info("SystemInfo.deviceModel = " + Model + " (" + SystemInfo.deviceModel + ")");
		Logger.Info("SystemInfo.graphicsDeviceVersion = " + SystemInfo.graphicsDeviceVersion);
		Logger.Info("SystemInfo.supportsShadows = " + SystemInfo.supportsShadows);
		Logger.Info("SystemInfo.graphicsShaderLevel = " + SystemInfo.graphicsShaderLevel);
		Logger.Info("SystemInfo.graphicsMultiThreaded = " + SystemInfo.graphicsMultiThreaded);
		Logger.Info("SystemInfo.processorCount = " + SystemInfo.processorCount);
		Logger.Info("Supports blur = " + IsBlurSupported());
		int maxTextureSize = GetMaxTextureSize ();
		// GetMaxTextureSize returns 0 on failure, so the size is logged only when the query
		// worked.
		if (maxTextureSize > 0) {
			Logger.Info ("Max texture size = " + GetMaxTextureSize ());
		}
	}

	public static float GetScreenRatio(){
		return (float)Screen.width / (float)Screen.height;
	}
	
	/// <summary>
	/// Example: 1024x768 gives 1.33 and counts as SD; 1920x1080 gives 1.78 and does not.
	/// </summary>
	public static bool IsSDScreenRatio(){
		return GetScreenRatio() < 1.6f;
	}

	public static void UpdateUsingConfig()
    {
        GetAndApplyProfile(Config.Shared);
    }

    public static bool IsBlurSupported()
    {
        return DeviceProfile != null && !DeviceProfile.disableBlur;
    }


    /// <summary>
    /// DontCare keeps the automatic level; False forces Low, and any other value forces High.
    /// </summary>
    static ELODLevel ParseLevelSetting(ELODLevel autoLevel, BooleanOrDontCare featureFlag)
    {
        if (featureFlag == BooleanOrDontCare.DontCare) {
            return autoLevel;
        }

        return featureFlag == BooleanOrDontCare.False ? ELODLevel.Low : ELODLevel.High;
    }

	static bool MatchesDeviceExpression(ICollection<string> deviceExpressions)
	{
		var model = Model.ToLower();

		string ignoreDummy;
		return MatchesDeviceExpression(model, deviceExpressions, out ignoreDummy);
    }

	/// <summary>
	/// Case-insensitive match of the model against patterns: "xyz" is exact, "xyz*" a prefix,
	/// "*xyz" a suffix and "*xyz*" a substring. Null patterns and trimmed patterns shorter than
	/// three characters are skipped, and the substring form needs more than three characters.
	/// Example: model "SM-G950F" matches "sm-g95*". match receives the trimmed lowercase pattern,
	/// or null.
	/// </summary>
	public static bool MatchesDeviceExpression(string model, ICollection<string> deviceExpressions, out string match)
	{
		var modelLower = model.ToLower();

		foreach (var expr in deviceExpressions)
        {
			if(expr == null){
				continue;
			}
			
			var term = expr.Trim().ToLower();

            if (term.Length < 3) {
                continue;
            }

            if (term.StartsWith("*")) {
                if (term.EndsWith("*")) {
                    // "*xyz*"
                    if (term.Length > 3) {
                        var sub = term.Substring(1, term.Length - 2);

                        if (modelLower.Contains(sub)) {
							match = term;
							return true;
                        }
                    }
                }
                else if (modelLower.EndsWith(term.Substring(1))) {
                    // "*xyz"
					match = term;
					return true;
                }
            }
            else if (term.EndsWith("*")) {
                // "xyz*"
                if (modelLower.StartsWith(term.Substring(0, term.Length - 1))) {
					match = term;
					return true;
                }
            }
            else {
                // "xyz"
                if (modelLower == term) {
					match = term;
					return true;
                }
            }
        }

		match = null;
		return false;
	}

	/// <summary>
	/// Reads GL_MAX_TEXTURE_SIZE through Java calls into the Android OpenGL ES 2.0 bindings,
	/// writing into a one-element IntBuffer; off Android, or on any failure, it logs and returns 0.
	/// </summary>
	public static int GetMaxTextureSize()
	{
		try
		{
			using (var glClass = new AndroidJavaClass("android.opengl.GLES20")) {
				using (var intBuffer = new AndroidJavaClass("java.nio.IntBuffer")) {
					// Get first integer and store it in intBuffer
					var intbuf = intBuffer.CallStatic<AndroidJavaObject>("allocate", 1);

					int GL_MAX_TEXTURE_SIZE = glClass.GetStatic<int>("GL_MAX_TEXTURE_SIZE");
					glClass.CallStatic("glGetIntegerv", GL_MAX_TEXTURE_SIZE, intbuf);

					// OpenGL should have written to intbuff. Pluck it out and read the value
					return intbuf.Call<int>("get", 0);
				}
			}
		} catch (Exception e) {
			Logger.Warn("Failed GetMaxTextureSize " + (e));
			return 0;
		}
	}

    /// <summary>
    /// Empty string when the Android class can't be read, for example off Android.
    /// </summary>
    public static string AndroidDesignName
    {
        get {
            try {
                var buildClass = new AndroidJavaClass("android.os.Build");
                return buildClass.GetStatic<string>("DEVICE");
            }
            catch (Exception e) {
                Logger.Warn("Failed to get android.os.Build.DEVICE" + e);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Cached after the first read. The result is SystemInfo.deviceModel, or "unknown" if that
    /// throws; the Android call only logs a warning when it fails.
    /// </summary>
    public static string Model
	{
		get {
			if (_model == null) {
	            try {
	                var buildClass = new AndroidJavaClass("android.os.Build");
	                _model = buildClass.GetStatic<string>("MODEL");
	            }
	            catch (Exception e) {
	                Logger.Warn("Failed to get android.os.Build.MODEL" + e);
	            }

	            try {
	                _model = SystemInfo.deviceModel;
	            }
	            catch (Exception) {
	                _model = "unknown";
	            }
	        }
            return _model;
		}
    }

	/// <summary>
	/// Reports and logs the unsupported flag of the profile applied most recently.
	/// </summary>
	public static bool IsUnsupported()
	{
        if (DeviceProfile.unsupported) {
            Logger.Info("Device Model: " + Model + " is not supported");
            return true;
        }

        Logger.Info("Device Model: " + Model + " is supported");
        return false;
	}
}
