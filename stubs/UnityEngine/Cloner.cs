// Stand-in for the engine's Instantiate: copies a GameObject tree, field by field, as the engine's
// serializer would. Part of the engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static GameObject Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(source, null, map, pairs);
            foreach ((Component from, Component to) in pairs)
                CopyFields(from, to, from.GetType(), map, 0);
            EngineLoop.Register(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            // The copy keeps the source's name unchanged, unlike Unity, whose Instantiate appends
            // "(Clone)" to the name of the root copy.
            GameObject copy = new GameObject(source.name, source.transform.GetType(), false);
            copy._activeSelf = source._activeSelf;
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition;
            ct.localEulerAngles = st.localEulerAngles;
            ct.localScale = st.localScale;
            // Of a RectTransform's own values only sizeDelta is copied here, while Unity's
            // Instantiate also copies its anchors, pivot and anchored position.
            if (st is RectTransform sr) ((RectTransform)ct).sizeDelta = sr.sizeDelta;
            if (parent != null)
            {
                ct._parent = parent;
                parent._children.Add(ct);
            }
            foreach (Component c in source._components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n._gameObject = copy;
                copy._components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in st._children)
                CopyTree(child.gameObject, ct, map, pairs);
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsNotSerialized || f.IsInitOnly || !Serializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
                }
            }
        }

        /// <summary>
        /// What the serializer keeps: primitives, strings, enums, structs, engine objects, [Serializable]
        /// classes, and arrays or lists of those. Interfaces, dictionaries and delegates are left out.
        /// </summary>
        static bool Serializable(Type t)
        {
            // Any struct counts as serializable here, whereas Unity only serializes custom structs
            // that are marked [Serializable], besides its own built-in ones.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type vt = value.GetType();
            if (vt.IsValueType || value is string) return value;
            if (depth > 10) return null;
            if (value is Array array)
            {
                Type et = vt.GetElementType();
                Array copy = Array.CreateInstance(et, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), et, map, depth + 1), i);
                return copy;
            }
            if (value is IList list && vt.IsGenericType)
            {
                Type et = vt.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in list) copy.Add(CopyValue(item, et, map, depth + 1));
                return copy;
            }
            object instance = Activator.CreateInstance(vt, true);
            CopyFields(value, instance, vt, map, depth + 1);
            return instance;
        }
    }
}
