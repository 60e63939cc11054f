/*
 * Keeps reference counts for loaded Unity objects so one object can be shared by id: Retain adds a
 * count and registers the object under its id on first retain, FindRetained looks it up by id, and
 * Release subtracts one and destroys the object when the count reaches zero. WeakTextureLink is a
 * base component whose subclasses do the play-mode and edit-mode population. Its
 * TryLoadMainTexture combines a main and an alpha texture into one pooled texture, holds that as
 * its retained resource, and releases the source textures in LateUpdate. OnDestroy releases
 * whatever it still holds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class ResourcePool
{
    class RetainedResource
    {
        public string Id;
        public Object Resource;
        public int Count;
    }

    /// <summary>
    /// Both maps point to the same entries; counts live in the entry reached by object, while the
    /// id map serves FindRetained.
    /// </summary>
    Dictionary<string, RetainedResource> retainsById = new Dictionary<string, RetainedResource>();
    Dictionary<Object, RetainedResource> retainsByResource = new Dictionary<Object, RetainedResource>();

    public ResourcePool() { }

    public Object FindRetained(string id)
    {
        Object result = null;
        RetainedResource resource;
        retainsById.TryGetValue(id, out resource);
        if (resource != null)
        {
            result = resource.Resource;
        }
        return result;
    }

    /// <summary>
    /// Null is ignored. Retaining an object already pooled adds one to its existing entry and
    /// ignores the id passed. A new object under an id already in use replaces the id entry, so
    /// FindRetained returns the newer object.
    /// </summary>
    public void Retain(string id, Object resource, bool preload = false)
    {
        if( resource == null )
        {
            return;
        }
        if (retainsByResource.ContainsKey(resource))
        {
            retainsByResource[resource].Count += 1;
        }
        else
        {
            var storedResource = new RetainedResource()
            {
                Id = id,
                Count = 1,
                Resource = resource
            };
            retainsById[id] = storedResource;
            retainsByResource[resource] = storedResource;

            if (Application.isPlaying)
            {
                Logger.InfoCh(ConsoleChannel.RESOURCE, "Pooled " + resource.name + "(" + id + ")");
            }
        }
    }

    /// <summary>
    /// Each call subtracts one, e.g. an object retained twice survives the first Release and is
    /// destroyed on the second. At zero both maps drop the entry. An object the pool never retained
    /// is destroyed at once.
    /// </summary>
    public void Release(Object resource)
    {
        if( resource == null )
        {
            return;
        }

        if (retainsByResource.ContainsKey(resource))
        {
            var retainedResource = retainsByResource[resource];

            if ((retainedResource.Count -= 1) <= 0)
            {
                retainsById.Remove(retainedResource.Id);
                retainsByResource.Remove(resource);

                OnFullyReleased(resource);

                if (Application.isPlaying)
                {
                    Logger.InfoCh(ConsoleChannel.RESOURCE, "Released from pool " + resource.name + "(" + retainedResource.Id + ").");
                }
            }
        }
        else
        {
            OnFullyReleased(resource);
        }
    }

    private void OnFullyReleased(UnityEngine.Object resource)
    {
        // Render textures are released twice: once from the GPU and once to the temporary pool,
        // which keeps them for reuse, so they are not destroyed.
        if(resource is RenderTexture )
        {
            var rt = (RenderTexture)resource;
            rt.Release();
            RenderTexture.ReleaseTemporary(rt);
        }
        else
        {
            bool unload = true;

            if (unload)
            {
                // Objects other than render textures are destroyed through
                // GameObjectUtils.Destroy.
                GameObjectUtils.Destroy( resource );
            }
        }
    }

    /// <summary>
    /// Lists every pooled object with its id and count; entries whose object is already destroyed
    /// print NULL.
    /// </summary>
    public string GetDebugReportString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Resource pool report:");
        foreach (var res in retainsByResource.Values)
        {
            var resource = res.Resource;
            sb.AppendFormat("Res: {0} ({1}), count: {2} name:{3}\n", res.Id, resource != null ? resource.ToString() : "NULL", res.Count, resource != null ? resource.name : string.Empty);
        }
        sb.AppendFormat("Total resources: {0}", retainsByResource.Count.ToString());
        return sb.ToString();
    }
}

/// <summary>
/// Start calls Populate, which does nothing without MainTextureGUID and otherwise calls the
/// play-mode or edit-mode hook that subclasses override.
/// </summary>
public abstract class WeakTextureLink : MonoBehaviour
{
    /// <summary>
    /// Marks the field as a texture reference limited to .jpg or .JPG paths.
    /// </summary>
    [CmsAssetReference(typeof(Texture), @".*\.(jpg|JPG)$")]
    public string MainTextureGUID;
    [CmsAssetReference(typeof(Texture), @".*\.(jpg|JPG)$")]
    public string MainTextureAlphaGUID;

    /// <summary>
    /// Texture this component holds one pool count on until Clean or a replacement releases it.
    /// </summary>
    Texture retainedResource;
    /// <summary>
    /// Source textures loaded for combining; released at the next LateUpdate.
    /// </summary>
    Texture[] temporaryRetainedResources;

    protected virtual void Start()
    {
        Populate();
    }

    protected virtual void Populate()
    {
        if (!string.IsNullOrEmpty(MainTextureGUID))
        {
            if (Application.isPlaying)
            {
                PopulateForPlayMode();
            }
            else
            {
                PopulateForEditMode();
            }
        }
    }

    protected virtual void PopulateForPlayMode()
    {
        // Override in derived class
    }

    protected virtual void PopulateForEditMode()
    {
        // Override in derived class
    }

    protected virtual void Update() { }

    /// <summary>
    /// The pool key joins both GUIDs, e.g. main "a" and alpha "b" give "a-withalpha-b". A pooled
    /// combined texture is reused with one extra count. Otherwise both sources load synchronously;
    /// if both are Texture2D they are combined and pooled, else the main texture alone is used.
    /// With an empty alpha GUID, Load returns null for it, so the main texture is used. Returns
    /// null and logs when the main texture fails.
    /// </summary>
    protected Texture TryLoadMainTexture()
    {
        Texture withAlphaTexture = null;

        // These textures are only supposed to be loaded once. The next time the same texture is
        // requested, we want it to come from memory pool.

        var poolName = MainTextureGUID + "-withalpha-" + MainTextureAlphaGUID;
        if (!string.IsNullOrEmpty(MainTextureAlphaGUID))
        {
            withAlphaTexture = ResourceLoader.Instance.Pool.FindRetained(poolName) as Texture2D;
            if (withAlphaTexture)
            {
                ResourceLoader.Instance.Pool.Retain(poolName, withAlphaTexture);
                SetRetainedResource(withAlphaTexture as Texture2D);
            }
        }

        if (!withAlphaTexture)
        {
            SetTemporaryRetainedResources(new Texture[] {
                ResourceLoader.Instance.Load(MainTextureGUID) as Texture,
                ResourceLoader.Instance.Load(MainTextureAlphaGUID) as Texture
            });

            if (temporaryRetainedResources[0] is Texture2D && temporaryRetainedResources[1] is Texture2D)
            {
                withAlphaTexture = TextureUtils.CombineTexture2D(
                    temporaryRetainedResources[0] as Texture2D, temporaryRetainedResources[1] as Texture2D);
                // The combined texture is new, so it enters the pool with count 1 under the joined
                // key.
                ResourceLoader.Instance.Pool.Retain(poolName, withAlphaTexture);
                SetRetainedResource(withAlphaTexture);
            }
            else if (temporaryRetainedResources[0])
            {
                withAlphaTexture = temporaryRetainedResources[0];
                SetRetainedResource(withAlphaTexture);
                // Clearing the slot keeps LateUpdate from releasing the texture now held as
                // retainedResource.
                temporaryRetainedResources[0] = null; // Not a temporary resource.
            }
            else
            {
                Logger.ErrorCh(ConsoleChannel.UI, "Failed to load texture resource: " + MainTextureGUID + " for " + GetHierarchicalPathOfGameObject(this.gameObject));
            }
        }

        return withAlphaTexture;
    }

    string GetHierarchicalPathOfGameObject(GameObject go)
    {
        string path = go.name;
        for (Transform parent = go.transform.parent; parent; parent = parent.parent)
        {
            path = parent.gameObject.name + "/" + path;
        }

        return path;
    }

    public virtual List<string> GetTextureIds()
    {
        List<string> textureIdList = new List<string>();
        if (!string.IsNullOrEmpty(MainTextureGUID))
        {
            textureIdList.Add(MainTextureGUID);
        }
        return textureIdList;
    }

    protected virtual void Clean()
    {
        CleanLoadedResource();
    }

    /// <summary>
    /// Releases the source textures one frame after loading, giving back the counts
    /// UnpackResourceLink added for JPEG loads.
    /// </summary>
    void LateUpdate()
    {
        CleanTemporaryRetainedResources();
    }

    void CleanTemporaryRetainedResources()
    {
        if (temporaryRetainedResources != null)
        {
            foreach (var tempRetainedResource in temporaryRetainedResources)
            {
                // The HasInstance check avoids recreating the loader while objects are torn down.
                if (tempRetainedResource && ResourceLoader.HasInstance())
                    ResourceLoader.Instance.Release(tempRetainedResource);
            }
            temporaryRetainedResources = null;
        }
    }

    void SetTemporaryRetainedResources(Texture[] newTemporaryRetainedResources)
    {
        CleanTemporaryRetainedResources();
        temporaryRetainedResources = newTemporaryRetainedResources;
    }

    protected void CleanLoadedResource()
    {
        if (retainedResource && ResourceLoader.HasInstance())
        {
            ResourceLoader.Instance.Release(retainedResource);
            retainedResource = null;
        }
    }

    /// <summary>
    /// The previous texture is released before the new one is stored, so the component never holds
    /// more than one count.
    /// </summary>
    void SetRetainedResource(Texture newRetainedResource)
    {
        CleanLoadedResource();
        retainedResource = newRetainedResource;
    }

    /// <summary>
    /// Subclasses that override Clean must call the base to release the held texture.
    /// </summary>
    virtual protected void OnDestroy()
    {
        Clean();
    }
}
