// Stand-in for the Unity engine (UnityEngine): objects, components and the messages the engine
// sends them, written from what the game's code calls. Not Unity's code; Unity is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Engine.pendingDestroy.Add(obj);
        }

        /// <summary>
        /// Empty body: in Unity this keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject clone = go.CloneTree(null, map);
            clone.name = go.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform))
                    c.CopyFieldsFrom((Component)pair.Key, map);
            clone.RefreshActivation();
            return original is GameObject ? clone : (Object)map[original];
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.AllComponents().Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToList();
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value)
                return;
            _active = value;
            RefreshActivation();
        }

        /// <summary>Sends Awake and OnEnable to the components that have just become active in the hierarchy.</summary>
        internal void RefreshActivation()
        {
            bool active = activeInHierarchy;
            foreach (Component c in components.ToArray())
                if (c is Behaviour b)
                    b.UpdateActivation(active);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.RefreshActivation();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b)
                b.UpdateActivation(activeInHierarchy);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            if (!go.activeInHierarchy)
                return;
            list.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, list);
        }

        public static GameObject Find(string name)
        {
            // Only whole-name matches are found here, while Unity also reads a name containing '/'
            // as a path through the hierarchy.
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, true); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, true); }

        /// <summary>Calls the method on every component that has it, private ones too; no receiver logs an error.</summary>
        internal bool SendMessage(string methodName, object value, bool requireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour))
                    continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value);
                if (m == null)
                    continue;
                received = true;
                try
                {
                    m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException.ToString());
                }
            }
            if (!received && requireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            return received;
        }

        internal GameObject CloneTree(Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(name) { layer = layer, tag = tag, _active = _active };
            map[this] = clone;
            map[transform] = clone.transform;
            clone.transform.CopyLocal(transform);
            if (parent != null)
                clone.transform.SetParentSilently(parent);
            foreach (Component c in components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in transform.children)
                child.gameObject.CloneTree(clone.transform, map);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        /// <summary>Copies field values as Instantiate does, pointing references inside the cloned tree at the clones.</summary>
        internal void CopyFieldsFrom(Component source, Dictionary<object, object> map)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(source);
                    if (value != null && map.TryGetValue(value, out object mapped))
                        value = mapped;
                    else if (value is Material m)
                        value = new Material(m);
                    f.SetValue(this, value);
                }
            }
            if (this is Behaviour b)
                b.ResetMessageState();
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started, wasEnabled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                UpdateActivation(gameObject.activeInHierarchy);
            }
        }

        internal void ResetMessageState() { awoken = started = wasEnabled = false; }

        internal void UpdateActivation(bool active)
        {
            if (destroyed)
                return;
            if (active && !awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            bool nowEnabled = active && _enabled;
            if (nowEnabled != wasEnabled)
            {
                wasEnabled = nowEnabled;
                Engine.Send(this, nowEnabled ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            co.Resume();
            if (!co.done)
                Engine.coroutines.Add(co);
            return co;
        }

        /// <summary>Unity stops only coroutines started by name here, and the game starts none that way.</summary>
        public void StopCoroutine(string methodName) { }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                // The local position, scale and rotation are kept, so the world position moves
                // with the new parent; Unity's parent setter does the opposite and keeps the world
                // position, rotation and scale.
                SetParentSilently(value);
                gameObject.RefreshActivation();
            }
        }

        internal void SetParentSilently(Transform value)
        {
            if (_parent != null)
                _parent.children.Remove(this);
            _parent = value;
            if (value != null)
                value.children.Add(this);
        }

        internal void CopyLocal(Transform t)
        {
            localPosition = t.localPosition;
            localScale = t.localScale;
            rotation = t.rotation;
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            // Only the parent's position and scale are applied, never its rotation, so a child of
            // a rotated parent lands elsewhere than in Unity, which rotates the local offset by
            // the parent's rotation.
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = _parent.lossyScale, d = value - _parent.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public void Rotate(Vector3 eulerAngles) { rotation = rotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingOn;
        internal bool done;

        /// <summary>Runs the routine to its next yield; false once it has ended.</summary>
        internal void Resume()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                done = true;
            }
            waitingOn = done ? null : routine.Current;
            if (waitingOn is WaitForSeconds w)
                w.until = Time.time + w.seconds;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds, until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
