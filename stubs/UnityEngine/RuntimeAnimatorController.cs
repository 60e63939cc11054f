// Stand-in for UnityEngine (outside code): an animator's state machine (engine content: a blank
// placeholder with only its base layer and no parameters). A controller asset may name, layer by
// layer, the state each layer starts in (e.g. "views/troops/TroopUiAnimator.asset":
// { "type": "RuntimeAnimatorController", "fields": { "layerDefaultStates": ["idle01"] } }).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal string[] layerDefaultStates = new string[0];

        internal virtual int LayerCount { get { return System.Math.Max(1, layerDefaultStates.Length); } }

        /// <summary>The state the layer starts in; none when the controller names none.</summary>
        internal virtual string DefaultState(int layer)
        {
            return layer >= 0 && layer < layerDefaultStates.Length ? layerDefaultStates[layer] : null;
        }
    }
}
