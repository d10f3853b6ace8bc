// Stand-in for the Unity engine (UnityEngine core): objects, game objects, components and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_destroyed;
        }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x);
            bool yAlive = IsAlive(y);
            if (!xAlive || !yAlive) return !xAlive && !yAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && ReferenceEquals(o, null)) return false;
            return this == o;
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString()
        {
            return GetName() + " (" + GetType().FullName + ")";
        }

        internal Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_destroyed = false;
            copy.m_name = m_name + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            return ObjectCopier.Instantiate(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        // Happens at the end of the frame (after t simulated seconds when t > 0).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsAlive(obj)) return;
            Player.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsAlive(target)) return;
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component c) go = c.gameObject;
            if (!ReferenceEquals(go, null)) go.m_dontDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal bool m_activeSelf = true;
        internal bool m_activeCached;          // whether the lifecycle currently treats it as active in the hierarchy
        internal bool m_asset;                 // root of a prefab asset: out of the scene
        internal bool m_building;              // being filled by Instantiate: never active meanwhile
        internal bool m_dontDestroy;
        internal bool m_dying;                 // being destroyed: inactive from now on
        internal RectTransform m_transform;
        internal readonly List<Component> m_components = new List<Component>();
        internal int m_layer;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool building)
        {
            m_name = name;
            m_building = building;
            // Every object gets a RectTransform here, so transform is always one; Unity gives a
            // new object a plain Transform.
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Player.Register(this);
            m_activeCached = ComputeActive();
        }

        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy { get { return ComputeActive(); } }

        public int layer
        {
            get { return m_layer; }
            set { m_layer = value; }
        }

        internal bool ComputeActive()
        {
            if (!m_activeSelf || m_destroyed || m_dying) return false;
            Transform p = m_transform.m_parent;
            if (p == null) return !m_asset && !m_building;
            return p.m_gameObject.ComputeActive();
        }

        // Active by its own flags up the chain; unlike activeInHierarchy, true inside a prefab asset too.
        internal bool ActiveSelfChain()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.m_gameObject.m_activeSelf) return false;
            }
            return !m_destroyed && !m_dying;
        }

        internal GameObject Root()
        {
            Transform t = m_transform;
            while (t.m_parent != null) t = t.m_parent;
            return t.m_gameObject;
        }

        public void SetActive(bool value)
        {
            if (m_destroyed || m_activeSelf == value) return;
            m_activeSelf = value;
            Lifecycle.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null) AddComponent(t);
                }
            }
            Component c = AddComponentRaw(componentType);
            if (m_activeCached) Lifecycle.Activate(c);
            return c;
        }

        // Creates and attaches a component without lifecycle calls (the field initializers run).
        internal Component AddComponentRaw(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_transform;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T t) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found, false);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.m_gameObject.ActiveSelfChain()) continue;
                T c = t.m_gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // Self first, then depth-first in child order.
        static bool Collect<T>(GameObject go, bool includeInactive, List<T> found, bool firstOnly)
        {
            if (!includeInactive && !go.ActiveSelfChain()) return false;
            foreach (Component c in go.m_components)
            {
                if (!c.m_destroyed && c is T t)
                {
                    found.Add(t);
                    if (firstOnly) return true;
                }
            }
            foreach (Transform child in go.m_transform.m_children)
            {
                if (Collect(child.m_gameObject, includeInactive, found, firstOnly) && firstOnly) return true;
            }
            return false;
        }

        // Active objects only; "a/b" is a path from a root object.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in Player.SceneObjects())
                {
                    if (go.m_transform.m_parent != null || go.m_name != rootName || !go.ComputeActive()) continue;
                    if (slash < 0) return go;
                    Transform t = go.m_transform.Find(path.Substring(slash + 1));
                    if (t != null && t.m_gameObject.ComputeActive()) return t.m_gameObject;
                }
                return null;
            }
            foreach (GameObject go in Player.SceneObjects())
            {
                if (go.m_name == name && go.ComputeActive()) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject == null ? null : m_gameObject.m_transform; } }

        internal override string GetName() { return m_gameObject == null ? m_name : m_gameObject.m_name; }

        internal override void SetName(string value)
        {
            if (m_gameObject == null) m_name = value;
            else m_gameObject.m_name = value;
        }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_onEnabled;             // OnEnable has run and OnDisable has not since
        internal bool m_started;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_destroyed || m_gameObject == null || !m_gameObject.m_activeCached) return;
                if (value) Lifecycle.Activate(this);
                else Lifecycle.Disable(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject != null && m_gameObject.m_activeCached && !m_destroyed; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scheduler.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return Scheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, routine); }
        public void StopCoroutine(string methodName) { Scheduler.Stop(this, methodName); }

        public void Invoke(string methodName, float time) { Scheduler.Invoke(this, methodName, time); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Vector3 m_localEuler;
        internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        // World position = parent's world position + parent's scale * localPosition (rotation not applied).
        public Vector3 position
        {
            get
            {
                if (m_parent == null) return m_localPosition;
                return m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition);
            }
            set
            {
                if (m_parent == null)
                {
                    m_localPosition = value;
                    return;
                }
                Vector3 d = value - m_parent.position;
                Vector3 s = m_parent.lossyScale;
                m_localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 localEulerAngles
        {
            get { return NormalizeAngles(m_localEuler); }
            set { m_localEuler = value; }
        }

        public Vector3 eulerAngles
        {
            get { return NormalizeAngles(WorldEuler()); }
            set { m_localEuler = m_parent == null ? value : value - m_parent.WorldEuler(); }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(m_localEuler); }
            set { m_localEuler = value.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(WorldEuler()); }
            set { eulerAngles = value.eulerAngles; }
        }

        /// <summary>
        /// Adds to the stored Euler angles; Unity's Rotate composes a rotation in local space, so
        /// results differ once more than one axis is turned.
        /// </summary>
        public void Rotate(Vector3 eulers) { m_localEuler += eulers; }

        /// <summary>
        /// Sums Euler angles up the parent chain; Unity composes the rotations as quaternions,
        /// which gives the same result when they all turn about one axis.
        /// </summary>
        internal Vector3 WorldEuler()
        {
            return m_parent == null ? m_localEuler : m_parent.WorldEuler() + m_localEuler;
        }

        static Vector3 NormalizeAngles(Vector3 v)
        {
            return new Vector3(NormalizeAngle(v.x), NormalizeAngle(v.y), NormalizeAngle(v.z));
        }

        static float NormalizeAngle(float a)
        {
            a %= 360f;
            if (a < 0f) a += 360f;
            return a;
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_parent) return;
            for (Transform t = parent; t != null; t = t.m_parent)
            {
                if (t == this) return;
            }
            Vector3 worldPos = position;
            Vector3 worldScale = lossyScale;
            Vector3 worldEuler = WorldEuler();
            Attach(parent);
            if (worldPositionStays)
            {
                position = worldPos;
                Vector3 ps = m_parent == null ? Vector3.one : m_parent.lossyScale;
                m_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                m_localEuler = m_parent == null ? worldEuler : worldEuler - m_parent.WorldEuler();
            }
            Lifecycle.Refresh(m_gameObject);
        }

        // Moves this under parent (last child) with no position change and no lifecycle.
        internal void Attach(Transform parent)
        {
            if (m_parent != null) Lifecycle.RemoveRef(m_parent.m_children, this);
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index) { return m_children[index]; }

        // A child by name, or a path of names separated by '/'.
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (child.m_gameObject.m_name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; i++) yield return m_children[i];
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }
    }

    public class Renderer : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        /// <summary>
        /// Only the one-type constructor exists here; Unity also takes two or three required types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class TextAsset : Object
    {
        internal string m_text = "";

        public TextAsset(string text) { m_text = text ?? ""; }

        public string text { get { return m_text; } }
        public override string ToString() { return m_text; }
    }

    public class Texture : Object
    {
        internal int m_width = 100;
        internal int m_height = 100;

        public virtual int width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public virtual int height
        {
            get { return m_height; }
            set { m_height = value; }
        }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
        }
    }

    public sealed class Sprite : Object
    {
        internal Rect m_rect;

        internal Sprite()
        {
        }

        public Rect rect { get { return m_rect; } }

        /// <summary>
        /// The pivot is ignored here, while Unity keeps it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.m_rect = rect;
            s.m_name = texture == null ? "" : texture.name;
            return s;
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Every clip is one second long here; Unity reports the clip's real length.
        /// </summary>
        internal float m_length = 1f;

        internal AudioClip()
        {
        }

        public float length { get { return m_length; } }
    }

    public class Material : Object
    {
        internal Material()
        {
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }
}
