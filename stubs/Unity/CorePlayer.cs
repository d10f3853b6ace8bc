// Stand-in for the Unity engine (UnityEngine core): the host side that runs frames, and the lifecycle calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The host side of the stand-in player; not part of Unity's API.
    public static class Player
    {
        public const float FrameTime = 0.02f;

        public static List<string> ScenesInBuild = new List<string>();
        public static List<string> Log = new List<string>();
        public static bool QuitRequested;
        public static List<string> LoadedScenes = new List<string>();

        internal static int s_frame;
        internal static double s_now;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        sealed class PendingDestroy
        {
            public Object target;
            public double due;
        }

        static readonly List<PendingDestroy> s_destroyQueue = new List<PendingDestroy>();

        // Time, then Start, Update, coroutines and Invoke, Destroy, and last a pending scene load.
        public static void Frame()
        {
            s_frame++;
            s_now = s_frame * (double)0.02m;
            Input.NextFrame();
            Lifecycle.RunStarts();
            Lifecycle.RunUpdates();
            Scheduler.Step();
            ProcessDestroys();
            SceneManager.ProcessLoads();
        }

        public static void Run(float seconds)
        {
            double end = s_now + seconds;
            while (s_now < end - 1e-6) Frame();
        }

        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && go.m_transform.m_parent == null) Lifecycle.DestroyNow(go);
            }
            s_objects.Clear();
            s_destroyQueue.Clear();
            Scheduler.Clear();
            s_frame = 0;
            s_now = 0;
            Input.Clear();
            SceneManager.ResetState();
            LoadedScenes.Clear();
            PlayerPrefs.ClearCache();
            Resources.ClearCache();
            Application.ResetState();
            Random.InitState(Random.DefaultSeed);
            Log.Clear();
            QuitRequested = false;
        }

        public static void PressKey(KeyCode key)
        {
            Input.s_pressed.Add(key);
        }

        // Turns a hierarchy built while inactive into a prefab asset: out of the scene, no lifecycle, kept across loads.
        public static GameObject Prefab(GameObject root)
        {
            if (root.m_transform.m_parent != null) root.m_transform.Attach(null);
            root.m_asset = true;
            Lifecycle.Refresh(root);
            root.m_activeSelf = true;
            return root;
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            Lifecycle.RemoveRef(s_objects, go);
        }

        internal static GameObject[] SceneObjects()
        {
            return s_objects.ToArray();
        }

        internal static List<Object> FindObjects(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in s_objects)
            {
                if (go.m_destroyed || !go.m_activeCached) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components)
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_destroyQueue.Add(new PendingDestroy { target = obj, due = s_now + t });
        }

        internal static void ProcessDestroys()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (PendingDestroy entry in s_destroyQueue.ToArray())
                {
                    if (entry.due > s_now + 1e-6) continue;
                    s_destroyQueue.Remove(entry);
                    Lifecycle.DestroyNow(entry.target);
                    any = true;
                }
            }
        }

        // Every root object that is neither marked DontDestroyOnLoad nor a prefab asset.
        internal static void DestroySceneRoots()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.m_destroyed || go.m_transform.m_parent != null || go.m_asset || go.m_dontDestroy) continue;
                Lifecycle.DestroyNow(go);
            }
        }
    }

    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        // A method of any access level, declared on the type or a base, with that many parameters.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_methods[key] = found;
            return found;
        }

        // Removes by identity: Equals treats all destroyed objects as equal (to null).
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    list.RemoveAt(i);
                    return;
                }
            }
        }

        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static void Message(Behaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            if (m != null) Call(b, m);
        }

        // Brings the cached active state of go and its children up to date, calling Awake/OnEnable or OnDisable.
        internal static void Refresh(GameObject go)
        {
            if (go.m_destroyed) return;
            bool now = go.ComputeActive();
            if (now != go.m_activeCached)
            {
                go.m_activeCached = now;
                if (now) ActivateObject(go);
                else DeactivateObject(go);
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (child.m_parent == go.m_transform) Refresh(child.m_gameObject);
            }
        }

        static void ActivateObject(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.m_activeCached) return;
                if (!c.m_destroyed && c.m_gameObject == go) Activate(c);
            }
        }

        static void DeactivateObject(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed) continue;
                if (c is Behaviour b) Disable(b);
                if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
            }
        }

        // Awake the first time, then OnEnable if the behaviour is enabled.
        internal static void Activate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null) return;
            GameObject go = b.m_gameObject;
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Message(b, "Awake");
            }
            if (b.m_enabled && !b.m_onEnabled && !b.m_destroyed && go.m_activeCached)
            {
                b.m_onEnabled = true;
                Message(b, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.m_onEnabled) return;
            b.m_onEnabled = false;
            Message(b, "OnDisable");
        }

        internal static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (GameObject go in Player.SceneObjects())
                {
                    if (!go.m_activeCached) continue;
                    foreach (Component c in go.m_components.ToArray())
                    {
                        Behaviour b = c as Behaviour;
                        if (b == null || b.m_started || !b.m_awoken || !b.m_enabled || b.m_destroyed || !go.m_activeCached) continue;
                        b.m_started = true;
                        any = true;
                        MethodInfo m = FindMethod(b.GetType(), "Start", 0);
                        if (m == null) continue;
                        object result = Call(b, m);
                        if (result is IEnumerator routine && b is MonoBehaviour mb && Object.IsAlive(mb)) mb.StartCoroutine(routine);
                    }
                }
            }
        }

        /// <summary>
        /// Only Update is sent each frame; Unity also sends FixedUpdate and LateUpdate.
        /// </summary>
        internal static void RunUpdates()
        {
            foreach (GameObject go in Player.SceneObjects())
            {
                if (!go.m_activeCached) continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || !b.m_started || !b.m_enabled || b.m_destroyed || !go.m_activeCached) continue;
                    Message(b, "Update");
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            if (o is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (o is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                o.m_destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            go.m_dying = true;
            Refresh(go);
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(go, subtree);
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    if (c is Behaviour b && b.m_awoken && !b.m_destroyed) Message(b, "OnDestroy");
                }
            }
            subtree.Clear();
            CollectSubtree(go, subtree);
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        Scheduler.StopAll(mb);
                        Scheduler.CancelInvoke(mb, null);
                    }
                    c.m_destroyed = true;
                }
                g.m_destroyed = true;
                g.m_activeCached = false;
                Player.Unregister(g);
            }
            go.m_transform.Attach(null);
        }

        static void CollectSubtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_transform.m_children) CollectSubtree(child.m_gameObject, into);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Disable(b);
                if (b is MonoBehaviour mb)
                {
                    Scheduler.StopAll(mb);
                    Scheduler.CancelInvoke(mb, null);
                }
                if (b.m_awoken) Message(b, "OnDestroy");
            }
            c.m_destroyed = true;
            if (c.m_gameObject != null) RemoveRef(c.m_gameObject.m_components, c);
        }
    }
}
