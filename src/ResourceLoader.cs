/*
 * Loads assets by id, either from the Resources folder or from asset bundles through the
 * BundleLoader component that is required on the same object. Synchronous Load calls go through
 * LoadInternal, which finds a ResourceLink for the id and unpacks it into a sprite link, a decoded
 * JPEG texture or the linked object. Async calls run LoadAsyncTask as a coroutine, which waits on
 * the bundle loader when the id lives in a bundle. Decoded JPEG textures are counted in the shared
 * ResourcePool, so repeated requests reuse one texture and each load needs one Release. The
 * LoadInto helpers apply loaded results to NGUI sprites, textures, materials and parented prefabs.
 */
using System;
using System.IO;
using com.torvinex.wolf.config;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Awake, Update and OnDestroy run in the editor too, so the singleton and
/// the slow-load budget also work outside play mode.
/// </summary>
[RequireComponent(typeof(BundleLoader)), ExecuteInEditMode]
public sealed class ResourceLoader : MonoBehaviour
{
    /// <summary>
    /// Resources subfolder where ResourceLink assets are looked up as Managed/&lt;id&gt;.
    /// </summary>
    public const string MANAGED_PATH = "Managed";

    public const string BUNDLES_PATH = "BundlesStaging";
 
    /// <summary>
    /// Raised by LoadInternal with the id after each synchronous load that produced a non-null
    /// object; loads that go through the bundle coroutine path in LoadAsyncTask do not raise it.
    /// </summary>
    public static event Action<string> OnLoaded;

    /// <summary>
    /// Forwarded from Unity's OnLevelWasLoaded message with the scene index.
    /// </summary>
    public static event Action<int> OnLevelLoaded;

    public const string LEGACY_CORE_ID = "extra";

    private static ResourceLoader instance;

