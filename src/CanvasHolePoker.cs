using UnityEngine;

/// <summary>
/// The part of a canvas backdrop that cuts holes in the ground where the world's tiles are; the
/// world view keeps it under itself.
/// </summary>
public class CanvasHolePoker : MonoBehaviour
{
}
