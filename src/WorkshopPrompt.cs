/*
 * Shows a prompt for a troop with its name, description, faction styling and a celebrating 3D
 * model. It also highlights the workshop in the primary world and pans the camera to it.
 * ConsiderShowing queues creation at most once per troop id per session, and Create loads the
 * prefab and calls Set. Any left mouse release speeds up a playing animation or otherwise closes
 * the prompt. Close plays fadeOutClip when one is set; without it, OnFadedOut runs at once to hide
 * the highlight and destroy the object.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.view;
using wolf = com.torvinex.wolf;
using config = com.torvinex.wolf.config;

// Canvas widget describing how workshop use is a good thing.
public class WorkshopPrompt : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private UnityEngine.AnimationClip fadeOutClip = null;
	[UnityEngine.SerializeField]
	private SAUICameraWidget cameraWidget = null;

	[UnityEngine.SerializeField]
	private UILabel nameLabel = null;
	[UnityEngine.SerializeField]
	private UILabel descText = null;
	[UnityEngine.SerializeField]
	private FactionSpecificComponent factionSpecific = null;
	
	private ActionHighlightOverlay highlight;
	private bool closed;

	/// <summary>
	/// Returns null for a null troop or a missing prefab. It also returns null, after logging an
	/// error, when the added prefab lacks this component.
	/// </summary>
	public static WorkshopPrompt Create (com.torvinex.wolf.config.TroopTemplate troop)
	{
		if (troop == null)
		{
			return null;
		}

		var prefabAsset = ResourceLoader.Instance.Load(Config.Shared.uiConfig.WorkshopPromptPrefab);

		if (prefabAsset == null)
		{
			return null;
		}

		var instance = RootUI.AddPrefab<WorkshopPrompt>(prefabAsset);

		if (instance)
		{
			instance.Set (troop);
		}
		else
		{
			Logger.ErrorCh ("actions", 27, "Prompt action prefab does not have ActionPromptOverlay component for: " + prefabAsset);
		}

		return instance;
	}

	private void Set(com.torvinex.wolf.config.TroopTemplate troop)
	{
		if (troop == null)
		{
			return;
		}
		if (descText != null) {
			descText.text = Lang.Tran("workshop-prompt", new Dictionary<string, string>() {
				{ "troop", Lang.Tran(EntityTemplateCommonUtils.GetName(troop))}
			}, "[troop] is ready to get a new weapon at the Weapons Lab!");
		}
		if (nameLabel != null) {
			nameLabel.text = Lang.Tran(EntityTemplateCommonUtils.GetName(troop));
		}
		if(factionSpecific != null) {
			FactionUtils.Factions fac = FactionUtils.ResolveFaction(troop);
			factionSpecific.SetForFaction(fac);
		}
		if(cameraWidget) {
			bool prefabFound = false;
			// The troop's UI prefab is instantiated and rendered through the camera widget as a
			// texture. If there is no asset or the load fails, the widget is hidden instead of
			// being left empty.
			wolf.config.UnityAsset assetPrefab = TroopUtils.GetUiPrefabAsset(troop, false);
			if(assetPrefab != null) {
				UnityEngine.GameObject prefabLoad = ResourceLoader.Instance.Load(assetPrefab) as UnityEngine.GameObject;
				if(prefabLoad != null) {
					
					GameObject uitroop = UnityEngine.Object.Instantiate(prefabLoad);
					cameraWidget.Setup(uitroop, 1f);
					cameraWidget.TextureRenderMode = true;
					TroopViewComponent view = uitroop.GetComponent<TroopViewComponent>();
					if(view) {
						view.SetAnimationTrigger("Celebrate");
					}
					prefabFound = true;
				}
			}
			if(!prefabFound) {
				cameraWidget.gameObject.SetActive(false);
			}
		}
		TileWorld primaryWorld = TileWorld.Primary;
		if( primaryWorld != null ) {
			var workshop = primaryWorld.Entities.FindWorkshop();
			if(workshop != null && workshop.Template != null) {
				// The highlight is offset on z by 1.5 times the workshop's physical radius; for
				// example, a radius of 2 gives an offset of 3.
				highlight = ActionHighlightOverlay.CreateForWorld(workshop,
					new Vector3(0,0,EntityTemplateCommonUtils.GetPhysicalRadius(workshop.Template) * 1.5f));
				WorldView.Current.Camera.PanToPosition(workshop.CenterPosition.x, workshop.CenterPosition.y, -1, -1);
			}
		}
	}


	private void Update()
	{
		//Mouse button events only take a single frame
		if (Input.GetMouseButtonUp(0))
		{
			HandleClickedBackground();
		}
	}

	private void HandlePressedBackground(bool pressed)
	{
		if (pressed)
		{
			HandleClickedBackground();
		}
	}

	private void HandleClickedBackground()
	{
		// A click while the animation is playing and the prompt is still open runs the clip ten
		// times faster. Any other click calls Close, which does nothing once closed is set.
		if (!closed && GetComponent<Animation>() && GetComponent<Animation>().isPlaying)
		{
			GetComponent<Animation>()[GetComponent<Animation>().clip.name].normalizedSpeed = 10f;
		}
		else
		{
			Close();
		}
	}

	private void Close()
	{
		if (!closed)
		{
			closed = true;
			if (GetComponent<Animation>() && fadeOutClip)
			{
				GetComponent<Animation>().clip = fadeOutClip;
				GetComponent<Animation>().Play();
			}
			else
			{
				OnFadedOut();
			}
		}
	}

	//Event
	public void OnFadedOut()
	{
		if(highlight != null) {
			highlight.Hide();
		}
		Destroy(gameObject);
	}


	/// <summary>
	/// Created lazily and never cleared here. An id is recorded before the canvas is queued, so it
	/// counts as shown even if the queued prompt never appears. Without a profile nothing is
	/// recorded and false is returned.
	/// </summary>
	private static HashSet<string> shownThisSession;

	public static bool ConsiderShowing (com.torvinex.wolf.config.TroopTemplate template)
	{
		if (Session.HasProfile)
		{
			if (shownThisSession == null)
			{
				shownThisSession = new HashSet<string>();
			}
			if (!shownThisSession.Contains(template.id))
			{
				shownThisSession.Add(template.id);
				Session.Instance.Queues.QueueCanvas(a => {
					Create(template);
				});
				return true;
			}
		}
		return false;
	}
}
