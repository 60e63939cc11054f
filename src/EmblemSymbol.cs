/*
 * Shows an avatar or an alliance emblem as a texture on a UI widget and/or a renderer, sharing
 * baked results through ResourceLoader's pool under a string pool id. The Setup overloads turn
 * profiles, flags and raw assets into such an id. They either show a texture already retained
 * under it or queue an EmblemSetup in pendingSetup. Each Update hands that setup to
 * EmblemSetup.Process, which loads the source textures when the loader allows and calls
 * SetupInternal to render them through a material into a new Texture2D; SetUpMainTexture then
 * optionally swaps in a masked copy. In an auto mode, Start subscribes to session and world events
 * whose handlers only set dirtyAuto, so the flag is re-resolved on the next Update; OnDestroy
 * removes the subscriptions when a profile exists and releases the retained textures.
 */
using UnityEngine;

using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

using VoidCore.Model;

[ExecuteInEditMode]
public class EmblemSymbol : MonoBehaviour, ISerializationCallbackReceiver, Symbolic
{
	
	/// <summary>
	/// Inserted between the pool id and the mask texture's name to form the pool key of a masked
	/// copy in SetUpMainTexture.
	/// </summary>
	const string MASK = "_MASK";

	/// <summary>
	/// Widgets tinted with the first pattern colour after every bake in SetupInternal; colour2
	/// takes the second colour, and the complement arrays take the complements of the same two
	/// colours.
	/// </summary>
	[SerializeField] UIWidget[] colour1;
	[SerializeField] UIWidget[] colour2;
	[SerializeField] UIWidget[] complementColour1;
	[SerializeField] UIWidget[] complementColour2;

	/// <summary>
	/// Chooses which session or world flag Start binds to; Disable leaves the symbol driven only by
	/// explicit Setup calls.
	/// </summary>
	public FlagSymbolAutoMode AutoMode = FlagSymbolAutoMode.Disable;
	/// <summary>
	/// FlagLight, FlagLightBias and LightRect are only sent to emblemMaterial, so they affect
	/// emblems and never avatars.
	/// </summary>
	public Texture2D FlagLight;
	public Color FlagLightBias;
	public Rect LightRect = new Rect(0f,0f,1f,1f);
	/// <summary>
	/// Used as both the pattern rect and the decal rect for alliance emblems.
	/// </summary>
	public Rect EmblemRect = new Rect(0f,0f,1f,1f);
	public Rect PatternRect = new Rect(0f,0f,1f,1f);
	public UITexture InnerTexture;
	/// <summary>
	/// Texture this symbol currently holds a pool reference on; SetTexture releases it before
	/// taking another, and OnDestroy releases it.
	/// </summary>
	private Texture retainedTexture;
	public Shader InnerEmblemShader;
	public Shader InnerAvatarShader;
	private Material emblemMaterial;
	private Material avatarMaterial;
	public Renderer TargetRenderer;
	/// <summary>
	/// When set, SetTexture gives TargetRenderer a new instance of this material on each texture
	/// change.
	/// </summary>
	public Material TargetRendererMaterial;

	public Texture2D MaskTexture;
	public Material MaskMaterial;
	/// <summary>
	/// Also decides whether the old masked texture is released when SetUpMainTexture replaces it,
	/// not only on destroy.
	/// </summary>
	public bool ReleaseMaskFromPoolOnDestoy = true;

	/// <summary>
	/// Set by the event handlers and consumed in Update, so several events in one frame lead to a
	/// single UpdateAutoMode.
	/// </summary>
	private bool dirtyAuto = false;

	/// <summary>
	/// Pool id of the texture last passed to SetTexture; SetUpMainTexture builds the mask key from
	/// it.
	/// </summary>
	private string poolId;
	private Texture2D pooledMaskedTexture;

