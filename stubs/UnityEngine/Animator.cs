// Stand-in for UnityEngine (outside code): the state-machine animator. It keeps its controller,
// speed, the parameter values set on it and each layer's current state: the state the controller
// starts that layer in. Controllers are engine content (blank placeholders: no parameters, no
// transitions), so nothing is posed and no state is left.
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

        /// <summary>The controller's parameters; a blank controller declares none.</summary>
        public AnimatorControllerParameter[] parameters { get { return new AnimatorControllerParameter[0]; } }

        /// <summary>The layer's current state; a new controller starts each layer in its default state.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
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
            return new AnimatorStateInfo(state);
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

        /// <summary>Steps the state machine by deltaTime; a blank controller has no states to step.</summary>
        public void Update(float deltaTime)
        {
        }
    }
}
