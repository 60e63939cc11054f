using UnityEngine;

/// <summary>
/// Marks the root of a model instance made by the model factory.
/// </summary>
public class Model : MonoBehaviour
{
}