	/// <summary>
	/// currentSetup is the last setup baked and lets Setup skip a request with the same pool id;
	/// pendingSetup waits in Update until EmblemSetup.Process succeeds, and a newer Setup call
	/// replaces it before then.
	/// </summary>
	private EmblemSetup currentSetup;
	private EmblemSetup pendingSetup;

	public enum FlagSymbolAutoMode
	{
		Disable,
		MyPersonalFlag,
		MyAllianceFlag,
		RivalAlliance,
		CanvasPersonalFlag,
		CanvasAllianceFlag,
	}
	
	/// <summary>
	/// emblemMaterial exists only if InnerEmblemShader is assigned, while the avatar material falls
	/// back to the Unlit/Texture shader when none is set.
	/// </summary>
	void Awake()
	{
		if(InnerTexture == null)
		{
			InnerTexture = GetComponentInChildren<UITexture>();
		}

		if(InnerEmblemShader)
		{
			emblemMaterial = new Material(InnerEmblemShader);
		}

		if(InnerAvatarShader == null)
		{
			InnerAvatarShader = Shader.Find("Unlit/Texture");
		}
		
		if(InnerAvatarShader != null)
		{
			avatarMaterial = new Material(InnerAvatarShader);
		}
	}

	void OnEnable()
	{
	}

	void Start()
	{
		SetupAutoMode();
	}

	public void OnBeforeSerialize()
	{
	}

	public void OnAfterDeserialize()
	{
	}

	/// <summary>
	/// Teardown reads the session profile, so it runs only when one exists; the masked texture is
	/// released only inside the retainedTexture check.
	/// </summary>
	void OnDestroy()
	{
		GameObjectUtils.Destroy(emblemMaterial);
		if(AutoMode != FlagSymbolAutoMode.Disable && Session.HasProfile)
		{
			TeardownAutoMode();
		}

		if(retainedTexture && ResourceLoader.HasInstance())
		{
			ResourceLoader.Instance.Pool.Release(retainedTexture);
			if(ReleaseMaskFromPoolOnDestoy)
			{
				ResourceLoader.Instance.Pool.Release(pooledMaskedTexture);
			}
		}
	}
	
	/// <summary>
	/// Subscribes to the events that can change which flag this mode shows, then resolves the flag
	/// once. Each subscription here has a matching removal in TeardownAutoMode, so adding a case
	/// means changing both. For CanvasAllianceFlag the membership event is wired only when the
	/// world's defender is the user, because UpdateAutoMode reads user.Alliance in that case.
	/// </summary>
	private void SetupAutoMode()
	{
		Alliance alliance = Session.Instance.MyAlliance;
		UserProfile user = Session.Instance.Profile;

		switch(AutoMode)
		{
		case FlagSymbolAutoMode.MyPersonalFlag:
			user.AllianceMembershipChanged += HandleAutoFlagChange;
			user.Info.FlagUpdated += HandleAutoFlagChange;
			if(alliance != null) alliance.Info.FlagUpdated += HandleAutoFlagChange;
			break;
		case FlagSymbolAutoMode.MyAllianceFlag:
			user.AllianceMembershipChanged += HandleAutoFlagChange;
			if(alliance != null) alliance.Info.FlagUpdated += HandleAutoFlagChange;
			break;
		case FlagSymbolAutoMode.RivalAlliance:
			user.AllianceMembershipChanged += HandleAutoFlagChange;
			WarContestStage war = user.Contests.War;
			Alliance rival = war.GetRivalAlliance();
			if(rival != null) rival.Info.FlagUpdated += HandleAutoFlagChange;
			break;
		// The canvas modes follow the defending owner of the current world, not the session user.
		case FlagSymbolAutoMode.CanvasPersonalFlag:
			WorldView view = WorldView.Current;
			if(view != null && view.World != null)
			{
				EntityOwner defender = view.World.DefensiveOwner;
				
				if(defender.PlayerInfo != null)
				{
					PlayerProfile defendingPlayer = defender.PlayerInfo.Profile;
					
					if(defendingPlayer != null)
					{
						defendingPlayer.Info.FlagUpdated += HandleAutoFlagChange;
						
						if(defendingPlayer.Alliance != null && defendingPlayer.Alliance.Info != null)
						{
							defendingPlayer.Alliance.Info.FlagUpdated += HandleAutoFlagChange;
						}
					}
				}
			}
			break;
		case FlagSymbolAutoMode.CanvasAllianceFlag:
			WorldView worldView = WorldView.Current;
			if(worldView != null && worldView.World != null)
			{
				EntityOwner defender = worldView.World.DefensiveOwner;
				
				if(defender.PlayerInfo != null)
				{
					Alliance defAlliance = defender.PlayerInfo.Alliance;
					
					if(defAlliance != null)
					{
						if(defAlliance != null && defAlliance.Info != null)
						{
							defAlliance.Info.FlagUpdated += HandleAutoFlagChange;
						}
					}
						
					if(defender.IsUserPlayer())
					{
						user.AllianceMembershipChanged += HandleAllianceMembershipChanged;
					}
				}
			}
			break;
		}

		UpdateAutoMode();
	}

