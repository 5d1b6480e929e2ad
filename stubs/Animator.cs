// Stand-in for Unity's Animator and StateMachineBehaviour (the engine is not available here).
// The animator controller asset is not written: the Animator is a store of bool, int, float and
// trigger parameters, and the host enters, updates and exits the state behaviours itself.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        public float length;
    }

    public class Animator : Behaviour
    {
        // Names and values side by side, so that Instantiate copies a prefab's parameters.
        private List<string> _names = new List<string>();
        private List<object> _values = new List<object>();

        private T Get<T>(string name)
        {
            int i = _names.IndexOf(name);
            return i >= 0 && _values[i] is T t ? t : default(T);
        }

        private void Set(string name, object value)
        {
            int i = _names.IndexOf(name);
            if (i >= 0) _values[i] = value;
            else
            {
                _names.Add(name);
                _values.Add(value);
            }
        }

        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetBool(string name, bool value) { Set(name, value); }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetFloat(string name, float value) { Set(name, value); }

        /// <summary>A trigger stays set until a state consumes it (the host, through ResetTrigger).</summary>
        public void SetTrigger(string name) { Set(name, true); }
        public void ResetTrigger(string name) { Set(name, false); }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
