/*
 * Shows one prompt step of an ActionSequence as a UI overlay. Create loads the step's prefab, adds
 * it under the root UI and calls Set. Start then adds a tap-catching background for tappable
 * steps, posts the sounds and calls RePopulate. RePopulate places the content, fills the labels
 * with translated strings in which *text* is recoloured, may type the first label out, rebuilds
 * the portrait in a coroutine, and advances the sequence at once unless the step both pauses and
 * is tappable. A background press speeds up a playing animation, or finishes the typewriter, or
 * dismisses the prompt and advances the sequence. TryRepopulate lets a following step with the
 * same prefab and tappable flag reuse the open overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System;

public class ActionPromptOverlay : MonoBehaviour , IActionPrompt
{
	/// <summary>
	/// Minimum real-time seconds a typewriter must have run before a background press may finish
	/// it. An earlier press is swallowed, because the typewriter still counts as active.
	/// </summary>
	private const float MIN_TYPEWRITER_TIME = 0.4f;
	public  bool mayUseTypewriterEffect     = true;
	/// <summary>
	/// Regex replacement for text between asterisks, where $1 is the captured text. For example,
	/// "*Go*" becomes "[FFCC00]Go[-]".
	/// </summary>
	public  string emphasisReplacement      = "[FFCC00]$1[-]";
	private com.torvinex.wolf.config.PromptAction promptAction;
	private ActionSequence   sequence;

	public com.torvinex.wolf.config.PromptAction PromptAction
	{
		get { return promptAction; }
	}

	//editor fields
	[SerializeField]
	private List<UILabel> labels;
	[SerializeField]
	private GameObject nameContainer;
	[SerializeField]
	private AnimationClip fadeOutClip;
	[SerializeField]
	private Transform offsetContainer;
	[SerializeField]
	private GameObject tapToContinueGO;
	[SerializeField]
	private SAUICameraWidget cameraWidget;
	[SerializeField]
	private bool clampScreen;
	[SerializeField]
	private UISprite darkBackground;
	[SerializeField]
	private GameObject textPanels;
	[SerializeField]
	private string startSound;
	[SerializeField]
	private string loopSound;
	public UnityEngine.Shader RemoteShader;
	[SerializeField]
	private FactionSpecificComponent factionSpecific;
	[SerializeField]
	private GameObject contentContainer;

	public	 bool   keepCharacter = false;
	public	 bool   speakingRemotely = false;
	/// <summary>
	/// Value of Time.realtimeSinceStartup when the first label's typewriter was set up.
	/// HandleClickedBackground compares it with MIN_TYPEWRITER_TIME.
	/// </summary>
	private	 float  typewriterStarted = 0f;
	/// <summary>
	/// Child prefab the camera widget last showed. SetupCameraWidgetTask rebuilds the portrait only
	/// when the step's childPrefab differs from it.
	/// </summary>
	com.torvinex.wolf.config.UnityAsset previousChildPrefab;
	/// <summary>
	/// Built on the first ReplaceFormatting call and then shared by every instance.
	/// </summary>
	static private Regex emphasisRegex;

	// Since we destroy the prompt overlay object before this component is destroyed,
	// we need to track whether we've been closed so we don't process button presses
	// in the grace period between closing and destroying.
	protected bool closed = false;

	/// <summary>
	/// Running portrait coroutine, kept so that a later RePopulate can stop it before starting
	/// another.
	/// </summary>
	private IEnumerator setupCameraWidgetTaskRunning = null;

	static private Color darkTint = NGUIMath.HexToColor (0xAEAEAEFF);
	/// <summary>
	/// Matches an asterisk, a captured run of non-asterisk characters and a closing asterisk. An
	/// unpaired asterisk is left unchanged.
	/// </summary>
	static private string emphasisPattern = @"\*([^*]*)\*";

	/// <summary>
	/// Server time taken in Start, compared by GetsClosedByContextInvalidation with the context's
	/// last invalidation time.
	/// </summary>
	DateTime startTime;

	/// <summary>
	/// Only stores the step and sequence; the labels change in Start or RePopulate. If
	/// sequence.Current is not a PromptAction, promptAction becomes null and Start returns early.
	/// </summary>
	public virtual void Set(ActionSequence sequence)
	{
		promptAction = GetPromptAction(sequence);
		this.sequence = sequence;
	}

	/// <summary>
	/// Reuses this overlay for the sequence's new current step. This happens only if the overlay is
	/// not closed, already holds a step, and the new step has the same prefab and the same tappable
	/// flag; then Set and RePopulate refresh it and true is returned. Otherwise nothing changes and
	/// false is returned.
	/// </summary>
	public virtual bool TryRepopulate(ActionSequence sequence)
	{
		com.torvinex.wolf.config.PromptAction promptAction = GetPromptAction(sequence);
		if(null == promptAction)
		{
			Logger.WarnCh("Null action in sequence", sequence);
			return false;
		}
		if(false==this.closed && this.promptAction != null && this.promptAction.prefab == promptAction.prefab && this.promptAction.tappable == promptAction.tappable)
		{
			Set(sequence);
			RePopulate();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Yields null when the current item is not a PromptAction.
	/// </summary>
	public static com.torvinex.wolf.config.PromptAction GetPromptAction(ActionSequence sequence) { return sequence.Current as com.torvinex.wolf.config.PromptAction; }
	
	public static ActionPromptOverlay Create(ActionSequence sequence)
	{
		com.torvinex.wolf.config.PromptAction promptAction = sequence.Current as com.torvinex.wolf.config.PromptAction;
		UnityEngine.Object prefab = ResourceLoader.Instance.Load(promptAction.prefab);
		// A prefab that fails to load yields null and nothing is added.
		if(prefab == null) return null;
		
		// When this result is falsy, an error is logged and the result is still returned.
		ActionPromptOverlay actionPromptOverlay = RootUI.AddPrefab<ActionPromptOverlay>(prefab);
		if(actionPromptOverlay)
		{
			actionPromptOverlay.Set(sequence);
		}
		else
		{
			Logger.ErrorCh("actions",  "Prompt action prefab does not have ActionPromptOverlay component for: " + prefab);
		}

		return actionPromptOverlay;
	}

	/// <summary>
	/// True only for steps that both pause and need a tap. This is the same pair that makes
	/// RePopulate hold the sequence instead of advancing it.
	/// </summary>
	public bool BlocksDeployment()
	{
		return promptAction.pause && promptAction.tappable;
	}

	protected virtual void Start ()
	{
		// Taken before the null check, so the start time is set even when there is no step.
		startTime = ServerTime.Instance.GetCurrentTime ();

		if(null == promptAction)
		{
			return;
		}

		if(promptAction.tappable)
		{
			// Tappable steps get an invisible child widget that catches presses. Depth -1000 draws
			// it before the other widgets, the box collider resizes with the widget, and anchoring
			// with zero offsets stretches it over the overlay.
			GameObject container = NGUITools.AddChild(gameObject);

			UIWidget backgroundWidget = container.AddComponent<UIWidget>();
			backgroundWidget.depth = -1000;
			container.AddComponent<BoxCollider>();
			container.AddComponent<ButtonSymbolMessage>().OnPressAction = this.HandlePressedBackground;
			backgroundWidget.autoResizeBoxCollider = true;
			backgroundWidget.SetAnchor(gameObject, 0, 0, 0, 0);
		}
		else
		{
			// Non-tappable prompts hide the dark background.
			GameObjectUtils.SetActiveIfExists(darkBackground, false);
		}
		
		if(!string.IsNullOrEmpty(startSound))
		{
			// The start sound is posted without a game object. The loop sound is bound to this
			// object so that Close can stop it.
			Sound.PostEvent(startSound, null);
		}
		
		if(!string.IsNullOrEmpty(loopSound))
		{
			Sound.PostEvent(loopSound,   gameObject);
		}
		
		RePopulate();
	}


	/// <summary>
	/// Makes RePopulate show the raw strings without translation or token replacement. It only
	/// affects fills that happen after the call.
	/// </summary>
	public void MarkLabelsLocalisationExempts()
	{
		foreach (UILabel label in labels)
		{
			label.localisationExempt = true;
		}
	}

	/// <summary>
	/// Acts on press-down only; the release call (pressed false) is ignored.
	/// </summary>
	private void HandlePressedBackground(bool pressed)
	{
		if (pressed)
		{
			this.HandleClickedBackground();
		}
	}

	/// <summary>
	/// Each press does exactly one thing: if an animation is playing it is sped up; otherwise any
	/// active typewriter is finished, but only after MIN_TYPEWRITER_TIME; only when no typewriter
	/// is active is the prompt dismissed and the sequence advanced. For example, a press 0.3 s
	/// after typing began does nothing.
	/// </summary>
	private void HandleClickedBackground()
	{
// If we're closed, ignore button presses in this frame after we start to close.
		if (!this.closed)
		{
			if (this.GetComponent<Animation>() && this.GetComponent<Animation>().isPlaying)
			{
				// Sets the current clip to ten times its normal speed so it ends quickly.
				this.GetComponent<Animation>()[this.GetComponent<Animation>().clip.name].normalizedSpeed = 10.0f;
			}
			else
			{
				bool hasTypewriterEffect = false;
				foreach (var label in this.labels)
				{
					TypewriterEffect typeWriterEffect = label.GetComponent<TypewriterEffect>();
					if (typeWriterEffect != null && typeWriterEffect.isActive)
					{
						if (Time.realtimeSinceStartup - typewriterStarted >= MIN_TYPEWRITER_TIME)
						{
							typeWriterEffect.Finish();
						}
						hasTypewriterEffect = true;
					}
				}

				if(!hasTypewriterEffect)
				{
					// With keepCharacter set, the overlay stays alive, dimmed behind the next
					// prompt, instead of closing.
					if(keepCharacter)
					{
						SendToBackground();
					}
					else
					{
						Close ();
					}
					
					// sequence is null when RePopulate has already advanced it, so a non-pausing
					// step is not advanced twice.
					if(this.sequence != null)
					{
						this.sequence.Next();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Lowers the first child UIPanel's depth by one, hides the text panels and applies darkTint to
	/// the portrait. BringToForeground undoes exactly these steps, so calls must pair to keep the
	/// depth balanced.
	/// </summary>
	private void SendToBackground()
	{
		UIPanel container = gameObject.GetComponentInChildren<UIPanel>();
		if (container != null)
		{
			container.depth--;
		}
		
		GameObjectUtils.SetActiveIfExists(textPanels, false);
		
		TintPortrait(darkTint);
	}

	private void TintPortrait( Color color )
	{
		UITexture portrait = FindRenderTexture();
		if ( portrait != null )
		{
			portrait.color = color;
		}
	}

	/// <summary>
	/// The portrait is the first UITexture found under the camera widget; without a widget the
	/// result is null.
	/// </summary>
	private UITexture FindRenderTexture()
	{
		if (cameraWidget != null)
		{
			UITexture portrait = cameraWidget.gameObject.GetComponentInChildren<UITexture>();
			return portrait;
		}
		
		return null;
	}

	public void BringToForeground()
	{
		UIPanel container = gameObject.GetComponentInChildren<UIPanel>();
		if (container != null)
		{
			container.depth++;
		}
		
		GameObjectUtils.SetActiveIfExists(textPanels, true);
		
		TintPortrait(Color.white);
	}
	
	/// <summary>
	/// Only the first call marks the overlay closed, starts the fade-out and stops the loop sound;
	/// later calls only log. When an Animation and fadeOutClip exist, the clip is played and
	/// OnFadedOut is not called here.
	/// </summary>
	public virtual void Close()
	{
		Logger.InfoCh("prompts", "Closing prompt " + name + ": ", this);
		if (!this.closed)
		{
			this.closed = true;
			if (this.GetComponent<Animation>() && this.fadeOutClip)
			{
				this.GetComponent<Animation>().clip = this.fadeOutClip;
				this.GetComponent<Animation>().Play();
			}
			else
			{
				this.OnFadedOut();
			}

			if(!string.IsNullOrEmpty(loopSound))
			{
				Sound.PostStopEvent(loopSound, gameObject);
			}
		}
	}

	/// <summary>
	/// Runs each onClosed item whose requirement is absent or evaluates true against the session's
	/// requirement context, then destroys the GameObject. With a null promptAction it only
	/// destroys.
	/// </summary>
	public void OnFadedOut()
	{
		if(null != promptAction)
		{
			if(promptAction.onClosed != null && promptAction.onClosed.Length > 0)
			{
				RequirementContext ifContext = Session.Instance.RequirementContext;
				foreach (com.torvinex.wolf.config.ActionItem action in promptAction.onClosed)
				{
					if(action.requirement==null || BasePredicate.Create(action.requirement).Evaluate(ifContext))
						Session.Instance.Actions.Run(action.actions);
				}
			}
		}
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Needs a non-null promptAction, which is dereferenced throughout.
	/// </summary>
	private void RePopulate()
	{
		UserProfile profile = Session.Instance.Profile;
		Dictionary<string, string> replacements = new Dictionary<string, string>();
		
		if (offsetContainer)
		{
			Vector3 localPosition = Vector3.zero;
			// Viewport fractions scale by the root UI size, and the pixel offsets are then added.
			// For example, Width 1000, viewportX 0.25 and offsetX 20 give x = 270. A zero fraction
			// leaves that axis at just the offset.
			if (promptAction.viewportX != 0)
			{
				localPosition.x = RootUI.Instance.Width * promptAction.viewportX;
			}
			if (promptAction.viewportY != 0)
			{
				localPosition.y = RootUI.Instance.Height * promptAction.viewportY;
			}
			localPosition.x += promptAction.offsetX;
			localPosition.y += promptAction.offsetY;
			
			offsetContainer.localPosition = localPosition;
			if (clampScreen)
			{
				// Keeps the container inside the screen with a margin of 10.
				UIUtils.ClampWithinScreen(offsetContainer, 10.0f);
			}
		}
		
		// Tokens for Lang.Tran. The alliance name and role are added only when the player has an
		// alliance.
		if (profile != null)
		{
			replacements["playerName"] = profile.Name;
			
			Alliance alliance = profile.Alliance;
			if (alliance != null)
			{
				replacements["allianceName"] = alliance.Name;
				
				string roleName = AllianceUtils.GetLocalisedRoleSingular(profile.AllianceMembership.Role, profile.IsFemale);
				
				replacements["roleName"] = roleName;
			}
		}
		
		// strings[i] feeds labels[i]. Strings beyond the label count are never shown.
		string[] promptStrings = promptAction.strings;
		// Labels past the string list are blanked.
		for(int i = 0, iMax = labels.Count; i < iMax; ++i)
		{
			UILabel label = labels[i];
			if(label)
			{
				if(i < promptStrings.Length)
				{
					// Localisation-exempt labels skip translation and token replacement but still
					// get emphasis formatting.
					string text = ReplaceFormatting(label.localisationExempt? promptStrings[i] : Lang.Tran(promptStrings[i], replacements));

					// Only the first label can be typed out, and only when both the feature flag
					// and mayUseTypewriterEffect allow it. The text goes to FullText and the label
					// is cleared, so the effect reveals the text gradually; the tap hint is shown
					// when typing finishes.
					if(i == 0 && GameFeatures.Instance.UI_TypewriterEffect && mayUseTypewriterEffect)
					{
						TypewriterEffect effect = NGUITools.AddMissingComponent<TypewriterEffect> (label.gameObject);
						effect.onFinished.Add (new EventDelegate (() => {
							GameObjectUtils.SetActiveIfExists (tapToContinueGO, true);
						}));
						effect.keepFullDimensions = true;
						effect.fadeInTime = 0.15f;
						effect.delayOnPeriod = 0.2f;
						effect.charsPerSecond = 50;
						effect.FullText = text;
						typewriterStarted = Time.realtimeSinceStartup;
						label.text = string.Empty;
					}
					else
					{
						label.text  = text;
					}
				}
				else
				{
					label.text = String.Empty;
				}
			}
		}

		if(factionSpecific != null)
		{
			FactionUtils.Factions faction = FactionUtils.ResolveFaction(promptAction.faction);
			factionSpecific.SetForFaction(faction);
		}

		// Copied before the coroutine starts, because SetupCameraWidgetTask reads it to decide
		// whether to apply the remote shader.
		this.speakingRemotely = promptAction.speakingRemotely;
		// Stops any earlier portrait coroutine so that two loads never build portraits at once.
		if (setupCameraWidgetTaskRunning != null )
		{
			StopCoroutine(setupCameraWidgetTaskRunning);
		}
		setupCameraWidgetTaskRunning = SetupCameraWidgetTask();
		StartCoroutine(setupCameraWidgetTaskRunning);

		// With the typewriter feature flag on, the tap hint stays hidden here; only the
		// typewriter's onFinished callback shows it.
		GameObjectUtils.SetActiveIfExists(this.tapToContinueGO, promptAction.tappable && !GameFeatures.Instance.UI_TypewriterEffect);

		// Steps that do not both pause and need a tap hand control back at once. Clearing the
		// sequence keeps a later press from advancing it again.
		if(this.sequence != null)
		{
			if(!promptAction.tappable || !promptAction.pause)
			{
				Logger.InfoCh("actions",  "ActionPromptOverlay.RePopulate run next sequence ", this.sequence );
				this.sequence.Next();
				this.sequence = null;
			}
		}
	}

	/// <summary>
	/// Troop view of the current portrait. It is kept while the child prefab is unchanged, so the
	/// animation trigger can fire again on repopulation.
	/// </summary>
	TroopViewComponent viewComponent = null;

	/// <summary>
	/// When childPrefab changed, hides the content and the widget, loads the prefab asynchronously,
	/// instantiates it into the camera widget, then shows the content again; the widget is shown
	/// only on success. When childPrefab is unchanged, it goes straight to the optional animation
	/// trigger.
	/// </summary>
	private IEnumerator SetupCameraWidgetTask()
	{
		if (promptAction.childPrefab != this.previousChildPrefab)
		{
			viewComponent = null;
		
			if (this.cameraWidget)
			{
				bool success = false;
				if ( this.contentContainer != null )
				{
					this.contentContainer.SetActive(false);
				}
				this.cameraWidget.gameObject.SetActive(false);

				if (promptAction.childPrefab != null)
				{
					GameObject prefab = null;
					yield return ResourceLoader.Instance.LoadAsync(promptAction.childPrefab.id, delegate(UnityEngine.Object prefabObj)
					{
						// Skips the assignment if the overlay was destroyed while loading.
						if(this)
							prefab = prefabObj as GameObject;
					});

					if (prefab != null)
					{
						// Instantiated at the origin; the step's child offset is applied after
						// Setup.
						GameObject childObject = Instantiate (prefab, Vector3.zero, Quaternion.identity) as GameObject;

						if (childObject != null)
						{
							this.cameraWidget.Setup(childObject, 1.0f);
							// Position the obect if needed
							childObject.transform.Translate(new Vector3(promptAction.childOffsetX, promptAction.childOffsetY, 0));
							this.cameraWidget.TextureRenderMode = true;
							viewComponent = childObject.GetComponent<TroopViewComponent>();
							if(viewComponent != null)
							{
								viewComponent.activeSubView.InitModelAnimation(TroopSubViewComponent.AnimatorControllerType.UI);
							}
							
							TintPortrait(Color.white);
							
							if(this.speakingRemotely)
							{
								SetRemoteShader(childObject);
							}
								
							success=true;
						}
					}

					// Recorded even when loading or instantiation failed, so the same prefab is
					// not retried on the next repopulation.
					this.previousChildPrefab = promptAction.childPrefab;
				}
				else
				{
					// With no child prefab, the widget stays hidden while the content is shown
					// again.
					this.previousChildPrefab = null;
				}

				if ( this.contentContainer != null )
				{
					this.contentContainer.SetActive(true);
				}
				if (success)
				{
					this.cameraWidget.gameObject.SetActive(true);
					this.cameraWidget.ContinuousRenderToTextureOverride = true;
				}
			}
		}
		// Might be a tactic to hide stuff using an animation
		if(!string.IsNullOrEmpty(promptAction.prefabAnimationTrigger)
		   && viewComponent != null
		   && viewComponent.activeSubView != null
		   && viewComponent.activeSubView.modelAnimator != null)
		{
			AnimatorExt.SetTriggerIfExists(viewComponent.activeSubView.modelAnimator, promptAction.prefabAnimationTrigger);
		}
		
	}
	
	/// <summary>
	/// Depth-first collection of every component of type T on parent and all its descendants,
	/// appended to one shared list. It serves as a fallback when GetComponentsInChildren finds no
	/// renderers.
	/// </summary>
	private static List<T> MyGetComponentsInChildren<T>(Transform parent, List<T> components = null) where T : Component
	{
		if(components == null) components = new List<T>();

		foreach(Component component in parent.GetComponents<Component>())
		{
			if(component is T)
			{
				components.Add((T)component);
			}
		}
		foreach(Transform child in parent)
		{
			MyGetComponentsInChildren(child, components);
		}
		return components;
	}

	
	/// <summary>
	/// Runs only when the remote holo shader feature flag is set. Gives every material on every
	/// skinned mesh renderer, inactive ones included, RemoteShader plus the _Base and _Stripe
	/// textures of the faction-resolved locked troop material. A missing root, asset or renderer is
	/// logged at debug level and the model is left as it is; exceptions are logged as warnings.
	/// </summary>
	private void SetRemoteShader(GameObject rootObject)
	{
		if(!GameFeatures.Instance.UI_RemoteHoloShader)
		{
			return;
		}

		if( rootObject == null )
		{
			Logger.DebugCh("prompts", "Remote material can't be set -- no root object." );
			return;
		}

		try{

			com.torvinex.wolf.config.UnityAsset materialAsset = FactionUtils.Resolve(Config.Shared.uiConfig.lockedTroopMaterial);
			if(materialAsset == null)
			{
				Logger.DebugCh("prompts", "Remote material not resolved." );
				return;
			}
			Material remoteMaterial = ResourceLoader.Instance.Load<Material>( materialAsset );
			if( remoteMaterial == null )
			{
				Logger.DebugCh("prompts", "Remote material null." );
				return;
			}

			IEnumerable<SkinnedMeshRenderer> renderers = rootObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			if( renderers == null || !renderers.Any() )
			{
				Logger.DebugCh("prompts", "No renderer found in rootObject using GetComponentsInChildren<SkinnedMeshRenderer>()", rootObject );
				renderers = MyGetComponentsInChildren<SkinnedMeshRenderer>(rootObject.transform);
			}
			if( renderers == null || !renderers.Any() )
			{
				Logger.DebugCh("prompts", "Remote material can't be set -- no renderer found in rootObject", rootObject );
				return;
			}

			foreach(SkinnedMeshRenderer renderer in renderers)
			{
				// The edited array is assigned back after the loop so the renderer takes the
				// changes.
				Material[] originalMaterials = renderer.materials;
				for( int i = 0; i < originalMaterials.Length; i++ )
				{
					Material mat = originalMaterials[i];
					if( mat == null )
					{
						Logger.DebugCh("prompts", "Found null material, continuing." );
						continue;
					}
					Material newMaterial = mat;
					newMaterial.shader = this.RemoteShader;
					newMaterial.SetTexture("_Base", remoteMaterial.GetTexture("_Base") );
					newMaterial.SetTexture("_Stripe", remoteMaterial.GetTexture("_Stripe") );
					originalMaterials[i] = newMaterial;
				}
				renderer.materials = originalMaterials;
			}
		
		} catch (Exception e )
		{
			Logger.WarnCh("prompts", "Error applying remote shader.", e);
		}
	}

	/// <summary>
	/// Null or empty input gives an empty string. Otherwise each *...* span is rewritten using
	/// emphasisReplacement.
	/// </summary>
	string ReplaceFormatting(string str)
	{
		if(string.IsNullOrEmpty(str))
		{
			return string.Empty;
		}
		string replacementStr = str;
		if(emphasisRegex == null)
		{
			emphasisRegex = new Regex(emphasisPattern);
		}
		replacementStr = emphasisRegex.Replace(str, this.emphasisReplacement);
		return replacementStr;
	}

		
// some IActionPrompt functions	
	public bool IsValid()
	{
		// Unity's overloaded equality makes this false once the object has been destroyed.
		return this != null;
	}
	
	/// <summary>
	/// True when the prompt started at or before the context's last invalidation. A prompt started
	/// after it is kept.
	/// </summary>
	public bool GetsClosedByContextInvalidation()
	{
		if(startTime > Session.Instance.Context.lastInvalidatedAt)
			return false;

		return true;
	}
	
	public bool IsClosed()  
	{ 
		return closed;  
	}

	public void AddCloseEvent(Action action)
	{
	}

	public override string ToString()
	{
		string str = "Action Prompt Overlay: ";
		if(this.promptAction!=null && this.promptAction.strings != null)
		{
			foreach( string s in this.promptAction.strings)
			{
				str+="\n"+s;
			}
		}
		return str;
	}
}
