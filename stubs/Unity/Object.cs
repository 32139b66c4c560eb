// Stand-in for UnityEngine.Object: identity, destroyed-as-null semantics, Destroy, Instantiate and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        /// <summary>
        /// Still readable after Destroy here; in Unity, reading name on a destroyed object throws
        /// MissingReferenceException.
        /// </summary>
        public virtual string name { get => objName; set => objName = value; }

        public int GetInstanceID() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
                Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
                return;
            if (go.transform.parent != null)
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else
                go.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => Found(type).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Found(typeof(T)).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type) => Found(type).ToArray();

        static IEnumerable<Object> Found(Type type)
        {
            foreach (GameObject go in Engine.LiveObjects().ToList())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.components.ToList())
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                        yield return c;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Clone(original, parent, position, rotation);
        public static Object Instantiate(Object original) => Clone(original, null, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Clone(original, null, position, rotation);

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // A non-scene object is copied with MemberwiseClone, so every field, including
                // private and non-serialized ones, is copied as is, and arrays or lists stay
                // shared with the original; Unity copies only serialized data, and copies it
                // deeply.
                Object copy = (Object)original.MemberwiseClone();
                copy.id = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root;
            using (Engine.Defer())
            {
                root = CopyTree(source, map);
                root.name = source.name + "(Clone)";
                if (parent != null)
                    root.transform.SetParent(parent, false);
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                    root.transform.rotation = rotation.Value;
                }
                else if (parent == null && source.transform.parent != null)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(c, (Component)pair.Value, map);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.layer = src.layer;
            go.tag = src.tag;
            go.activeSelfField = src.activeSelf;
            if (src.transform is RectTransform)
                go.AddComponent<RectTransform>();
            go.transform.CopyPose(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Engine components keep all their settable state; scripts only what Unity serializes.
                    bool copy = !f.IsInitOnly && (t.Assembly == engine
                        || (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                    if (copy)
                        f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        /// <summary>
        /// Only references to Objects inside the cloned tree are redirected, and only arrays and
        /// List&lt;T&gt; get new containers; any other reference, such as an instance of a
        /// [Serializable] class or a Dictionary, is shared by the original and the clone. Unity
        /// instead gives the clone its own copy of serializable classes and does not copy
        /// Dictionary fields.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
