/*
 * Runs the client side of finishing a building. First, it may preload the upgraded building's
 * prefab under a quick-load transition. Then it calls the subclass's Enqueue, and it plays a
 * finish animation only when Enqueue returns true. StartSequence runs these steps as a coroutine
 * on the session.
 */
using System.Collections;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms
{
    public abstract class BaseFinishBuildingCommand : WolfServiceCommand
    {
        protected EntityBuilding building;

        public abstract bool Enqueue();


        public Coroutine StartSequence()
        {
            return Session.Instance.StartCoroutine(StartSequenceTask());
        }

        public IEnumerator StartSequenceTask()
        {
            // No animation plays for a building being removed or for an upgrade tagged as a wall.
            // When there is an upgrade target, the wall check replaces the removal check.
            bool animate = !building.BeingRemoved;

            if (building.UpgradeTarget != null)
            {
                animate = !ArrayUtils.Contains(EntityTemplateCommonUtils.GetTags(building.UpgradeTarget), "wall");

                UnityAsset prefab = EntityTemplateCommonUtils.GetPrefab(building.UpgradeTarget, building.Owner.Faction);
                if (prefab != null)
                {
                    Transition.Lock transition = Transition.Show(TransitionType.QuickLoad);
                    yield return ResourceLoader.Instance.LoadAsync<Object>(prefab.id, (prefabObj) =>
                    {
                    });
                    transition.Release();
                }
            }

            if (Enqueue())
            {
                if (animate)
                {
                    yield return FinishBuildingWorkCommand.StartPostFinishUpgradeSequence(building);
                }
            }
        }
    }
}
