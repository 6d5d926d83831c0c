// Plain stand-in for the Unity engine, not the engine: a GameObject holds its components, is
// active or not, and sends the engine's messages (Awake, OnEnable, Start) by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public bool activeSelf { get; private set; } = true;

        private readonly List<MonoBehaviour> _components = new List<MonoBehaviour>();

        public GameObject(string name)
        {
            this.name = name;
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T { gameObject = this };
            _components.Add(component);
            // Awake is sent even when the object is inactive, and no OnEnable follows, unlike
            // Unity, which delays Awake until activation and sends OnEnable to active objects.
            Send(component, "Awake");
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            // Deactivating sends nothing here, unlike Unity, which sends OnDisable.
            if (value)
                SendMessage("OnEnable");
        }

        public void SendMessage(string methodName)
        {
            foreach (var component in _components)
                Send(component, methodName);
        }

        private static void Send(MonoBehaviour component, string methodName)
        {
            component.GetType()
                .GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                ?.Invoke(component, null);
        }
    }

    public class MonoBehaviour
    {
        public GameObject gameObject;
    }

    public class ScriptableObject
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
