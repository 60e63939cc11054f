using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Settings a canvas backdrop brings along: the bounds the camera keeps within (empty when it
/// sets none) and the canvas config it was made for.
/// </summary>
public class CanvasBackgroundSettings : MonoBehaviour
{
	public UnityEngine.Bounds CameraBounds;

	public CanvasConfig Config { get; private set; }

	public void Setup(CanvasConfig config)
	{
		Config = config;
	}
}
