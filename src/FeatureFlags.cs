/*
 * Holds a large set of tunable settings as public, writable instance fields, and each field gets
 * its starting value from its initializer, so every new instance begins with the same defaults.
 * Fields without an initializer take the C# default: false for bool, 0 for int and 0f for float.
 * The class has no methods or constructor body and makes no checks, so nothing here limits a
 * value, keeps a minimum below its maximum, or ties one field to another. Any code holding an
 * instance can change a field at any time, and the change is seen only through that instance.
 */
using System;
using Holoville.HOTween;
using com.torvinex.wolf.config;
using com.adjust.sdk;

public class FeatureFlags
{
	public int UI_FeaturesUISize = 34;
	public bool Features_AskEmailAccess;
	public bool Features_Analytics = true;
	public bool Features_PersonalContests = true;
	/// <summary>
	/// Starts at -1 rather than the int default of 0, so a fresh instance holds a negative value
	/// here while every other int field starts at zero or above.
	/// </summary>
	public int Features_OverrideTutorialGroup = -1;
	public bool Test_AlwaysShowLastReplay;
	public bool Test_LogResLoadTimes;
	public bool Features_ChatOnlineStatus = true;
	public bool Features_KingdomLeague = true;
	public bool Features_Armoury = true;
	public bool Features_EntityViewPooling = true;
	public bool Test_LogAudio;
	
	public int GamePlay_PathFindBudgetPerTick = 10;
	public int GamePlay_PathFindMinCost = 3;
	public bool GamePlay_AttackDragTarget = true;
	/// <summary>
	/// These three bools have no initializer, so each new instance starts with all of them false.
	/// </summary>
	public bool GamePlay_WhosYourDaddy;
	public bool GamePlay_PowerOverwhelming;
	public bool GamePlay_PowerUnderwhelming;
	
	public bool Battle_ShowCombatText = true;
	public int Battle_WallRepathfindRange = 5;
	/// <summary>
	/// No initializer, so this starts at 0f; the same holds for Map_WorldRegionMoveInOffset further
	/// down.
	/// </summary>
	public float Battle_TransformIfTargetFurtherThan;
	public float Battle_BuildingDestroyShakeIntensity = 0.1f;
	public float Battle_BuildingDestroyShakeTime = 0.3f;
	public bool Battle_HealthBar = true;
	public float Battle_EndDelay = 1.5f;
	public bool Battle_ShowRaidableRemains = true;
	public bool Battle_ScoutingShowTitan = true;
	public bool Battle_Change_SFX_On_Troop;
	public float Battle_DeployRadiusOffsetY = 120f;
	public bool Battle_CommandFromDraggingTroop = true;
	public bool Battle_ProjectilePooling = true;
	public int Battle_MinimumTroopsAllowed = 2;
	
	public float Separation_KnockbackScoutMultiplier = 2f;
	public float Separation_KnockbackGlobalMultiplier = 1f;
	public float Separation_ProjectileWithinProximityTimeToTarget = 0.35f;
	
	public float Map_AllianceZoomThreshold_Role = 15f;
	public float Map_AllianceZoomThreshold_Project = 20f;
	public float Map_AllianceProjectZoomAmount = 13f;
	public float Map_WorldRegionZoomInOffset = 10f;
	public float Map_WorldRegionZoomInTime = 1f;
	public float Map_WorldRegionZoomOutTime = 1f;
	public float Map_WorldRegionOpenTimeFactor = 0.8f;
	public float Map_WorldRegionMoveInOffset;
	public float Map_WarCameraPanTime = 1f;
	public float Map_WarCameraZoomTime = 1f;
	public float Map_WarCameraZoomAmount = 19f;
	public float Map_WarCameraFirstTweenTime = 8f;
	public float Map_WarCameraFocusOffset = 1f;
	/// <summary>
	/// EaseType comes from the HOTween namespace imported above, and this is the only field that
	/// uses it.
	/// </summary>
	public EaseType Map_WarCameraFirstTweenEaseType = EaseType.EaseInOutQuint;
	public float Map_WarZoomThreshold_Player = 20f;
	
