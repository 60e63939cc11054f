using UnityEngine;

/// <summary>
/// Gives the iso camera the ground area it may pan over.
/// </summary>
public delegate Bounds GetPanBarrierHandler();
