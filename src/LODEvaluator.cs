using UnityEngine;

/// <summary>
/// Works out from the device which level of detail the lighting and the water can afford. Both
/// need shader model 3 and a device that the device profile does not mark as low performance;
/// the water also needs enough graphics memory for its reflection texture.
/// </summary>
public static class LODEvaluator
{
	/// <summary>Shader model 3.0, as SystemInfo.graphicsShaderLevel reports it.</summary>
	const int MIN_SHADER_LEVEL = 30;

	/// <summary>Graphics memory, in MB, below which the water goes low.</summary>
	const int MIN_WATER_GRAPHICS_MEMORY_MB = 512;

	public static ELODLevel EvaluateLighting()
	{
		if (WolfDevice.IsLowPerformance || SystemInfo.graphicsShaderLevel < MIN_SHADER_LEVEL) {
			return ELODLevel.Low;
		}
		return ELODLevel.High;
	}

	public static ELODLevel EvaluateWater()
	{
		if (EvaluateLighting() == ELODLevel.Low || SystemInfo.graphicsMemorySize < MIN_WATER_GRAPHICS_MEMORY_MB) {
			return ELODLevel.Low;
		}
		return ELODLevel.High;
	}
}
