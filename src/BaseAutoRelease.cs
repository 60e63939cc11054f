/*
 * Base for components that find their container in Awake and release their held resource when
 * destroyed.
 */
using UnityEngine;

public abstract class BaseAutoRelease : MonoBehaviour
{
    protected abstract void EnsureContainer();

    protected abstract void Release();

    protected void Awake()
    {
        this.EnsureContainer();
    }

    private void OnDestroy()
    {
        this.Release();
    }
}
