using UnityEngine;

namespace Dranonor
{
    /// <summary>
    /// Instance is the live component of type T: the one that woke last.
    /// </summary>
    public class Singleton_MonoBehaviour<T> : MonoBehaviour where T : Singleton_MonoBehaviour<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T)this;
        }
    }
}
