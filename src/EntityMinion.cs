/*
 * Holds a minion inactive after it is attached. Travel time is the distance from Origin to the
 * entity's centre divided by TravelSpeed. The entity then casts on itself a sleep effect lasting
 * that time plus ActivationTime. The view also gets a MinionViewComponent.
 */
using UnityEngine;

public class EntityMinion : EntityComponent
{
	public Vector3 Origin { get; set; }

	public float TravelSpeed { get; set; }

	public float ActivationTime { get; set; }

	public float TravelTime { get; private set; }

	/// <summary>
	/// Origin, TravelSpeed and ActivationTime must be set before this runs. For example, a distance
	/// of 10 at speed 5 gives a 2 second travel time, and an activation time of 1 makes a 3 second
	/// sleep. A speed of zero gives an infinite time, or NaN when the distance is also zero.
	/// </summary>
	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		float distance = Vector3.Distance(this.Origin, parent.CenterPosition);
		this.TravelTime = distance / this.TravelSpeed;
		float effectTime = this.TravelTime + this.ActivationTime;
		parent.EffectsCaster.SelfCast(parent, new global::com.torvinex.wolf.config.EffectTemplate(Config.Root)
		{
			effectTime = new global::com.torvinex.wolf.config.FloatRange
			{
				min = effectTime,
				max = effectTime
			},
			sleep = new global::com.torvinex.wolf.config.SleepEffect()
		});
	}

	public override void PopulateViewComponents(GameObject go)
	{
		base.PopulateViewComponents(go);
		go.AddComponent<MinionViewComponent>();
	}
}
