using UnityEngine;

/// <summary>
/// Base of the parts of an entity's view. The entity view sets Entity and calls OnInit when it
/// takes an entity, OnKilled when the entity dies and OnRelease when it lets the entity go (Entity
/// is still set then, for the component to unhook from it).
/// </summary>
public abstract class ViewComponent : MonoBehaviour
{
	public TileEntity Entity { get; set; }

	/// <summary>
	/// Whether the view may go once its entity has left the world.
	/// </summary>
	public virtual bool Removable
	{
		get { return true; }
	}

	public virtual void OnInit()
	{
	}

	public virtual void OnKilled()
	{
	}

	public virtual void OnRelease()
	{
	}
}
