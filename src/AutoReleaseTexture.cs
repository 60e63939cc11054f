/*
 * Keeps a loaded texture on a renderer's material and destroys the component once the material
 * shows a different main texture.
 */
using UnityEngine;

public class AutoReleaseTexture : GenericAutoRelease<Texture2D, Renderer>
{
	protected override void SetOnContainer(Renderer container, Texture2D resource)
	{
		container.material.mainTexture = resource;
	}

	protected override bool ShouldDestroy(Renderer container, Texture2D resource)
	{
		return container && container.material.mainTexture != resource;
	}
}
