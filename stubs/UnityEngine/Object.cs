// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour). Messages, coroutines and the frame loop live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int _lastId;
        internal readonly int _id = ++_lastId;
        internal bool _destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        // As in Unity, a destroyed object compares equal to null and is false in an if.
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : IsNull(this) && o == null; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Gives only the name, where Unity's ToString adds the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>Deep copy of a GameObject's hierarchy, references inside it pointing at the
        /// copies; the copy is named name + "(Clone)".</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Anything but a GameObject comes back as the same object, not a copy; Unity clones a
            // component's whole GameObject and returns the copy's component.
            return original is GameObject go ? (T)(Object)Cloner.Clone(go) : original;
        }

        /// <summary>Destroys the object at the end of the frame, or t seconds later.</summary>
        public static void Destroy(Object obj, float t = 0f) { Engine.QueueDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject._keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _asset;
        internal bool _keep;

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform._gameObject = this;
            _components.Add(transform);
            Engine.AddRoot(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); }
        }
        /// <summary>In the scene, not a prefab held by Resources, and not destroyed.</summary>
        internal bool live { get { return !_destroyed && !transform.root.gameObject._asset; } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.Refresh(transform);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c._gameObject = this;
            _components.Add(c);
            if (c is MonoBehaviour mb) Engine.Register(mb);
            Engine.RefreshOne(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in _components)
                if (!c._destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        /// <summary>The first active object in the scene with this name.</summary>
        public static GameObject Find(string name)
        {
            // The name is matched whole, so a name holding '/' finds only an object with exactly
            // that name; Unity reads such a name as a hierarchy path.
            foreach (GameObject go in Engine.AllLive())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

        public bool CompareTag(string t) { return _gameObject.tag == t; }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.RefreshOne(this);
            }
        }

        internal void CopyEnabled(Behaviour src) { _enabled = src._enabled; }

        public bool isActiveAndEnabled { get { return _enabled && _gameObject.activeInHierarchy && _gameObject.live; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _onEnabled, _started;

        /// <summary>Runs the routine to its first yield at once; does nothing on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    /// <summary>Deep copy for Instantiate: objects, components and the fields of MonoBehaviours.</summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy._asset = false;
            copy._keep = false;
            // Keep the copy out of the scene until it is whole, then wake it as Unity does.
            Engine.Refresh(copy.transform);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            bool rect = src.transform is RectTransform;
            GameObject go = new GameObject(src.name, rect ? new[] { typeof(RectTransform) } : new Type[0]);
            if (parent == null) go._asset = true;
            go.tag = src.tag;
            go._activeSelf = src._activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            src.transform.CopyTo(go.transform);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType());
                nc._gameObject = go;
                go._components.Add(nc);
                if (nc is MonoBehaviour mb) Engine.Register(mb);
                map[c] = nc;
            }
            foreach (Transform child in src.transform._children.ToArray())
                CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            // As Unity serializes them: public and [SerializeField] fields of the game's scripts, and
            // the whole state of the engine's own components.
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Cloner).Assembly;
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    // Public readonly fields count as serialized here and are copied, though Unity
                    // does not serialize readonly fields.
                    bool serialized = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), false);
                    if (!(engine || serialized) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map));
                }
            }
            (dst as Behaviour)?.CopyEnabled(src as Behaviour);
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array a && !(a.GetType().GetElementType().IsValueType))
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is Array va) return va.Clone();
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Map(item, map));
                return copy;
            }
            // Any other reference, such as a UnityEvent, a Dictionary or a plain class, ends up
            // shared by source and copy. Listeners added at runtime to one event therefore show on
            // both. Unity serializes such values, so its copy gets its own event, with only the
            // persistent listeners.
            return value;
        }
    }
}
