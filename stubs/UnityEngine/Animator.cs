// Stand-in for UnityEngine (outside code): the state-machine animator. It keeps its controller,
// speed, the parameter values set on it and each layer's current state: the state the controller
// starts that layer in, then the states its transitions reach. Each frame (and on Update) a set
// trigger moves a layer along a transition of its current state that the trigger takes, and is
// used up. Nothing is posed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly Dictionary<int, string> states = new Dictionary<int, string>();
        RuntimeAnimatorController statesController;

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool logWarnings = true;

        public bool isInitialized { get { return runtimeAnimatorController != null && gameObject.activeInHierarchy; } }

        public int layerCount { get { return runtimeAnimatorController == null ? 0 : runtimeAnimatorController.LayerCount; } }

        /// <summary>The parameters its controller declares.</summary>
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var machine = runtimeAnimatorController == null ? null : runtimeAnimatorController.StateMachine;
                return machine == null ? new AnimatorControllerParameter[0] : (AnimatorControllerParameter[])machine.parameters.Clone();
            }
        }

        /// <summary>The layer's current state; a new controller starts each layer in its default state.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(State(layerIndex));
        }

        string State(int layerIndex)
        {
            if (statesController != runtimeAnimatorController)
            {
                states.Clear();
                statesController = runtimeAnimatorController;
            }
            string state;
            if (!states.TryGetValue(layerIndex, out state) && runtimeAnimatorController != null)
            {
                state = states[layerIndex] = runtimeAnimatorController.DefaultState(layerIndex);
            }
            return state;
        }

        public void SetBool(string name, bool value) { values[name] = value; }

        public void SetFloat(string name, float value) { values[name] = value; }

        public void SetInteger(string name, int value) { values[name] = value; }

        public void SetTrigger(string name) { values[name] = true; }

        public int GetInteger(string name)
        {
            object value;
            return values.TryGetValue(name, out value) && value is int ? (int)value : 0;
        }

        /// <summary>Rebuilds the bindings to the model and puts each layer back in its default state;
        /// the values set stay.</summary>
        public void Rebind()
        {
            states.Clear();
        }

        /// <summary>Steps the state machine by deltaTime: on each layer, the first transition of the
        /// current state whose trigger is set is taken, and the trigger used up.</summary>
        public void Update(float deltaTime)
        {
            var machine = runtimeAnimatorController == null ? null : runtimeAnimatorController.StateMachine;
            if (machine == null) { return; }
            for (int layer = 0; layer < layerCount; layer++)
            {
                string state = State(layer);
                foreach (var transition in machine.transitions)
                {
                    object set;
                    if (transition.layer != layer || transition.from != state
                        || !values.TryGetValue(transition.trigger, out set) || !(set is bool) || !(bool)set) { continue; }
                    values[transition.trigger] = false;
                    states[layer] = transition.to;
                    break;
                }
            }
        }

        static readonly List<Animator> all = new List<Animator>();

        public Animator() { all.Add(this); }

        /// <summary>The frame's animation step: every active, enabled animator in the scene.</summary>
        internal static void UpdateAll(float deltaTime)
        {
            all.RemoveAll(a => a.isDestroyed);
            foreach (Animator animator in all.ToArray())
            {
                if (animator.isActiveAndEnabled) { animator.Update(deltaTime); }
            }
        }
    }
}
