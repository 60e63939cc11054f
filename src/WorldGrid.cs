using UnityEngine;

/// <summary>
/// The tile grid drawn on the world view's ground.
/// </summary>
public class WorldGrid : MonoBehaviour
{
}
