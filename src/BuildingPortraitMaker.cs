/*
 * Renders a building, or the first shuttle it provides, into a transparent render texture and
 * hands the texture to a sprite. The static coroutine waits for a load slot, then picks and loads
 * the prefab. It instantiates a temporary maker prefab whose camera renders the model once. The
 * texture goes to an auto-release component on the sprite, and the maker is destroyed together
 * with the model parented under it.
 */
using System.Collections;
using com.torvinex.wolf.config;
using UnityEngine;

public class BuildingPortraitMaker : MonoBehaviour
{
    [SerializeField] private Camera cam = null;

    private void Start()
    {
    }

    public static void LoadInto(UISprite sprite, BuildingTemplate template)
    {
	    ResourceLoader.Instance.StartCoroutine(LoadIntoCoroutine(sprite, template));
    }

    public static IEnumerator LoadIntoCoroutine(UISprite sprite, BuildingTemplate template)
    {
		// Waits until the loader grants a slow-load slot. The sprite check ends the work if the
		// sprite was destroyed meanwhile.
		while (!ResourceLoader.Instance.TrySlowLoad())
		{
			yield return null;
			if (sprite == null)
				yield break;
		}
        AutoReleaseTextureSprite spriteTex = NGUITools.AddMissingComponent<AutoReleaseTextureSprite>(sprite.gameObject);

        int size = GetRenderTextureSizeFor(sprite);
        RenderTexture texture = RenderTexture.GetTemporary(size, size, 16);
        texture.name = "portrait_" + template.id;
        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;
        Vector3 scale = Vector3.one;
        GameObject prefab = null;
        UnityAsset pref = EntityTemplateCommonUtils.GetPrefab(template);
        bool doneShuttle = false;

        UserProfile prof = Session.Instance.Profile;

        // A shuttle provider is shown by its first shuttle at 30% scale, and a prefab for the
        // player's faction is preferred when one exists. Buildings instead resolve their faction
        // prefab below.
        if (template.providesShuttles != null && template.providesShuttles.Length > 0)
        {
            ShuttleTemplate shuttle = template.providesShuttles[0];
            if (shuttle != null && shuttle.shuttleTemplate != null)
            {
				doneShuttle = true;
                scale = new Vector3(0.3f, 0.3f, 0.3f);
                pref = EntityTemplateCommonUtils.GetPrefab(shuttle.shuttleTemplate);
                if (prof != null && prof.Faction != null)
                {
                    UnityAsset factionPrefab = EntityTemplateCommonUtils.GetPrefab(shuttle.shuttleTemplate, prof.Faction.Faction);
                    if (factionPrefab != null)
                        pref = factionPrefab;
                }

				if (pref != null)
				{
					yield return ResourceLoader.Instance.LoadAsync(pref.id, delegate (Object obj) { prefab = obj as GameObject; });
					if (sprite == null)
						yield break;
				}
            }
        }

        if (!doneShuttle && prof != null && prof.Faction != null)
        {
            UnityAsset factionPrefab = FactionUtils.Resolve(template.factionPrefab, prof.Faction.Faction);
            if (factionPrefab != null)
                pref = factionPrefab;
        }

        if (pref != null)
        {
            yield return ResourceLoader.Instance.LoadAsync(pref.id, delegate(Object obj) { prefab = obj as GameObject; });
            if (sprite == null)
                yield break;
        }

        GameObject makerGo = ResourceLoader.Instantiate(ResourceLoader.Instance.Load("BuildingPortraitMaker")) as GameObject;
        BuildingPortraitMaker maker = makerGo.GetComponent<BuildingPortraitMaker>();
        GameObject go = prefab != null ? ResourceLoader.Instantiate(prefab) as GameObject : new GameObject();

        if (go != null)
        {
            go.transform.parent = maker.transform;
            go.transform.localPosition = position;
            go.transform.localRotation = rotation;
            go.transform.localScale = scale;

            // Building models get a view component and a PrepareForPortrait message carrying the
            // template, and are then turned toward the maker's camera. Shuttles skip all of this.
            if (!doneShuttle)
            {
                BuildingViewComponent b = go.AddComponent<BuildingViewComponent>();

                go.BroadcastMessage("PrepareForPortrait", template, SendMessageOptions.DontRequireReceiver);
                if (b != null)
                    b.FaceToCamera(maker.cam);
            }

            // update layers
            int layer = maker.gameObject.layer;
            // Inactive children are included, so every part of the model takes the maker's layer.
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                t.gameObject.layer = layer;
        }

        // Wider footprints widen the view and lower the camera. Width 4 adds 1.32 to the field of
        // view and lowers the camera by 0.8.
        if (template.width > 2)
        {
            maker.cam.fieldOfView = maker.cam.fieldOfView + template.width * 0.33f;
            Vector3 pos = maker.cam.transform.localPosition;
            pos.y = pos.y - template.width * 0.2f;
            maker.cam.transform.localPosition = pos;
        }

        // Renders once into the texture over a fully transparent background, then detaches the
        // target before the maker is destroyed.
        maker.cam.targetTexture = texture;
        maker.cam.clearFlags = CameraClearFlags.SolidColor;
        maker.cam.backgroundColor = new Color(0, 0, 0, 0);
        maker.cam.Render();
        maker.cam.targetTexture = null;

        spriteTex.Set(texture);
        Destroy(makerGo);
    }

    /// <summary>
    /// Picks a size from the sprite's larger side. That side is doubled when RootUI height divided
    /// by screen height rounds to 2 or more. Above 256 gives 512, above 128 gives 256, and anything
    /// else gives 128. A 100x150 sprite gives 256, or 512 once doubled to 300.
    /// </summary>
    private static int GetRenderTextureSizeFor(UISprite sprite)
    {
        int maxDim = Mathf.Max(sprite.width, sprite.height);
        if (Mathf.RoundToInt((float) (RootUI.Instance.Height / Screen.height)) >= 2)
            maxDim *= 2;

        if (maxDim > 256)
            maxDim = 512;
        else if (maxDim > 128)
            maxDim = 256;
        else
            maxDim = 128;

        return maxDim;
    }

}
