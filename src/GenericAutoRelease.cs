/*
 * Ties one resource to a sibling component on the same GameObject and hands it back to
 * ResourceLoader when it is replaced or destroyed. Set releases the old resource before applying a
 * new one. Update destroys the component once the subclass reports that the container has moved
 * on, and destruction then releases the resource.
 */
using System;
using UnityEngine;

public abstract class GenericAutoRelease<RESOURCETYPE, CONTAINERTYPE> : BaseAutoRelease
where RESOURCETYPE : UnityEngine.Object
where CONTAINERTYPE : Component
{
    protected RESOURCETYPE resource;
    protected CONTAINERTYPE container;

    protected abstract void SetOnContainer(CONTAINERTYPE container, RESOURCETYPE resource);

    protected abstract bool ShouldDestroy(CONTAINERTYPE container, RESOURCETYPE resource);

    protected override void EnsureContainer()
    {
        if (this.container == null)
        {
            this.container = base.GetComponent<CONTAINERTYPE>();
        }
    }

    /// <summary>
    /// Passing null releases the current resource and leaves the container unchanged; passing the
    /// same resource again just reapplies it to the container.
    /// </summary>
    public virtual void Set(RESOURCETYPE resource)
    {
        if (resource != this.resource)
        {
            this.Release();
        }

        if (!this.container)
        {
            this.container = base.GetComponent<CONTAINERTYPE>();
        }

        if (resource)
        {
            this.resource = resource;
            this.SetOnContainer(this.container, resource);
        }
    }

    protected virtual void Update()
    {
        if (this.container != null && this.ShouldDestroy(this.container, this.resource))
        {
            UnityEngine.Object.Destroy(this);
        }
    }

    /// <summary>
    /// Clearing the field after OnRelease turns a second call into a no-op, so Set,
    /// Update-triggered destruction and OnDestroy do not release the same resource twice.
    /// </summary>
    protected override void Release()
    {
        if (this.resource != null)
        {
            this.OnRelease(this.container, this.resource);
            this.resource = null;
        }
    }

    private void OnDestroy()
    {
        this.Release();
    }

    protected virtual void OnRelease(CONTAINERTYPE container, RESOURCETYPE resource)
    {
        if (ResourceLoader.HasInstance())
        {
            ResourceLoader.Instance.Release(resource);
        }
    }
}
