// Small working replacement of the Fs framework, written from its callers: a component that
// lives once, created on first use.
using UnityEngine;

namespace Fs.Core
{
    public class USingleton<T> : MonoBehaviour where T : USingleton<T>, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                    new GameObject(typeof(T).Name).AddComponent<T>();
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            _instance = (T) this;
        }
    }
}