	public int Display_TargetFPS = 30;
	public bool Display_GreyBoxFallback = true;
	public bool Display_BattleEffects = true;
	public bool Display_Particles = true;
	public bool Display_Troops = true;
	public bool Display_Buildings = true;
	public bool Display_BuildingBasePlates = true;
	public bool Display_Walls = true;
	public bool Display_BuildingProps = true;
	public bool Display_Projectiles = true;
	public bool Display_UsePooling = true;
	public bool Display_DeployabilityGrid = true;
	public bool Display_ShowTransitionQueue;
	public bool Display_Canvas = true;
	/// <summary>
	/// Each of these four fields uses the BooleanOrDontCare type and starts at its DontCare member,
	/// not at a plain true or false.
	/// </summary>
	public BooleanOrDontCare Display_HighGeneralLOD = BooleanOrDontCare.DontCare;
	public BooleanOrDontCare Display_HighLightingLOD = BooleanOrDontCare.DontCare;
	public BooleanOrDontCare Display_HighWaterLOD = BooleanOrDontCare.DontCare;
	public BooleanOrDontCare Display_HighShadowsLOD = BooleanOrDontCare.DontCare;
	public bool Display_ViewRegisterModels = true;
	public bool Display_ViewEntities = true;
	public bool Technique_AirLandsWhereSafe;
	
	public bool Plugins_AdjustDebug = true;
	/// <summary>
	/// Uses the log level enum nested in AdjustUtil from the imported Adjust SDK namespace, and
	/// starts at Info.
	/// </summary>
	public AdjustUtil.LogLevel Plugins_AdjustLogLevel = AdjustUtil.LogLevel.Info;

	public bool Hud_HealthBarOnButtons;
	public bool Hud_TechniqueButtonAboveTarget;

	public bool TechniqueCam_Enabled;

	public bool Technique_TickRateEnabled;
	public bool Technique_OneAtATime;
	
	public bool ActionCam_Enabled;
	public bool ActionCam_LoopShuttleForever;

	public bool FightCam_Enabled;
	
	public bool Deploy_DragDisabled;
	public bool Deploy_SlowsDownTime = true;
	
	public bool Camera_EditCamEnabled;
	
	public bool Hud_VisualiseArrows;
	
	public bool Deploy_ShowGrid;
	public bool Camera_SpaceShipPanEnabled;
	
	public bool TechniqueTap_AutoSelect;
	public bool TechniqueTap_HideHud;
	
	/// <summary>
	/// This flag and DispatchMissionsEnabled further down are two separate fields that both start
	/// false; setting one leaves the other unchanged.
	/// </summary>
	public bool DispatchMissions_Enabled;

	public float Car_SteerThreshold = 5f;
	public float Car_LookAhead = 6f;
	public float Car_LookAngle = 25f;
	
	public float Technique_TickRate = 10f;
	public int Technique_CostRise = 2;
	
	public float TechniqueCam_Distance = 32f;
	public float TechniqueCam_Height = 12f;
	public float TechniqueCam_MaxTurnDegrees = 15f;
	public float TechniqueCam_ReturnDuration = 1.2f;
	public float TechniqueCam_LookSpeed = 10f;
	public float TechniqueCam_Speed = 10f;
	public bool TechniqueCam_FollowGunnerProjectile = true;
	
	public int Hud_MinimumManaForScoutView = 3;
	public float Hud_AbilityArrowSpacing = 1f;
	public bool Hud_ReinforcementCountdown = true;
	public float Hud_DeployedTroopButtonScale = 0.8f;
	public float Hud_DeployedTroopButtonPositionVertical = -160f;
	public float Hud_ReinforcementTroopButtonVerticalOffset = -350f;
	public float Hud_TechniqueTroopButtonScale = 0.9f;
	public float Hud_TechniqueTroopButtonOffscreenPositionVertical = -160f;
	public float Hud_TechniqueTroopButtonUnavailablePositionVertical = -50f;
	public float Hud_TechniqueTroopButtonAvailablePositionVertical = -5f;
	
