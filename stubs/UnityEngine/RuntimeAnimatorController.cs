// Stand-in for UnityEngine (outside code): an animator's state machine (engine content: a blank
// placeholder with only its base layer and no parameters). A controller asset may name, layer by
// layer, the state each layer starts in, the parameters it declares and the transitions that a
// trigger takes from a state (e.g. "views/troops/TroopUiAnimator.asset":
// { "type": "RuntimeAnimatorController", "fields": { "layerDefaultStates": ["idle01"],
//   "parameters": [{ "name": "uiTap", "type": "Trigger" }],
//   "transitions": [{ "from": "idle01", "to": "spaceship_idle01", "trigger": "uiTap" }] } }).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal string[] layerDefaultStates = new string[0];
        internal AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        internal Transition[] transitions = new Transition[0];

        /// <summary>A move from a state to another on a layer (0 unless named) when the trigger is set.</summary>
        internal class Transition
        {
            public int layer;
            public string from;
            public string to;
            public string trigger;
        }

        /// <summary>The controller that holds the layers, states and parameters.</summary>
        internal virtual RuntimeAnimatorController StateMachine { get { return this; } }

        internal int LayerCount { get { return StateMachine == null ? 1 : System.Math.Max(1, StateMachine.layerDefaultStates.Length); } }

        /// <summary>The state the layer starts in; none when the controller names none.</summary>
        internal string DefaultState(int layer)
        {
            var machine = StateMachine;
            return machine != null && layer >= 0 && layer < machine.layerDefaultStates.Length ? machine.layerDefaultStates[layer] : null;
        }
    }
}