	private void TeardownAutoMode()
	{
		Alliance alliance = Session.Instance.MyAlliance;
		UserProfile user = Session.Instance.Profile;
		
		// Removed for every mode; removing a handler that was never added leaves the event
		// unchanged.
		user.AllianceMembershipChanged -= HandleAutoFlagChange;
		
		switch(this.AutoMode)
		{
		case FlagSymbolAutoMode.MyPersonalFlag:
			user.Info.FlagUpdated -= HandleAutoFlagChange;
			if(alliance != null) alliance.Info.FlagUpdated -= HandleAutoFlagChange;
			break;
		case FlagSymbolAutoMode.MyAllianceFlag:
			if(alliance != null) alliance.Info.FlagUpdated -= HandleAutoFlagChange;
			break;
		case FlagSymbolAutoMode.RivalAlliance:
			WarContestStage war = user.Contests.War;
			// With no war stage there is no rival to unsubscribe from.
			Alliance rival = war == null? null: war.GetRivalAlliance();
			if(rival != null) rival.Info.FlagUpdated -= HandleAutoFlagChange;
			break;
		case FlagSymbolAutoMode.CanvasPersonalFlag:
			WorldView view = WorldView.Current;
			if(view != null && view.World != null)
			{
				EntityOwner defender = view.World.DefensiveOwner;
				
				if(defender.PlayerInfo != null)
				{
					PlayerProfile defendingPlayer = defender.PlayerInfo.Profile;
					
					if(defendingPlayer != null)
					{
						defendingPlayer.Info.FlagUpdated -= HandleAutoFlagChange;
						
						if(defendingPlayer.Alliance != null && defendingPlayer.Alliance.Info != null)
						{
							defendingPlayer.Alliance.Info.FlagUpdated -= HandleAutoFlagChange;
						}
					}
				}
			}
			break;
		case FlagSymbolAutoMode.CanvasAllianceFlag:
			WorldView worldView = WorldView.Current;
			if(worldView != null && worldView.World != null)
			{
				EntityOwner defender = worldView.World.DefensiveOwner;
				
				if(defender.PlayerInfo != null)
				{
					Alliance defAlliance = defender.PlayerInfo.Alliance;
					
					if(defAlliance != null)
					{
						defAlliance.Info.FlagUpdated -= HandleAutoFlagChange;
					}
						
					if(defender.IsUserPlayer())
					{
						user.AllianceMembershipChanged -= HandleAllianceMembershipChanged;
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Resolves the flag for the current mode and hands it to a Setup overload, which only queues
	/// or reuses a texture. Disable has no case, so it does nothing.
	/// </summary>
	private void UpdateAutoMode()
	{
		Alliance alliance = Session.Instance.MyAlliance;
		UserProfile user = Session.Instance.Profile;
		
		switch(AutoMode)
		{
		case FlagSymbolAutoMode.MyPersonalFlag:
			Setup(user);
			break;
		case FlagSymbolAutoMode.MyAllianceFlag:
			if(alliance != null) Setup(alliance);
			break;
		case FlagSymbolAutoMode.RivalAlliance:
			WarContestStage war = user.Contests.War;
			Alliance rival = war.GetRivalAlliance();
			Setup(rival);
			break;
		case FlagSymbolAutoMode.CanvasPersonalFlag:
			WorldView view = WorldView.Current;
			if(view && view.World != null)
			{
				EntityOwner defender = view.World.DefensiveOwner;
				if(defender.PlayerInfo != null && defender.PlayerInfo.Profile != null)
				{
					Setup(defender.PlayerInfo.Profile);
				}
				else
				{
					// A defender without a profile still gets a flag, chosen by SetRandomFlag.
					SetRandomFlag();
				}
			}
			break;
		case FlagSymbolAutoMode.CanvasAllianceFlag:
			WorldView worldView = WorldView.Current;
			if(worldView != null && worldView.World != null)
			{
				EntityOwner defender = worldView.World.DefensiveOwner;
				
				Alliance defAlliance = null;
				// For the user, the alliance is read from the profile so it reflects the latest
				// membership; with no alliance found the image is cleared.
				if(defender.IsUserPlayer())
				{
					defAlliance = user.Alliance;
				}
				else if(defender.PlayerInfo != null && defender.PlayerInfo.Alliance != null)
				{
					defAlliance = defender.PlayerInfo.Alliance;
				}
				
				if(defAlliance != null)
				{
					Setup(defAlliance);
				}
				else
				{
					SetDisabled();
				}
			}
			break;
		}
	}

	/// <summary>
	/// The auto-mode refresh runs before the pending check, so a setup it queues can start in the
	/// same frame.
	/// </summary>
	void Update()
	{
		if(dirtyAuto)
		{
			UpdateAutoMode();
			dirtyAuto = false;
		}

		if(pendingSetup != null)
		{
			SetUpMainTexture();
		}
	}

	/// <summary>
	/// Keeps pendingSetup until Process returns true, so a bake the loader defers is retried on
	/// later frames. After a bake, when a mask material, a mask texture and a widget are all set,
	/// it swaps the widget's texture for a masked copy shared through the pool.
	/// </summary>
	private void SetUpMainTexture()
	{
		if(pendingSetup != null && pendingSetup.Process(this))
		{
			pendingSetup = null;

			if(MaskMaterial != null && MaskTexture != null && InnerTexture != null)
			{
				if(!string.IsNullOrEmpty(poolId))
				{
					// The mask being replaced gives back the reference this symbol holds on it.
					if(pooledMaskedTexture && ReleaseMaskFromPoolOnDestoy)
					{
						ResourceLoader.Instance.Pool.Release(pooledMaskedTexture);
					}
					// Example: poolId "emblem-a-E-A-B--256" with mask "Round" gives
					// "emblem-a-E-A-B--256_MASKRound-256"; the size id appears inside poolId as
					// well.
					string pooledName = poolId + MASK + MaskTexture.name + GetSizeId();
					Debug.Log("pooledName " + pooledName);
					Texture2D pooledMask = ResourceLoader.Instance.Pool.FindRetained(pooledName) as Texture2D;
					if(pooledMask != null)
					{
						Logger.DebugCh("UI", "pooled mask texture");
						pooledMaskedTexture = pooledMask;
						// Retained again so this symbol holds its own reference on the shared
						// copy, matching the release above or in OnDestroy.
						ResourceLoader.Instance.Pool.Retain(pooledName, pooledMask, false);
					}
					else
					{
						Logger.DebugCh("UI", "new mask texture");
						pooledMaskedTexture = UiMaskBakeUtil.ApplyMask(InnerTexture.mainTexture, MaskTexture, MaskMaterial);
						ResourceLoader.Instance.Pool.Retain(pooledName, pooledMaskedTexture, false);
					}
				}
				
				// Only the widget gets the masked copy; TargetRenderer keeps the unmasked texture
				// set by SetTexture.
				InnerTexture.mainTexture = pooledMaskedTexture;
			}
		}
	}

	/// <summary>
	/// The handlers only set a flag; the Unity null check skips components already destroyed whose
	/// subscriptions are still live. The overloads let one handler name match events with different
	/// signatures.
	/// </summary>
	private void HandleAllianceMembershipChanged()
	{
		if(this) dirtyAuto = true;
	}

	private void HandleAutoFlagChange()
	{
		if(this) dirtyAuto = true;
	}

	private void HandleAutoFlagChange(PersonalFlag flag)
	{
		if(this) dirtyAuto = true;
	}

	private void HandleAutoFlagChange(AllianceFlag allianceFlag)
	{
		if(this) dirtyAuto = true;
	}

	/// <summary>
	/// Takes the avatar from the flag, or a random one for fallbackClide when the flag's id is
	/// empty or unknown in config. Nothing changes when flag is null, when no avatar id results, or
	/// when the avatars feature is off (it defaults to false).
	/// </summary>
	public void Setup(PersonalFlag flag, string fallbackClide = null)
	{
		if(flag != null)
		{
			bool avatars = ConfigUtils.Resolve(Config.Features.avatarsEnabled, false);

			string avatarId = flag.avatar_id;
			if(string.IsNullOrEmpty(avatarId) || Config.Shared.GetAvatarById(avatarId) == null)
			{
				avatarId = ConfigUtils.RandomAvatarId(fallbackClide);
			}

			if(!string.IsNullOrEmpty(avatarId))
			{
				if(avatars)
				{
					SetPersonalAvatar(avatarId);
				}
			}
		}
	}

	public void Setup(AllianceFlag flag)
	{
		if(flag != null)
		{
			// The background and foreground ids become the two pattern colours.
			SetAllianceEmblem(flag.emblem_id, flag.background_id, flag.foreground_id);
		}
	}

	public void Setup(AllianceTO alliance)
	{
		Setup(alliance == null? null: alliance.flag);
	}

	private void SetRandomFlag()
	{
		// The argument is this component's hash code; SetRandomAllianceFlag takes its absolute
		// value first because hash codes can be negative.
		PersonalFlag flag = ConfigUtils.RandomPersonalFlag(this.GetHashCode());
		Setup(flag);
	}

	private void SetRandomAllianceFlag()
	{
		int index = Mathf.Abs(this.GetHashCode());
		AllianceFlag flag = ConfigUtils.RandomAllianceFlag(index);
		Setup(flag);
	}

	public void Setup(PlayerProfile profile)
	{
		if(profile != null)
		{
			Setup(profile.Info.Flag, profile.Clide);
		}
	}
	
	public void Setup(Alliance alliance)
	{
		if(alliance != null && alliance.Info != null)
		{
			Setup(alliance.Info.Flag);
		}
	}

	public void Setup(PlayerLeaderBoardItemTO item)
	{
		Setup(item.player);
	}

	public void Setup(PlayerTO playerTo)
	{
		if(playerTo != null && playerTo.profile != null)
		{
			Setup(playerTo.profile.flag, playerTo.profile.clide);
		}
	}

	public void Setup(AllianceMember item)
	{
		// Checks the member's alliance but shows the member's personal flag.
		if(item.Alliance != null && item.Alliance.Info != null)
		{
			Setup(item.Flag, item.Clide);
		}
	}
	
	/// <summary>
	/// Builds the pool id from the pattern and colour ids plus the size id; a null colour adds an
	/// empty segment, so pattern "p1", colour "r" and no second colour at size 128 give
	/// "emblem-p1-r---128". A texture retained under that id is shown at once; otherwise a bake is
	/// queued with black and white as the default colours.
	/// </summary>
	public void Setup(UnityAsset patternLocation, FlagColour col1, FlagColour col2)
	{
		string id = "emblem-" + (patternLocation == null? "null": patternLocation.id) + "-" + (col1 == null? null: col1.id) + "-" + (col2 == null? null: col2.id) + "-" + GetSizeId();
		
		Texture pooled = ResourceLoader.Instance.Pool.FindRetained(id) as Texture;
		
		if(pooled)
		{
			SetTexture(pooled, id);
		}
		else
		{
			UnityAsset pattern = patternLocation;
			Color col1Color = CmsConverter.ParseColor(col1 == null? "000000": col1.colour);
			Color col2Color = CmsConverter.ParseColor(col2 == null? "FFFFFF": col2.colour);

			Setup(pattern, col1Color, col2Color, new Rect(0f,0f,1f,1f), null, Color.clear, new Rect(0f,0f,1f,1f), id);
		}
	}
	
	private void SetAllianceEmblem(string emblemId, string colour1Id, string colour2Id)
	{
		// The "-a-" segment keeps alliance ids apart from those built by the asset overload.
		string id = "emblem-a-" + emblemId + "-" + colour1Id + "-" + colour2Id + "-" + GetSizeId();
		
		Texture pooled = ResourceLoader.Instance.Pool.FindRetained(id) as Texture;
		
		if(pooled)
		{
			SetTexture(pooled, id);
		}
		else
		{
			FlagColour col1 = Config.Shared.GetFlagColourById(colour1Id);
			FlagColour col2 = Config.Shared.GetFlagColourById(colour2Id);
			// Unlike the asset overload, a missing colour passes null to ParseColor rather than a
			// default hex value.
			Color col1Color = CmsConverter.ParseColor(col1 == null? null: col1.colour);
			Color col2Color = CmsConverter.ParseColor(col2 == null? null: col2.colour);
			
			EmblemLayer layer = Config.Shared.GetEmblemById(emblemId);
			UnityAsset pattern = layer == null? null: layer.image;

			Setup(pattern, col1Color, col2Color, EmblemRect, null, Color.clear, EmblemRect, id);
		}
	}
	
	private void SetPersonalEmblem(string patternId, string colour1Id, string colour2Id, string decalId, string decalColourId)
	{
	}

	/// <summary>
	/// Unlike the emblem paths, no pool lookup is made here; the bake is queued unless the current
	/// setup already has this id.
	/// </summary>
	private void SetPersonalAvatar(string avatarId)
	{
		if(Config.Shared.GetAvatarById(avatarId) != null)
		{
			string pooledId = "avatar-p-" + avatarId + "-" + GetSizeId();

			AvatarTemplate template = Config.Shared.GetAvatarById(avatarId);
			UnityAsset avatarAsset = template == null? null: template.image;

			Setup(avatarAsset, pooledId);
		}
	}

	/// <summary>
	/// Clearing currentSetup lets the next Setup call be accepted whatever its id; SetTexture with
	/// null releases the held texture and hides TargetRenderer.
	/// </summary>
	public void SetDisabled()
	{
		pendingSetup = null;
		currentSetup = null;
		SetTexture(null, null);
	}

	public void Setup(UnityAsset avatar, string poolId)
	{
		// Only currentSetup is compared, so a call matching a setup that is still pending replaces
		// it with an equal one.
		if(currentSetup != null && currentSetup.poolId == poolId)
		{
			Logger.Info("EmblemSymbol: same poolId setup applied. ignoring.");
			return;
		}
		
		this.pendingSetup = new EmblemSetup()
		{
			avatarAsset = avatar,
			poolId = poolId,
		};
	}
	
	public void Setup(UnityAsset pattern, Color patternColour1, Color patternColour2, Rect patternRect, UnityAsset decal, Color decalColour, Rect decalRect, string poolId)
	{
		if(currentSetup != null && currentSetup.poolId == poolId)
		{
			Logger.Info("EmblemSymbol: same poolId setup applied. ignoring.");
			return;
		}
		
		this.pendingSetup = new EmblemSetup()
		{
			patternAsset = pattern,
			patternColour1 = patternColour1,
			patternColour2 = patternColour2,
			patternRect = patternRect,
			decalAsset = decal,
			decalColour = decalColour,
			decalRect = decalRect,
			poolId = poolId,
		};
	}

	/// <summary>
	/// Carries one bake request: the assets to load, the textures loaded from them, colours, rects
	/// and the pool id the result is stored under.
	/// </summary>
	internal class EmblemSetup
	{
		internal UnityAsset avatarAsset;
		
		internal UnityAsset patternAsset;
		internal Texture2D pattern;
		internal Texture2D avatar;
		internal Color patternColour1;
		internal Color patternColour2;
		internal Rect patternRect;
		
		internal UnityAsset decalAsset;
		internal Texture2D decal;
		internal Color decalColour;
		internal Rect decalRect;
		
		internal string poolId;
	
		
		/// <summary>
		/// Returns false without loading anything when TrySlowLoad declines, which leaves the
		/// request queued. Otherwise it loads each asset not yet loaded and bakes through
		/// SetupInternal. It then releases the source textures, since the baked Texture2D holds its
		/// own pixels.
		/// </summary>
		internal bool Process(EmblemSymbol symbol)
		{
			if(!ResourceLoader.Instance.TrySlowLoad())
			{
				return false;
			}
			
			if(patternAsset != null && pattern == null)
			{
				pattern = ResourceLoader.Instance.Load(patternAsset) as Texture2D;
			}
			
			if(decalAsset != null && decal == null)
			{
				decal = ResourceLoader.Instance.Load(decalAsset) as Texture2D;
			}
			
			if(avatarAsset != null && avatar == null)
			{
				avatar = ResourceLoader.Instance.Load(avatarAsset) as Texture2D;
			}
			
			symbol.SetupInternal(this);
			
			if(decal != null)
			{
				ResourceLoader.Instance.Release(decal);
				decal = null;
			}
			
			if(pattern != null)
			{
				ResourceLoader.Instance.Release(pattern);
				pattern = null;
			}
			
			if(avatar != null)
			{
				ResourceLoader.Instance.Release(avatar);
				avatar = null;
			}
			
			return true;
		}
	}
	
	/// <summary>
	/// Records the setup as current. It then renders the avatar through avatarMaterial, or else the
	/// pattern and decal through emblemMaterial, into a temporary square RenderTexture and copies
	/// that into a new Texture2D.
	/// </summary>
	internal void SetupInternal(EmblemSetup setup)
	{
		currentSetup = setup;

		Material material = null;

		if(setup.avatar == null)
		{
			material = emblemMaterial;
	
			emblemMaterial.SetTexture("_LightTexture", FlagLight);
			emblemMaterial.SetColor("_LightBias", FlagLightBias);
			emblemMaterial.SetVector("_LightRect", new Vector4(LightRect.x, LightRect.y, LightRect.width, LightRect.height));
			emblemMaterial.SetVector("_DecalRect", new Vector4(setup.decalRect.x, setup.decalRect.y, setup.decalRect.width, setup.decalRect.height));
			emblemMaterial.SetVector("_PatternRect", new Vector4(setup.patternRect.x, setup.patternRect.y, setup.patternRect.width, setup.patternRect.height));
			
			emblemMaterial.SetTexture("_PatternTex", setup.pattern);
			emblemMaterial.SetColor("_PatternColour1", setup.patternColour1);
			emblemMaterial.SetColor("_PatternColour2", setup.patternColour2);
			
			emblemMaterial.SetTexture("_DecalTex", setup.decal);
			emblemMaterial.SetColor("_DecalColour", setup.decalColour);
		}
		else
		{
			material = avatarMaterial;
			material.mainTexture = setup.avatar;
		}

		// We need to bake the material result in to a texture
		int rtSize = GetSize();
		// ReadPixels reads from the active render target, so the temporary texture is made active
		// before it and the previous one restored afterwards.
		RenderTexture current = RenderTexture.active;
		RenderTexture temporaryTexture = RenderTexture.GetTemporary(rtSize, rtSize, 0);
		RenderTexture.active = temporaryTexture;

		Texture2D empty = UIUtils.GetSharedBlankTexture();

		// The blank blit clears the target first; the second blit's source is the avatar, else the
		// pattern, else the decal.
		Graphics.Blit(empty, temporaryTexture);
		Graphics.Blit(setup.avatar ?? setup.pattern ?? setup.decal, temporaryTexture, material);
		// RGB24 keeps no alpha channel.
		Texture2D result = new Texture2D(rtSize, rtSize, TextureFormat.RGB24, false);
		result.ReadPixels(new Rect(0, 0, rtSize, rtSize), 0, 0);
		result.Apply();
		result.name = setup.poolId;

		SetTexture(result, setup.poolId);

		// Clean up
		RenderTexture.active = current;
		RenderTexture.ReleaseTemporary(temporaryTexture);
		
		// Avatar setups leave both pattern colours at default(Color), all components zero, and
		// that is what these widgets then receive.
		AutoFlagColour.SetWidgetsColour(colour1, setup.patternColour1);
		AutoFlagColour.SetWidgetsColour(colour2, setup.patternColour2);
		
		AutoFlagColour.SetWidgetsComplementColour(complementColour1, setup.patternColour1);
		AutoFlagColour.SetWidgetsComplementColour(complementColour2, setup.patternColour2);
	}

	/// <summary>
	/// Size of the bake, taken from the widget's larger side: above 150 gives 256, anything else
	/// 128, and no widget gives 256. Example: 200x120 gives 256, while 100x140 gives 128.
	/// </summary>
	private int GetSize()
	{
		int size = 256;
		
		if(InnerTexture)
		{
			size = Mathf.Max(InnerTexture.width, InnerTexture.height);
		}
		
		if(size > 150)
		{
			size = 256;
		}
		else
		{
			size = 128;
		}

		return size;
	}
	
	/// <summary>
	/// Appended to pool ids so bakes at different sizes stay apart; it begins with a dash, giving
	/// ids ending like "--256".
	/// </summary>
	private string GetSizeId()
	{
		return "-" + GetSize();
	}

	/// <summary>
	/// Always records poolId, then returns early when the same texture is already held so it is not
	/// retained twice. Otherwise the old texture's pool reference is released and the new one
	/// retained under poolId.
	/// </summary>
	private void SetTexture(Texture texture, string poolId)
	{
		this.poolId = poolId;

		if(texture != null && retainedTexture == texture)
		{
			return;
		}
		
		if(retainedTexture)
		{
			ResourceLoader.Instance.Pool.Release(retainedTexture);
		}
		
		retainedTexture = texture;
		
		if(InnerTexture)
		{
			InnerTexture.mainTexture = texture;
			// Disabling and re-enabling puts the widget through its disable and enable paths with
			// the new texture.
			InnerTexture.enabled = false;
			InnerTexture.enabled = true;
		}
		
		if(TargetRenderer)
		{
			if(TargetRendererMaterial)
			{
				TargetRenderer.material = new Material(TargetRendererMaterial);
			}

			// A null texture hides the renderer instead of showing an untextured material.
			TargetRenderer.enabled = texture != null;
			TargetRenderer.material.mainTexture = texture;
		}

		if(texture != null)
		{
			ResourceLoader.Instance.Pool.Retain(poolId, texture, false);
		}
	}
}
