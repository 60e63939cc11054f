/*
 * Shows a texture on a UITexture through GenericAutoRelease and lets it be destroyed once the
 * UITexture displays a different texture.
 */
using UnityEngine;

[RequireComponent (typeof(UITexture))]
public class AutoReleaseUITexture : GenericAutoRelease<Texture, UITexture>
{
	protected override void SetOnContainer(UITexture container, Texture resource)
	{
		container.mainTexture = resource;
	}
	
	protected override bool ShouldDestroy(UITexture container, Texture resource)
	{
		return container && container.mainTexture != resource;
	}
}