	public float Hud_CameraPanTime = 0.2f;
	public bool Hud_CameraPanOnPress = true;
	public float Hud_CameraPanVerticalOffset = -100f;
	public float Hud_CameraPanScreenBoundaryHorizontal = 0.1f;
	public float Hud_CameraPanScreenBoundaryVertical = 0.1f;
	public float Hud_CameraZoomSmoothTime = 0.01f;
	public float Hud_CameraPosSmoothTime = 0.08f;
	/// <summary>
	/// With the defaults, the minimum of 38 is below the maximum of 50, but nothing in the class
	/// keeps that order if either value is changed.
	/// </summary>
	public float Hud_CameraAngleMin = 38f;
	public float Hud_CameraAngleMax = 50f;
	public float Camera_ZoomFactorMouse = 12f;
	public float Camera_ZoomFactorTouch = 0.11f;
	
	/// <summary>
	/// Each of the three points (spawn, holding, leave) is stored as three separate floats, not as
	/// one vector. For example, the spawn point defaults to (85, -19, 8).
	/// </summary>
	public float Shuttle_SpawnPointX = 85f;
	public float Shuttle_SpawnPointY = -19f;
	public float Shuttle_SpawnPointZ = 8f;
	public float Shuttle_HoldingPointX = 2f;
	public float Shuttle_HoldingPointY = -42f;
	public float Shuttle_HoldingPointZ = 19f;
	public float Shuttle_LeavePointX = 63f;
	public float Shuttle_LeavePointY = -42f;
	public float Shuttle_LeavePointZ = 8f;
	public float Shuttle_BankScale = 0.7f;
	public float Shuttle_PitchScale = 0.5f;	
	public float Shuttle_LookaheadByRatio = 0.1f;
	public float Shuttle_FinalCooldown = 0.1f;
	
	public float Reinforcements_TickRate = 0.5f;
	public float Reinforcements_TickRateTime = 0.65f;
	
	public int Deploy_Depth = 3;
	public int Deploy_BackDepth = 15;
	
	public float BuildingShake_Time = 0.4f;
	/// <summary>
	/// The X, Y and Z periods (1000, 3900, 3100) differ per axis, and the magnitudes are 0.005,
	/// 0.005 and 0.004.
	/// </summary>
	public float BuildingShake_PeriodX = 1000f;
	public float BuildingShake_PeriodY = 3900f;
	public float BuildingShake_PeriodZ = 3100f;
	public float BuildingShake_MagnitudeX = 0.005f;
	public float BuildingShake_MagnitudeY = 0.005f;
	public float BuildingShake_MagnitudeZ = 0.004f;
	
	public float Warrior_CameraShake = 0.8f;
	public float Warrior_CameraShakeTime = 0.2f;
	
	public bool Deploy_DeployAnywhere = true;
	public float Entrance_EdgeBias = 0.1f;

	public float Shuttle_TimeBetweenSpawns = 0.1f;
	public float Shuttle_TimeToFlyAway = 3f;
	
	public bool Hud_ScrollWhileDeployingTechniques = true;
	public float Hud_ScrollBound = 0.2f;
	public float Hud_ScrollRate = 5f;
	
	/// <summary>
	/// With the defaults, the maximum is 1.2 and the minimum is 0.2, a spread of 1.0.
	/// </summary>
	public float Hud_TechniqueWorldButtonMaxScale = 1.2f;
	public float Hud_TechniqueWorldButtonMinScale = 0.2f;
	
	public float GamePlay_PathFindShootRangeCost = 0.5f;
	
	public float TechniqueCam_MinZoomSize = 2f;
	
	public float ActionCam_Altitude = 4f;
	public float ActionCam_LandingSpotDistance = 6f;
	public float ActionCam_PositionX = 49f;
	public float ActionCam_PositionY = 24f;
	public float ActionCam_PositionZ = -5f;
	public float ActionCam_TargetHalfSize = 4f;
	public bool ActionCam_FovJitterEnabled = true;
	public float ActionCam_FovAccelerationRatio = 0.75f;
	public float ActionCam_FovVelocityRatio = 0.125f;
	public float ActionCam_FovJitter = 0.02f;
	public bool ActionCam_TargetJitterEnabled = true;
	public float ActionCam_TargetAccelerationRatio = 0.75f;
	public float ActionCam_TargetVelocityRatio = 0.125f;
	public float ActionCam_TargetJitter = 0.05f;
	
