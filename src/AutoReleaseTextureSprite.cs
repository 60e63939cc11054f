/*
 * Shows a texture on a UISprite by wrapping it in a generated atlas; GenericAutoRelease's Set
 * leads here through SetOnContainer. LoadAsync queues an asset id and tries to load it at once. If
 * the asset is neither retained in the pool nor allowed by TrySlowLoad, the sprite is hidden at
 * alpha 0, and Update retries each frame until the atlas appears, then fades it in. A material or
 * shader set before the atlas exists is queued and applied after loading, and releasing destroys
 * the generated atlas.
 */
using UnityEngine;
using System.Text.RegularExpressions;

[RequireComponent(typeof(UISprite))]
public class AutoReleaseTextureSprite : GenericAutoRelease<Texture, UISprite>
{
	public static Regex NameFixer = new Regex("[^a-z0-9]", RegexOptions.IgnoreCase);
	
	UIAtlas atlas;
	
	protected override void SetOnContainer(UISprite container, Texture resource)
	{
		// Clearing the id ends Update's retries and tells LoadAsync not to hide the sprite.
		// TryLoadQueue copies the queued material and shader before calling Set, so they are not
		// lost.
		queuedAssetId = null;
		queuedShader = null;
		// Characters that are not letters or digits in the texture's string form become
		// underscores. For example, "hero-1" gives "hero_1".
		string name = NameFixer.Replace(resource + string.Empty, "_");
		if(string.IsNullOrEmpty(name))
		{
			name = "auto";
		}
		atlas = AtlasUtils.CreateAtlasForTexture(resource, name, container.material, transform);
		container.atlas = atlas;
		container.spriteName = name;
	}

	string queuedAssetId = null;
	Shader queuedShader = null;
	
	Material queuedMaterial = null;

	System.Action queuedOnLoaded;

	public void LoadAsync(string assetId, System.Action onLoaded = null)
	{
		EnsureContainer();
		if(container)
		{
			// Clearing the atlas makes Update's retry condition treat the sprite as unloaded.
			container.atlas = null;
			queuedAssetId = assetId;
			queuedOnLoaded = onLoaded;
			TryLoadQueue(false);
			if(queuedAssetId != null)
			{
				container.alpha = 0f;
			}
		}
	}

	public void SetMaterialToCurrent(Material material)
	{
		if(atlas != null)
		{
			UIUtils.ReplaceMaterial(atlas, material);
		} else if(queuedAssetId != null)
		{
			queuedMaterial = material;
		}
	}

	public void SetShaderToCurrent(Shader shader)
	{
		if(atlas != null)
		{
			atlas.spriteMaterial.shader = shader;
		} else if(queuedAssetId != null)
		{
			queuedShader = shader;
		}
	}

	protected override void Update()
	{
		if(queuedAssetId != null 
		   && container != null
		   && container.atlas == null)
		{
			TryLoadQueue(true);
		}
		else
		{
			if (container && atlas && container.atlas == atlas && container.alpha < 1f)
			{
				// Faaaaade in.
				container.alpha += Time.deltaTime * 5f;
			}
			base.Update();
		}
	}
	
	void TryLoadQueue(bool doFade)
	{
		if(queuedAssetId != null && container != null)
		{
			bool found = ResourceLoader.Instance.Pool.FindRetained(queuedAssetId) != null;
			// Loads when the asset is already retained in the pool or when TrySlowLoad allows a
			// load this time.
			if(found || ResourceLoader.Instance.TrySlowLoad())
			{
				Material newMaterial = queuedMaterial;
				Shader newShader = queuedShader;
				if(doFade)
				{
					container.alpha = 0f;
				}				
				Set(ResourceLoader.Instance.Load(queuedAssetId) as Texture);				
				if(newMaterial != null && atlas)
				{
					UIUtils.ReplaceMaterial(atlas, newMaterial);
				}
				if(newShader && atlas)
				{
					atlas.spriteMaterial.shader = newShader;
				}

				if(queuedOnLoaded != null)
				{
					queuedOnLoaded();
				}


			}
		}
	}
	
	protected override void OnRelease(UISprite container, Texture resource)
	{
		queuedAssetId = null;
		queuedShader = null;
		queuedMaterial = null;
		
		if(atlas)
		{
			if(container)
			{
				container.alpha = 1f;
			}
			GameObjectUtils.Destroy(atlas);
			atlas = null;
		}
		base.OnRelease(container, resource);
	}
	
	/// <summary>
	/// Destroys once the sprite has been pointed at a different atlas than the one generated here.
	/// </summary>
	protected override bool ShouldDestroy(UISprite container, Texture resource)
	{
		return container && atlas && container.atlas != atlas;
	}
}
