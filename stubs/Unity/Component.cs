// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: attachment, enabling and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;
        internal bool awoken, started, enableCalled;
        internal Func<Component, object>[] life;
        internal sbyte ticks;

        public GameObject gameObject => gameObjectField;
        public Transform transform => gameObjectField.transform;
        public override string name { get => gameObjectField.name; set => gameObjectField.name = value; }
        public string tag { get => gameObjectField.tag; set => gameObjectField.tag = value; }

        // Per-frame engine work (agents, animators, audio), run after LateUpdate.
        protected internal virtual void OnEngineTick() { }

        public bool CompareTag(string tag) => gameObjectField.tag == tag;

        public T GetComponent<T>() => gameObjectField.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectField.GetComponent(type);
        public T[] GetComponents<T>() => gameObjectField.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectField.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectField.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectField.GetComponentInParent<T>();

        public void SendMessage(string methodName) => gameObjectField.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObjectField.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObjectField.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObjectField.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName) => gameObjectField.SendMessageUpwards(methodName);
        public void SendMessageUpwards(string methodName, object value) => gameObjectField.SendMessageUpwards(methodName, value);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => gameObjectField.SendMessageUpwards(methodName, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => gameObjectField.SendMessageUpwards(methodName, value, options);
        public void BroadcastMessage(string methodName) => gameObjectField.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => gameObjectField.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => gameObjectField.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => gameObjectField.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (value == enabledField)
                    return;
                enabledField = value;
                if (value)
                    Engine.Wake(this);
                else
                    Engine.Disable(this);
            }
        }

        public bool isActiveAndEnabled => enabledField && gameObjectField.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObjectField.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine);

        public static void print(object message) => Debug.Log(message);
    }
}