	/// <summary>
	/// Defaults to Single.MaxValue, which the using System directive makes reachable by its short
	/// name. No finite float is greater than it, so a test of the form value &gt; threshold is
	/// false for every finite value unless the field is lowered.
	/// </summary>
	public float UI_BattleZoneScrollHideThreshold = Single.MaxValue;
	
	public float FightCam_Distance = 6.5f;
	public float FightCam_Height = 3f;
	public float FightCam_FocusHeight = 1.4f;
	public float FightCam_MoveSpeed = 5f;
	public float FightCam_RotateSpeed = 55f;
	
	public bool CanvasShuttles_BattleDeparture = true;
	public bool CanvasShuttles_BattleReturn = true;
	/// <summary>
	/// The default of 2.25 is 1.5 squared.
	/// </summary>
	public float GamePlay_AttackDragTargetRangeSq = 2.25f;
	
	public float Deploy_ThresholdDist = 20f;
	public float Deploy_ThresholdTime = 0.3f;
	public bool Deploy_EdgesOnly = true;
	public int Deploy_EdgeWidth = 10;
	public int Deploy_EdgeCornerDist = 10;
	public int Deploy_EdgeLength = 21;
	
	/// <summary>
	/// The start zoom (0.5) is below the end zoom (0.8). The campaign values below use the same
	/// start with a smaller end of 0.7, and both use an offset of 4.
	/// </summary>
	public float Camera_BattleIntroStartZoom = 0.5f;
	public float Camera_BattleIntroEndZoom = 0.8f;
	public float Camera_BattleIntroOffsetFromBottom = 4f;
	
	public float Camera_CampaignIntroStartZoom = 0.5f;
	public float Camera_CampaignIntroEndZoom = 0.7f;
	public float Camera_CampaignIntroOffsetFromBottom = 4f;
	
	public bool Deploy_ShowAsset = true;
	
	public float EditCam_MoveSpeed = 3f;
	public float EditCam_RotateSpeed = 3f;
	public float EditCam_ReturnSpeed = 0.3f;
	
	public float View_BuildingScale = 0.9f;
	
	/// <summary>
	/// The canvas range (23 to 130) and the battle range (23 to 100) share a minimum of 23. The
	/// low-LOD setting has only a maximum of 80, with no minimum field.
	/// </summary>
	public float Camera_HeightCanvasMax = 130f;
	public float Camera_HeightCanvasMin = 23f;
	public float Camera_HeightBattleMax = 100f;
	public float Camera_HeightBattleMin = 23f;
	public float Camera_HeightLowLodMax = 80f;
	/// <summary>
	/// Each array has three elements, and the last element defaults to 0 in all three arrays.
	/// Arrays are reference types, so each instance builds its own arrays, but assigning one of
	/// these arrays to another variable shares it, and a change to an element is then seen through
	/// both.
	/// </summary>
	public float[] Camera_ExtentsCanvas = new float[3] { 43f, 35f, 0f };
	public float[] Camera_ExtentsBattle = new float[3] { 35f, 30f, 0f };
	public float[] Camera_ExtentsLowLod = new float[3] { 25f, 28f, 0f };
	
	public bool UI_TroopScale;
	
	public float Minion_Speed = 6f;
	public float Minion_Time = 0.5f;
	public float Minion_Distance = 5f;
	
	public float Camera_SpaceShipPanReturnTime = 1.8f;
	
	/// <summary>
	/// The select radius and the target select radius both default to 0.05 but are separate fields.
	/// </summary>
	public float TechniqueTap_SelectRadius = 0.05f;
	public bool TechniqueTap_Enabled = true;
	public float TechniqueTap_TargetSelectRadius = 0.05f;
	public float TechniqueTap_TickRate = 0.1f;
	public bool TechniqueTap_HighlightTroopWhenReady = true;
	
