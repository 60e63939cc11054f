using UnityEngine;

/// <summary>
/// Marks a UI collider that does not block the world: a touch on it still counts as a touch on
/// what lies behind, so it is not taken as a touch held by the UI.
/// </summary>
public class SAUITouchHitPassThough : MonoBehaviour
{
}
