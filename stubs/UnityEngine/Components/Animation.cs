// Stands in for Unity's animation components (Animator with its parameters and state, Animation, StateMachineBehaviour): they keep what is set; no clip plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public struct AnimatorStateInfo
    {
        internal string name;

        public float speed { get; internal set; }

        // No clip plays, so a state is always at its end.
        public float normalizedTime { get { return 1f; } }

        public bool IsName(string name) { return this.name == name; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private string state;

        public float speed = 1f;

        public bool isInitialized { get { return isActiveAndEnabled; } }

        public void SetTrigger(string name) { parameters[name] = true; }

        public void ResetTrigger(string name) { parameters.Remove(name); }

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public void SetFloat(string name, float value) { parameters[name] = value; }

        public void SetInteger(string name, int value) { parameters[name] = value; }

        public void Play(string stateName) { state = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = state, speed = 1f }; }

        public override string DescribeState() { return state == null ? null : "state " + state; }
    }

    public class Animation : Behaviour
    {
        public bool Play() { return true; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
    }
}
