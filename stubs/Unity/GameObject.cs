// Stand-in for UnityEngine.GameObject: components, activation, tags, layers and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset;
        internal bool pending;
        internal bool keepOnLoad;

        /// <summary>
        /// A plain field here that accepts any int; Unity's layer setter rejects values outside 0
        /// to 31 with an error.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is kept here; Unity throws when tag is set to a name that is not defined in
        /// the tag manager.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.Register(this);
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy
        {
            get
            {
                Transform p = ((Transform)components[0]).parentField;
                return activeSelfField && (p is null || p.gameObjectField.activeInHierarchy);
            }
        }
        internal bool live => !isAsset && !destroyed;

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (value == activeSelfField)
                return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy)
                Engine.ActiveChanged(this);
        }

        internal void Attach(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
                return transform;
            if (type == typeof(RectTransform))
                return transform as RectTransform ?? ReplaceTransform();
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Wake(c);
            return c;
        }

        RectTransform ReplaceTransform()
        {
            Transform old = transform;
            var rt = new RectTransform();
            rt.gameObjectField = this;
            components[0] = rt;
            rt.TakeOver(old);
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.Where(c => c is T).Cast<T>().ToArray();

        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
            => (T)(object)InChildren(typeof(T), includeInactive).FirstOrDefault();

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
            => InChildren(type, includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            foreach (Component c in components.Where(type.IsInstanceOfType).ToList())
                yield return c;
            foreach (Transform child in transform)
                foreach (Component c in child.gameObject.InChildren(type, includeInactive))
                    yield return c;
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public Component GetComponentInParent(Type type)
        {
            if (!activeInHierarchy)
                return null;
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        /// <summary>
        /// An undefined tag just finds nothing and gives null here; Unity's FindWithTag throws for
        /// a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag)
            => Engine.LiveObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
            => Messages.Send(new[] { this }, methodName, value, options);

        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            var targets = new List<GameObject>();
            for (Transform t = transform; t != null; t = t.parent)
                targets.Add(t.gameObject);
            Messages.Send(targets, methodName, value, options);
        }

        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            var targets = new List<GameObject>();
            Collect(this, targets);
            Messages.Send(targets, methodName, parameter, options);
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    Collect(child.gameObject, into);
        }
    }
}
