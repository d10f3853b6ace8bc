// Stand-in for the Unity engine (UnityEngine core): Instantiate, copying what Unity would serialize.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCopier
    {
        const int MaxDepth = 10;

        internal static Object Instantiate(Object original)
        {
            if (ReferenceEquals(original, null) || original.m_destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (ReferenceEquals(source, null) && original is Component comp) source = comp.m_gameObject;
            if (ReferenceEquals(source, null)) return original.CloneAsset();

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            root.m_name = source.m_name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map, 0);
            }

            root.m_building = false;
            Lifecycle.Refresh(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.m_name, true);
            map[source] = copy;
            copy.m_activeSelf = source.m_activeSelf;
            copy.m_layer = source.m_layer;

            RectTransform from = source.m_transform;
            RectTransform to = copy.m_transform;
            map[from] = to;
            to.m_localPosition = from.m_localPosition;
            to.m_localEuler = from.m_localEuler;
            to.m_localScale = from.m_localScale;
            to.m_sizeDelta = from.m_sizeDelta;
            if (parent != null)
            {
                to.Attach(parent);
                copy.m_building = false;
            }

            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component added = copy.AddComponentRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)added).m_enabled = b.m_enabled;
                if (c is Renderer r) ((Renderer)added).m_enabled = r.m_enabled;
                map[c] = added;
            }

            foreach (Transform child in source.m_transform.m_children)
            {
                CloneTree(child.m_gameObject, to, map);
            }
            return copy;
        }

        // Public or [SerializeField] instance fields, not [NonSerialized], not delegates, declared on the type or its bases.
        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
#pragma warning disable SYSLIB0050
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
#pragma warning restore SYSLIB0050
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (TryCopy(f.GetValue(from), f.FieldType, map, depth, out object value)) f.SetValue(to, value);
                }
            }
        }

        static bool TryCopy(object value, Type declared, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = null;
            if (typeof(Delegate).IsAssignableFrom(declared)) return false;
            if (typeof(Object).IsAssignableFrom(declared))
            {
                if (value == null) return true;
                result = map.TryGetValue((Object)value, out Object mapped) ? mapped : value;
                return true;
            }
            if (declared.IsPrimitive || declared.IsEnum || declared == typeof(string) || declared == typeof(decimal) || declared.IsValueType)
            {
                result = value;
                return true;
            }
            if (declared.IsArray)
            {
                if (declared.GetArrayRank() != 1) return false;
                Type element = declared.GetElementType();
                if (!IsSerializableElement(element)) return false;
                // A null array or list field stays null in the copy, while Unity's serializer
                // gives an empty one.
                if (value == null) return true;
                Array source = (Array)value;
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    if (TryCopy(source.GetValue(i), element, map, depth, out object item)) copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = declared.GetGenericArguments()[0];
                if (!IsSerializableElement(element)) return false;
                if (value == null) return true;
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(declared);
                foreach (object o in source)
                {
                    copy.Add(TryCopy(o, element, map, depth, out object item) ? item : (element.IsValueType ? Activator.CreateInstance(element) : null));
                }
                result = copy;
                return true;
            }
            if (IsSerializableClass(declared))
            {
                // A null field of a serializable class stays null here, while Unity's serializer
                // fills it with a new instance of the declared type.
                if (value == null) return true;
                if (depth >= MaxDepth) return false;
                // The copy keeps the value's runtime type, while Unity serializes such a field by
                // its declared type, so that a derived instance comes back as the base type.
                Type actual = value.GetType();
                object copy;
                try
                {
                    copy = Activator.CreateInstance(actual, true);
                }
                catch (MissingMethodException)
                {
                    copy = RuntimeHelpers.GetUninitializedObject(actual);
                }
                CopyFields(value, copy, actual, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        static bool IsSerializableElement(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) || type.IsValueType || type == typeof(string) || IsSerializableClass(type);
        }

        static bool IsSerializableClass(Type type)
        {
            if (!type.IsClass || type.IsAbstract) return false;
            if (type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal)) return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
