// Stand-in for UnityEngine (outside code): the state-machine animator. It keeps its controller,
// speed and the parameter values set on it. Controllers are engine content (blank placeholders:
// a base layer, no parameters, no states), so nothing is posed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool logWarnings = true;

        public bool isInitialized { get { return runtimeAnimatorController != null && gameObject.activeInHierarchy; } }

        public int layerCount { get { return runtimeAnimatorController == null ? 0 : 1; } }

        /// <summary>The controller's parameters; a blank controller declares none.</summary>
        public AnimatorControllerParameter[] parameters { get { return new AnimatorControllerParameter[0]; } }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public void SetBool(string name, bool value) { values[name] = value; }

        public void SetFloat(string name, float value) { values[name] = value; }

        public void SetInteger(string name, int value) { values[name] = value; }

        public void SetTrigger(string name) { values[name] = true; }

        public int GetInteger(string name)
        {
            object value;
            return values.TryGetValue(name, out value) && value is int ? (int)value : 0;
        }

        /// <summary>Rebuilds the bindings to the model; the values set stay.</summary>
        public void Rebind()
        {
        }

        /// <summary>Steps the state machine by deltaTime; a blank controller has no states to step.</summary>
        public void Update(float deltaTime)
        {
        }
    }
}
