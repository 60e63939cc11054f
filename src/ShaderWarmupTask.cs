using System.Collections;
using UnityEngine;

/// <summary>
/// Login step that compiles the shaders of everything loaded so far, once, so the first frames of
/// the home base do not stutter.
/// </summary>
public class ShaderWarmupTask : LoadingTask
{
	protected override IEnumerable Load()
	{
		SetText(Lang.Tran("loading-shaders", "Preparing graphics..."));
		// A frame for the cover text to show before the warm-up holds the main thread.
		yield return null;
		Shader.WarmupAllShaders();
	}
}
