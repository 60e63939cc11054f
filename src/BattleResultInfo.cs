/*
 * On Awake, finds the battle director in the primary world and hands it to an overridable Setup; a
 * null world or director skips setup.
 */
using UnityEngine;

public abstract class BattleResultInfo : MonoBehaviour
{

	protected virtual void Awake()
	{
		Setup(TileWorld.Primary);
	}

	public virtual void Setup(TileWorld world)
    {
        if (world == null)
        {
            return;
        }
        var director = world.FindComponent<BattleDirector>();
        if (director != null)
        {
            Setup(director);
        }
    }

    public virtual void Setup(BattleDirector director)
    {
    }
}
