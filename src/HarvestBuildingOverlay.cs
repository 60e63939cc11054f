using UnityEngine;

/// <summary>
/// Overlay over the home base's producing buildings, shown above them in the world view.
/// </summary>
public class HarvestBuildingOverlay : MonoBehaviour
{
}