    /// <summary>
    /// Finds or creates the ResourceLoader object on first access; after OnDestroy clears the
    /// field, the next access creates a new one, which is why teardown code checks HasInstance
    /// first.
    /// </summary>
    public static ResourceLoader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = AppUtils.GetOrCreateStaticGameObject<ResourceLoader>("ResourceLoader");
            }
            return instance;
        }
    }

    public static bool HasInstance()
    {
        return instance != null;
    }

    BundleLoader bundleLoader;

    int resourceLoadFailedCount = 0;
    /// <summary>
    /// Expensive loads done this frame: TrySlowLoad grants one per frame, Update resets the count,
    /// and UnpackResourceLink also adds one for every JPEG it decodes.
    /// </summary>
    int slowLoadsThisTick = 0;

    void Awake()
    {
        // AddMissingComponent reuses the BundleLoader already added by RequireComponent instead of
        // adding a second one.
        bundleLoader = NGUITools.AddMissingComponent<BundleLoader>(gameObject);
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Callers ask before heavy work. The first call after a reset sees 0, returns true and sets
    /// the count to 1; later calls return false until Update resets it. A JPEG decode in
    /// UnpackResourceLink also raises the count, so after a decode this returns false until the
    /// next reset.
    /// </summary>
    public bool TrySlowLoad()
    {
        bool canLoad = slowLoadsThisTick < 1;
        if (canLoad)
        {
            slowLoadsThisTick += 1;
        }
        return canLoad;
    }

    void Update()
    {
        // reset per-frame timers
        slowLoadsThisTick = 0;
    }

    ResourcePool _pool;
    /// <summary>
    /// Created on first use; the pool belongs to this loader instance, so a recreated loader starts
    /// with an empty pool.
    /// </summary>
    public ResourcePool Pool
    {
        get
        {
            if (_pool == null)
            {
                _pool = new ResourcePool();
            }

            return _pool;
        }
    }

    public void InitializeBundleStates()
    {
        bundleLoader.InitializeBundleStates();
    }

    Coroutine autodownloadCoroutine;
    /// <summary>
    /// Only one auto-download run is kept: a new call stops the previous coroutine before starting
    /// another. The returned Coroutine can be yielded on.
    /// </summary>
    public Coroutine LoadAutoDownloadBundles( Action<float> onProgress, Action<string> onError)
    {
        if (autodownloadCoroutine != null)
        {
            StopCoroutine(autodownloadCoroutine);
        }

        autodownloadCoroutine = StartCoroutine(bundleLoader.LoadAutoDownloadBundles(onProgress, onError));

        return autodownloadCoroutine;
    }

    /// <summary>
    /// Null or empty ids return null without touching config; other ids load synchronously through
    /// LoadInternal.
    /// </summary>
    public UnityEngine.Object Load(string id)
    {
        if (string.IsNullOrEmpty(id)) { return null; }
        return LoadInternal(id);
    }

    /// <summary>
    /// Tries the asset chosen from Config.Shared first and falls back to Config.SharedBaked when
    /// the resolver gives null or that asset loads nothing; returns null when both fail.
    /// </summary>
    public UnityEngine.Object LoadWithFallback(Func<GameConfig, UnityAsset> assetResolver)
    {
        var mainAsset = assetResolver(Config.Shared);

        UnityEngine.Object asset = null;
        if (mainAsset != null) { asset = Load(mainAsset); }
        if (asset == null)
        {
            var fallbackAsset = assetResolver(Config.SharedBaked);
            if (fallbackAsset != null) { asset = Load(fallbackAsset); }
        }

        return asset;
    }

    /// <summary>
    /// Here the SharedBaked fallback applies only when the resolver returns null, not when loading
    /// fails. A QuickLoad transition stays up while loading and is released on both success and
    /// error; with no asset, onLoaded gets null at once and the returned Coroutine is null.
    /// </summary>
    public Coroutine LoadAsyncWithTransition(Func<GameConfig, UnityAsset> assetResolver, Action<UnityEngine.Object> onLoaded, Action<float> onProgress = null, Action<string> onError = null)
    {
        var mainAsset = assetResolver(Config.Shared) ?? assetResolver(Config.SharedBaked);

        Coroutine cr = null;
        if (mainAsset != null)
        {
            var transition = Transition.Show(TransitionType.QuickLoad);
            cr = LoadAsync(mainAsset.id, obj =>
            {
                onLoaded?.Invoke(obj);
                transition.Release();
            }, onProgress, errorMessage => { transition.Release(); onError?.Invoke(errorMessage); });
        }
        else
        {
            onLoaded?.Invoke(null);
        }

        return cr;
    }

    public UnityEngine.Object Load(UnityAsset asset)
    {
        return asset == null ? null : Load(asset.id);
    }

    public T Load<T>(UnityAsset asset) where T : UnityEngine.Object
    {
        return this.Load(asset) as T;
    }

    public T Load<T>(string assetId) where T : UnityEngine.Object
    {
        return this.Load(assetId) as T;
    }

    public void LoadInto(UISprite sprite, UnityAsset asset, bool canLoadAsync = true)
    {
        LoadInto(sprite, asset == null ? null : asset.id, canLoadAsync);
    }

    /// <summary>
    /// Ids whose ResourceLink carries JPEG bytes are handed to an AutoReleaseTextureSprite on the
    /// sprite's object when async loading is allowed; everything else goes through LoadAsyncTask
    /// and is applied in the callback. GetResourceLink loads the link synchronously just to choose
    /// the path.
    /// </summary>
    public void LoadInto(UISprite sprite, string assetId, bool canLoadAsync = true)
    {
        if (sprite == null || string.IsNullOrEmpty(assetId)) return;

        // Reapplies the mask of a UIScalingSprite after atlas and sprite name change; it runs for
        // any non-null result, even when the sprite was not assigned.
        var postLoad = new Action(()=>
        {
            if (sprite is UIScalingSprite) 
            {
                var scalingSprite = (UIScalingSprite)sprite;
                scalingSprite.ApplyMask();
            }
        });

        // check if this is a normal preloaded element, or part of a bundle
        var link = GetResourceLink(assetId);
        if (canLoadAsync && link != null && link.JpegData != null && link.JpegData.Length > 0)
        {
            // jpeg sprites get special treatment to get threaded loading
            var jpegLoader = NGUITools.AddMissingComponent<AutoReleaseTextureSprite>(sprite.gameObject);
            jpegLoader.LoadAsync(assetId, postLoad);
        }
        else
        {
            // Start the loading
            StartCoroutine(LoadAsyncTask(assetId, (UnityEngine.Object resource) =>
            {
                if (resource != null)
                {
                    bool valid = false;
                    var name = resource.name;
                    UIAtlas atlas = null;
                    // Sprite links are assigned only when the atlas holds the named sprite;
                    // otherwise an error is logged and the sprite keeps its current atlas and
                    // name.
                    if (resource is ResourceLink)
                    {
                        var resourceLink = (resource as ResourceLink);
                        atlas = (resourceLink.Resource as UIAtlas);

                        if (atlas != null)
                        {
                            name = resourceLink.SpriteName;
                            valid = atlas.GetSprite(name) != null;
                        }
                        else
                        {
                            Logger.ErrorCh(ConsoleChannel.RESOURCE, "Atlas component missing: " + assetId);
                        }

                        if (valid)
                        {
                            sprite.atlas = atlas;
                            sprite.spriteName = name;
                        }
                        else
                        {
                            Logger.ErrorCh(ConsoleChannel.RESOURCE, "Sprite missing: " + assetId);
                        }

                    }
                    else if (resource is Texture2D)
                    {
                        // A bare texture gets a one-sprite atlas built under this loader's
                        // transform with the sprite's current material, and the sprite is named
                        // after the texture. Result types other than ResourceLink and Texture2D
                        // leave the sprite untouched.
                        atlas = AtlasUtils.CreateAtlasForTexture(resource as Texture2D, resource.name,
                            mat: sprite.material, rootObject: this.transform);
                        sprite.atlas = atlas;
                        sprite.spriteName = resource.name;
                        valid = true;
                    }

                    postLoad();
                }
            }));
        }
    }

    /// <summary>
    /// Writes the template's bounds (min and size) into the sprite's Center before the image loads;
    /// a template without a sprite does nothing.
    /// </summary>
    public void LoadInto(UIScalingSprite sprite, ScalingSprite template, bool canLoadAsync = true)
    {
        if (template == null || template.sprite == null) return;

        var bounds = template.bounds;
        if (bounds != null)
        {
            var center = sprite.Center;
            center.Set(bounds.min.x, bounds.min.y, bounds.size.x, bounds.size.y);
        }

        this.LoadInto(sprite, template.sprite.id, canLoadAsync);
    }

    /// <summary>
    /// Loads synchronously and instantiates. The offset is relative to the parent's world position,
    /// e.g. parent at (10,0,0) and offset (0,2,0) spawn at (10,2,0), then parenting keeps that
    /// world position. A null asset returns null silently; an asset that loads nothing logs a
    /// warning and returns null.
    /// </summary>
    public GameObject LoadInto(Transform parent, UnityAsset asset, Vector3 offset)
    {
        GameObject result = null;
        if (asset != null)
        {
            UnityEngine.Object resource = Load(asset);
            if (resource)
            {
                if (parent)
                {
                    offset += parent.transform.position;
                }
                result = Instantiate(resource, offset, Quaternion.identity) as GameObject;
                if (parent)
                {
                    result.transform.parent = parent;
                }
            }
            else
            {
                Debug.LogWarning("Failed to load prefab: " + asset.path + " id:" + asset.id);
            }
        }

        return result;
    }

    /// <summary>
    /// When the component is missing, an error is logged and null is returned, but the instantiated
    /// object stays in the scene.
    /// </summary>
    public T LoadInto<T>(Transform parent, UnityAsset asset, Vector3 position) where T : MonoBehaviour
    {
        T component = null;
        GameObject go = LoadInto(parent, asset, position);
        if (go)
        {
            component = go.GetComponent<T>();
            if( component == null )
            {
                Logger.ErrorCh(ConsoleChannel.RESOURCE, "Instantiated a prefab resource, but it does not have the expected component attached: " + typeof(T));
            }
        }
        return component;
    }

    /// <summary>
    /// JPEG-backed Texture2D results go to an AutoReleaseUITexture on the target's object; other
    /// results are set as mainTexture directly. IsJPEG reads the ResourceLink again inside the
    /// callback.
    /// </summary>
    public void LoadInto(UITexture parent, string assetId)
    {
        if (String.IsNullOrEmpty(assetId)) return;

        StartCoroutine(LoadAsyncTask(assetId, (UnityEngine.Object obj) =>
        {
            Texture texture = (Texture)obj;
            if (texture && texture is Texture2D && IsJPEG(assetId))
            {
                var texture2d = texture as Texture2D;
                var texLoader = NGUITools.AddMissingComponent<AutoReleaseUITexture>(parent.gameObject);
                texLoader.Set(texture2d);
            }
            else
            {
                parent.mainTexture = texture;
            }
        }));
    }

    /// <summary>
    /// Registers the loaded prefab with Sound under audioVOId once loading finishes; does nothing
    /// when the asset or its id is missing.
    /// </summary>
    public void LoadAudio(string audioVOId, UnityAsset asset, bool isVO)
    {
        string assetId = asset == null ? null : asset.id;
        if (String.IsNullOrEmpty(assetId)) return;

        LoadAsync(assetId, (UnityEngine.Object prefab) =>
        {
            Sound.AddAudioPrefab(audioVOId, prefab, isVO);
        });
    }

    /// <summary>
    /// NGUITools.AddChild instantiates the prefab under uiParent; a result that is not a GameObject
    /// logs a warning and returns null.
    /// </summary>
    public GameObject LoadUIPrefabInto(GameObject uiParent, UnityAsset asset)
    {
        GameObject result = null;
        if (asset != null)
        {
            var uiObject = Load(asset);
            if (uiObject is GameObject)
            {
                result = NGUITools.AddChild(uiParent, uiObject as GameObject);
            }
            else
            {
                Logger.WarnCh(ConsoleChannel.RESOURCE, "Failed to load UI prefab: " + asset);
            }
        }

        return result;
    }

    public T LoadUIPrefabInto<T>(GameObject parent, UnityAsset asset) where T : MonoBehaviour
    {
        T component = null;
        GameObject go = LoadUIPrefabInto(parent, asset);
        if (go)
        {
            component = go.GetComponent<T>();
            if (component == null)
            {
                Logger.ErrorCh(ConsoleChannel.RESOURCE,
                    "Instantiated a ui prefab resource, but it does not have the expected component attached: " + typeof(T));
            }
        }
        return component;
    }

    /// <summary>
    /// Maps the id chosen from Config.Shared to its best bundle and falls back to the SharedBaked
    /// id when no bundle name comes back; returns null without loading when neither gives one.
    /// </summary>
    public Coroutine PreloadBySingleAssetId(Func<GameConfig, string> configToGuid, Action<float, float, string> onProgress = null)
    {
        var bundle = GetBestMatchAssetBundleName(configToGuid(Config.Shared));
        if(string.IsNullOrEmpty(bundle))
        {
            bundle = Instance.GetBestMatchAssetBundleName(configToGuid(Config.SharedBaked));
        }

        Coroutine task = null;
        if( !string.IsNullOrEmpty(bundle) )
        {
            task = Instance.LoadBundlesAsync(new[] { bundle }, onProgress);
        }

        return task;
    }

    /// <summary>
    /// Adapts a single-value progress callback by forwarding only the overall progress and dropping
    /// the per-bundle progress and message.
    /// </summary>
    public Coroutine LoadBundleAsync(string bundleName, Action<float> onProgress = null, Action<string> onError = null)
    {
        Action<float, float, string> fullProgress = null;
        if (onProgress != null) { fullProgress = (float overallProgress, float bundleProgress, string message) => onProgress(overallProgress); }

        return LoadBundlesAsync(new[] { bundleName }, fullProgress, onError);
    }

    public Coroutine LoadBundlesAsync(IEnumerable<string> bundleNames, Action<float, float, string> onProgress = null, Action<string> onError = null)
    {
        return StartCoroutine(bundleLoader.LoadBundles(bundleNames, onProgress, onError));
    }

    public Coroutine LoadAsync(string assetId, Action<UnityEngine.Object> onLoaded, Action<float> onProgress = null, Action<string> onError = null)
    {
        return StartCoroutine(LoadAsyncTask(assetId, onLoaded, onProgress, onError));
    }

    /// <summary>
    /// As LoadAsync, handing on the asset as a T (null when it is not one).
    /// </summary>
    public Coroutine LoadAsync<T>(string assetId, Action<T> onLoaded, Action<float> onProgress = null, Action<string> onError = null) where T : UnityEngine.Object
    {
        return LoadAsync(assetId, (UnityEngine.Object obj) => onLoaded(obj as T), onProgress, onError);
    }

    /// <summary>
    /// Ids in a bundle wait on the bundle loader and unpack the link in its callback, with no
    /// assetName, so a decoded JPEG is named after the id. Other ids load synchronously in the
    /// first step, so onLoaded runs immediately and onProgress and onError are never called.
    /// </summary>
    IEnumerator LoadAsyncTask(string assetId, Action<UnityEngine.Object> onLoaded, Action<float> onProgress = null, Action<string> onError = null)
    {
        if (bundleLoader.IsInAssetBundle(assetId))
        {
            yield return StartCoroutine(bundleLoader.LoadAsync(assetId, (ResourceLink resourceLink) =>
            {
                onLoaded(UnpackResourceLink(resourceLink, assetId));
            }, onProgress, onError));
        }
        else
        {
            onLoaded(LoadInternal(assetId));
        }
    }

    /// <summary>
    /// If the baked config knows the id, the link comes from GetResourceLink (Resources or bundle).
    /// Otherwise a ResourceLink at Managed/&lt;id&gt; is tried, and failing that the id minus its
    /// extension is loaded as a plain Resources path, e.g. "ui/icon.png" becomes "ui/icon".
    /// </summary>
    UnityEngine.Object LoadInternal(string id)
    {
        string resPath = TryGetResPath(id);
        UnityEngine.Object result = null;

        UnityAsset asset = Config.SharedBaked.GetUnityAssetById(id);

        ResourceLink resourceLink = null;
        if (asset == null)
        {
            resourceLink = Resources.Load<ResourceLink>( MANAGED_PATH + "/" + id);
            if (resourceLink != null)
            {
                Logger.WarnCh(ConsoleChannel.RESOURCE, "Could not find UnityAsset id " + id + " in CMS. Most likely due to old CMS. We found a ResourceLink in core bundle's default LOD so we'll just use that.");
            }
            else
            {
                // Empty assets may be null, just try to load the asset
                var ext = Path.GetExtension(id);
                var pathWithoutExtension = ext != String.Empty ? id.Replace(ext, String.Empty) : id;
                result = LoadUnmanaged(pathWithoutExtension);
            }
        }
        else
        {
            resourceLink = GetResourceLink(id);
        }

        // resPath becomes the texture name when the link holds JPEG bytes, so decoded textures
        // carry the configured path rather than the id.
        if (resourceLink != null)
        {
            // sprite resource
            result = UnpackResourceLink(resourceLink, id, resPath);
            if (result == null)
            {
                Logger.ErrorCh(ConsoleChannel.RESOURCE, String.Format( 
                    "Resource link '{0}' contains no data at {1}", id, asset == null ? id : asset.path));
            }
        }

        if (result != null && OnLoaded != null)
        {
            OnLoaded(id);
        }

        return result;
    }

    /// <summary>
    /// Chooses one form by priority: a link with a sprite name is returned as itself, so callers
    /// read its atlas and sprite name; otherwise JPEG bytes are decoded into a Texture2D; otherwise
    /// the linked Resource is returned. Each JPEG unpack adds one pool count even when the texture
    /// was already pooled, so each such load must be matched by one Release.
    /// </summary>
    public UnityEngine.Object UnpackResourceLink(ResourceLink link, string assetId, string assetName = null)
    {
        UnityEngine.Object result;

        bool hasSprite = !string.IsNullOrEmpty(link.SpriteName);
        bool hasJpeg = (link.JpegData != null && link.JpegData.Length > 0);

        if (hasSprite)
        {
            result = link;
        }
        else if (hasJpeg)
        {
            // decompress jpg
            result = Pool.FindRetained(assetId);
            if (result == null)
            {
                // A decode counts against the per-frame budget that TrySlowLoad checks.
                ++slowLoadsThisTick;

                // Texture name falls back from assetName to assetId to the link's own name.
                result = TextureUtils.CreateTexture2D(link, assetName ?? assetId ?? link.name);

                if (result == null)
                {
                    Logger.ErrorCh(ConsoleChannel.RESOURCE, String.Format(
                        "Jpeg data in resource link '{0}' is corrupted", assetId));
                }
            }
            // Retain ignores null, so a failed decode is not pooled.
            Pool.Retain(assetId, result);
        }
        else
        {
            result = link.Resource;
        }

        return result;
    }

    /// <summary>
    /// Returns null when the id belongs to no bundle; otherwise the bundle loader picks one name
    /// from the candidate bundles by their status.
    /// </summary>
    public string GetBestMatchAssetBundleName(string assetId)
    {
        string bundle = null;
        var bundleNames = bundleLoader.GetAssetBundleNames(assetId);
        if (bundleNames != null)
        {
            var bundleStatus = bundleLoader.GetBestMatchBundleStatus(bundleNames);
            bundle = bundleStatus.Name;
        }

        return bundle;
    }

    /// <summary>
    /// Returns the path configured for the id in the baked config, then in the live config, else
    /// the id itself; returns null while the config handle has no data.
    /// </summary>
    public static string TryGetResPath(string id)
    {
        string path = null;
        if (string.IsNullOrEmpty(path) && Config.GameHandle.HasData)
        {
            // Use GameConfig
            var asset = Config.SharedBaked.GetUnityAssetById(id);
            if (asset == null)
            {
                asset = Config.Shared.GetUnityAssetById(id);
            }
            if (asset != null)
            {
                path = asset.path;
            }

            // Desperation
            if (string.IsNullOrEmpty(path))
            {
                path = id;
            }
        }
        return path;
    }

    void OnLevelWasLoaded(int index)
    {
        if (OnLevelLoaded != null)
        {
            OnLevelLoaded(index);
        }
    }

    /// <summary>
    /// The pool destroys objects it never retained right away, so only release what was loaded
    /// through this loader.
    /// </summary>
    public void Release(UnityEngine.Object resource)
    {
        Pool.Release(resource);
    }

    /// <summary>
    /// Loads synchronously, either from Resources at Managed/&lt;id&gt; or from a bundle through
    /// LoadImmediate, and logs an error naming the path, plus the candidate bundles for bundle ids,
    /// on each miss.
    /// </summary>
    private ResourceLink GetResourceLink(string assetId)
    {
        if (string.IsNullOrEmpty(assetId)) { return null;}

        ResourceLink link = null;
        if (!bundleLoader.IsInAssetBundle(assetId))
        {
            link = Resources.Load<ResourceLink>(MANAGED_PATH + "/" + assetId);
            if (!link && IncrementAndCheckLoadFailCount())
            {
                Logger.ErrorCh(ConsoleChannel.RESOURCE, String.Format( "Resource '{0}' is missing from core!", TryGetResPath(assetId)));
            }
        }
        else
        {
            link = bundleLoader.LoadImmediate(assetId) as ResourceLink;
            if (!link && IncrementAndCheckLoadFailCount())
            {
                var bundlesStr = String.Join(",", bundleLoader.GetAssetBundleNames(assetId));
                var path = TryGetResPath(assetId);
                Logger.ErrorCh(ConsoleChannel.RESOURCE, String.Format( "Resource guid={0} path={1} is missing from bundles={2}!", assetId, path, bundlesStr));
            }
        }

        return link;
    }

    /// <summary>
    /// Does a synchronous link lookup, so a missing id also logs an error through GetResourceLink.
    /// </summary>
    public bool IsJPEG(string assetId)
    {
        var resourceLink = GetResourceLink(assetId);
        return resourceLink != null && resourceLink.JpegData != null && resourceLink.JpegData.Length > 0;
    }

    /// <summary>
    /// Gate for miss logging; it returns true, so every failed lookup logs.
    /// </summary>
    private bool IncrementAndCheckLoadFailCount()
    {
        return true;
    }

    /// <summary>
    /// Path is relative to a Resources folder and has no extension.
    /// </summary>
    private static UnityEngine.Object LoadUnmanaged(string path)
    {
        return Resources.Load(path);
    }

    /// <summary>
    /// Sets the material's main texture and the _MainTex offset and scale from the loaded result.
    /// Texture2D results are cropped to a square inside bounds, given as a 0..1 UV rect; sprite
    /// links map to the sprite's rect in its atlas; other textures are assigned unscaled.
    /// </summary>
    public void LoadTextureIntoMaterial(UnityAsset asset, Material mat, Rect? bounds = null)
    {
        if (asset == null || string.IsNullOrEmpty(asset.id)) return;

        StartCoroutine(LoadAsyncTask(asset.id, texture =>
        {
            if (texture is Texture2D) // Asset Bundle JPEGs
            {
                // Stretch to bounds
                bool keepAspect = true;
                // Without bounds the whole texture is used and the square is not centred. For
                // 200x100 the square is x 0..100 (offset (0,0), scale (0.5,1)); for 100x200, y
                // moves up by 100 (offset (0,0.5), scale (1,0.5)).
                if (!bounds.HasValue)
                {
                    keepAspect = false;
                    bounds = new Rect(0, 0, 1, 1);
                }

                var texture2D = texture as Texture2D;
                int x = Mathf.FloorToInt(bounds.Value.min.x * texture2D.width);
                int y = Mathf.FloorToInt(bounds.Value.min.y * texture2D.height);
                int width = Mathf.FloorToInt(bounds.Value.size.x * texture2D.width);
                int height = Mathf.FloorToInt(bounds.Value.size.y * texture2D.height);

                // With bounds the square is centred, e.g. a 100x200 crop shrinks height by 100 and
                // moves y up 50.
                if (width < height)
                {
                    // For our usage, small reward overlays would look bad when stretched
                    var shrunkHeight = height - width;
                    if( keepAspect)
                    {
                        y += (int)(shrunkHeight * 0.5f);
                    }
                    else
                    {
                        y += shrunkHeight;
                    }
                    height = width;
                }
                else
                {
                    if( keepAspect)
                    {
                        var shrunkWidth = width - height;
                        x += (int)(shrunkWidth * 0.5f);
                    }
                    width = height;
                }

                mat.mainTexture = texture2D;
                mat.SetTextureOffset("_MainTex", new Vector2(((float)x) / texture2D.width, ((float)y) / texture2D.height));
                mat.SetTextureScale("_MainTex", new Vector2(((float)width) / texture2D.width, ((float)height) / texture2D.height));
            }
            else if (texture is UnityEngine.Texture) // Managed Jpegs
            {
                mat.mainTexture = texture as UnityEngine.Texture;
            }
            else if (texture is ResourceLink) // Sprite Component
            {
                var atlas = (texture as ResourceLink).Resource as UIAtlas;
                string spriteName = (texture as ResourceLink).SpriteName;
                if (!string.IsNullOrEmpty(spriteName) && atlas != null)
                {
                    UnityEngine.Texture tex = atlas.texture;
                    UISpriteData sprite = atlas.GetSprite(spriteName);

                    if (tex != null && sprite != null)
                    {
                        mat.mainTexture = tex;

                        // NGUI sprite y counts from the top and UV y from the bottom, e.g. texture
                        // height 512 with sprite y 0 and height 128 gives offset y (512-0-128)/512
                        // = 0.75.
                        mat.SetTextureOffset("_MainTex", new Vector2(((float)sprite.x) / tex.width,
                            ((tex.height - (float)sprite.y) - sprite.height) / tex.height));
                        mat.SetTextureScale("_MainTex", new Vector2(((float)sprite.width) / tex.width, ((float)sprite.height) / tex.height));
                    }
                }
            }
        }));
    }

    /// <summary>
    /// Helper function to forward to the actual UnityEngine.Object.Instantiate function.
    /// Allows modules that don't depend on Waffle-Game to access it.
    /// </summary>
    public static UnityEngine.Object Instantiate(UnityEngine.Object original)
    {
        return UnityEngine.Object.Instantiate(original);
    }
}
