using UnityEngine;

namespace Welsaro.Core
{
    /// <summary>
    /// A component of which one lives at a time. Instance is the live one, else one found in the
    /// scene, else a new object holding it.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Subclasses set themselves up here; Awake calls it once the instance is registered.
        /// </summary>
        public virtual void Init()
        {
        }

        /// <summary>
        /// Subclasses release what they hold here; OnDestroy calls it.
        /// </summary>
        protected virtual void HandleDestroy()
        {
        }

        private void Awake()
        {
            instance = (T)this;
            this.Init();
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
            this.HandleDestroy();
        }
    }
}
