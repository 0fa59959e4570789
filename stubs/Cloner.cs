// Stand-in for the Unity engine (UnityEngine): Instantiate. A game object tree is copied with its
// components; serialized fields are copied as Unity copies them, and references into the copied
// tree are pointed at the copies. Events are copied without their run-time listeners, which are
// not serialized.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Pose? pose)
        {
            GameObject go = original as GameObject;
            // Only a GameObject can be cloned in this stub. Unity's Instantiate also takes a
            // component, cloning its GameObject and returning the matching component, and it
            // clones other objects too.
            if (go == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            bool suspended = Engine.s_SuspendWake;
            Engine.s_SuspendWake = true;
            GameObject copy;
            try
            {
                copy = CopyTree(go, map, pairs);
                foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), typeof(Component), map);
            }
            finally { Engine.s_SuspendWake = suspended; }

            copy.name = go.name + "(Clone)";
            copy.transform.localPosition = pose.HasValue ? pose.Value.position : go.transform.position;
            copy.transform.localRotation = pose.HasValue ? pose.Value.rotation : go.transform.rotation;
            if (!suspended) Engine.WakeTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, true);
            dst.tag = src.tag;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = dst;
            foreach (Component c in src.m_Components)
            {
                Component n = c is Transform && !(c is RectTransform) ? dst.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (n != dst.transform) dst.Attach(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject c = CopyTree(child.gameObject, map, pairs);
                c.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(c.transform);
            }
            return dst;
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The engine's own types copy every field not marked [NonSerialized]; the program's types
        /// copy public and [SerializeField] fields of serializable types.
        /// </summary>
        static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
                    if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t)) return false;
            // Any struct from the program passes here, and so do arrays of arrays and lists of
            // lists through the checks above. Unity serializes a custom struct only when it is
            // marked [Serializable], and it serializes no nested arrays or lists.
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null field stays null in the copy. Unity's serializer gives a serialized field of
            // a custom class a new instance, and a null array or list an empty one.
            if (value == null || value is string || value.GetType().IsValueType) return value;
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array arr = value as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            Type type = value.GetType();
            object plain = type.GetConstructor(Fields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, plain, type, typeof(object), map);
            return plain;
        }
    }
}