	public bool Battle_DefendersMelee = true;
	public bool Battle_DefendersStartWithTechnique = true;
	public bool TechniqueTap_HighlightSelectedTroop = true;
	public bool TechniqueTap_HighlightSelectedTroopTargets = true;
	public bool TechniqueTap_TapAnywhere = true;
	public bool CanvasTroops_CongaEnabled = true;
	public bool TechniqueTap_HighlightSelectedTroopRadius = true;
	
	public float TroopSelect_ScrubCutoff = 0.5f;
	public float TroopSelect_ScrubMaxSpeed = 0.5f;
	
	public float StatDisplay_MaxRange = 8f;
	public float StatDisplay_MaxAttackSpeed = 6f;
	/// <summary>
	/// The default is 3.01, just above 3, rather than a round number.
	/// </summary>
	public float StatDisplay_MaxWalkSpeed = 3.01f;

	public bool UI_TypewriterEffect = true;
	public bool UI_BlurDialogueBackground = true;
	
	public float UI_HealthBarScale = 1f;
	public bool UI_HealthBarDecreaseWithMaxHP;
	public float UI_HealthBarMinHPScale = 0.5f;	
	
	public float UI_BlurSpread = 1.2f;

	public bool UI_RemoteHoloShader = true;
	public bool UI_HealthBarAlwaysForTroops;

	public bool Canvas_TappableTroops = true;
	
	public float XPBar_ScaledFillSpeed = 0.1f;	
	public float XPBar_ExperiencePerSecond = 10f;
	public float XPBar_FastForwardSpeed = 10f;
	
	public bool Debug_ChangeTroopsInBattle;
	
	public bool Debug_TextIds;
	public bool Debug_TextWWWW;
	
	public bool TeamScreen_UnloadTileWorldAlways;
	public bool TeamScreen_UnloadTileWorldOnLowPerformance = true;
	
	public bool Show_PowerLevels = true;
	
	/// <summary>
	/// The defaults rise in order: small 2, med 4.5, large 6.5. Nothing enforces this order if a
	/// value is changed.
	/// </summary>
	public float RangeThreshold_Small = 2f;
	public float RangeThreshold_Med = 4.5f;
	public float RangeThreshold_Large = 6.5f;

	public bool DispatchMissionsEnabled;
	
	public float CanvasShuttles_BattleButtonDelay = 1f;

	public float Shuttle_CanvasSpawnOffset = 2.5f;
	
	public bool Canvas_TroopsTraverseRocks = true;
	
	/// <summary>
	/// Both intensity and time rise from low to high: 0.1 for 0.3, then 0.25 for 0.75, then 0.8 for
	/// 0.9.
	/// </summary>
	public float Battle_AbilityScreenShakeIntensityLow = 0.1f;
	public float Battle_AbilityScreenShakeTimeLow = 0.3f;
	
	public float Battle_AbilityScreenShakeIntensityMed = 0.25f;
	public float Battle_AbilityScreenShakeTimeMed = 0.75f;
	
	public float Battle_AbilityScreenShakeIntensityHigh = 0.8f;
	public float Battle_AbilityScreenShakeTimeHigh = 0.9f;
	
	public float Hud_CameraZoomInputSmoothTime = 0.01f;
	public float Hud_CameraZoomInputSmoothSpeed = 6f;
	
	/// <summary>
	/// Fast and slow multipliers default to 2 and 0.5, which are reciprocals of each other; the
	/// radius multiplier starts at 1.
	/// </summary>
	public float Separation_MinPenetration = 0.5f;
	public float Separation_RadiusMultiplier = 1f;
	public float Separation_Force = 0.25f;
	public float Separation_FastMultiplier = 2f;
	public float Separation_SlowMultiplier = 0.5f;

	public bool Shuttle_AutoFillEmptySpaces;
	
	/// <summary>
	/// These three bools all start false, so a new instance begins with all of them off.
	/// </summary>
	public bool IAP_ErrorBeforeServerConsumes;
	public bool IAP_ErrorAfterServerConsumes;
	public bool IAP_SimulateServerRejectConsume;
	
	/// <summary>
	/// Last field of the class. Like the others, it is only data here, and any behaviour comes from
	/// code that reads it.
	/// </summary>
	public float GamePlay_PathCostPerRobotPath = 0.5f;
}
