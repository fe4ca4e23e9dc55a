// Stand-in for Unity's animation types: the Animator keeps its parameters and controller and plays
// nothing; clips keep their events.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>A stable hash of a name (FNV-1a), the key of the parameters.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (var c in name ?? "") h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        T Get<T>(string name) => parameters.TryGetValue(StringToHash(name), out var v) && v is T t ? t : default;

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public int GetInteger(string name) => Get<int>(name);
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;

        /// <summary>Moves the value toward the target, the more so the longer the frame is against the damping time.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            var cur = Get<float>(name);
            SetFloat(name, dampTime <= 0 ? value : cur + (value - cur) * deltaTime / (dampTime + deltaTime));
        }

        /// <summary>
        /// Empty in this stub, so parameters and controller stay as they were; Unity's Rebind
        /// rebinds the Animator's animated properties and meshes.
        /// </summary>
        public void Rebind() { }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        public float length { get; set; }
        public AnimationEvent[] events => eventList.ToArray();
        public void AddEvent(AnimationEvent evt) => eventList.Add(evt);
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float time { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
