using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// Single component of its kind. I is the instance registered in Awake, else an active one found
    /// in the scene, else null; it never adds a component.
    /// </summary>
    public abstract class SingletonMono<T> : MonoBehaviour where T : class
    {
        private static T instance;

        /// <summary>
        /// True when another live instance was already registered as this one woke; I stays with
        /// the first.
        /// </summary>
        protected bool isMulti;

        public static T I
        {
            get
            {
                // A destroyed instance compares equal to null, so it is looked up again.
                if (instance as Object == null)
                {
                    instance = FindObjectOfType(typeof(T)) as T;
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            isMulti = instance as Object != null && instance as Object != this;
            if (!isMulti)
            {
                instance = this as T;
            }
        }

        protected virtual void OnDestroy()
        {
            if (instance as Object == this)
            {
                instance = null;
            }
        }
    }
}
