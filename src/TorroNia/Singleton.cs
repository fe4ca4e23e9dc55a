using System;

namespace TorroNia
{
    /// <summary>
    /// Plain singleton: I is made on first use through the type's own constructor, which may be
    /// private.
    /// </summary>
    public class Singleton<T> where T : class
    {
        private static T instance;

        public static T I
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)Activator.CreateInstance(typeof(T), true);
                }
                return instance;
            }
        }
    }
}
