// Stand-in for the Unity engine's Instantiate: a deep copy of a GameObject hierarchy with its
// components and serialized fields, references inside the copy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, KeyValuePair<Vector3, Quaternion>? placement)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyObject(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);

            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.scene = parent.root.gameObject.scene;
                if (worldPositionStays)
                {
                    copy.transform.localPosition = source.transform.position;
                    copy.transform.localRotation = source.transform.rotation;
                }
                copy.transform.SetParent(parent, worldPositionStays);
            }
            if (placement.HasValue)
            {
                copy.transform.position = placement.Value.Key;
                copy.transform.rotation = placement.Value.Value;
            }
            Engine.ChangeActivation(copy, () => copy.isPrefab = false);
            return (Object)map[original];
        }

        private static GameObject CopyObject(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.isPrefab = true;
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            Transform t = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
            copy.ReplaceTransformForClone(t);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            RectTransform rect = source.transform as RectTransform;
            // Beyond local position, rotation and scale, only sizeDelta is copied, whereas Unity's
            // copy keeps every RectTransform setting, anchors and pivot included.
            if (rect != null) ((RectTransform)t).sizeDelta = rect.sizeDelta;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                copy.components.Add(cc);
                components.Add(cc);
                Behaviour b = c as Behaviour;
                if (b != null && !b.enabled) ((Behaviour)cc).enabled = false;
                map[c] = cc;
            }
            foreach (Transform child in source.transform.Children())
            {
                GameObject childCopy = CopyObject(child.gameObject, map);
                childCopy.transform.SetParent(t, false);
                childCopy.isPrefab = false;
            }
            return copy;
        }

        private static bool IsEngineState(FieldInfo f)
        {
            Type d = f.DeclaringType;
            return d == typeof(Object) || d == typeof(Component) || d == typeof(Behaviour) || d == typeof(MonoBehaviour) || d == typeof(Transform);
        }

        private static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly && !(f.DeclaringType.Assembly == typeof(Object).Assembly)) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            if (f.IsPublic) return true;
            foreach (object a in f.GetCustomAttributes(true))
                if (a.GetType().Name == "SerializeField") return true;
            return false;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsEngineState(f) || !Serialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Object || value is Delegate) return value;
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) array.SetValue(CopyValue(source.GetValue(i), map), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            // A System class other than List<T>, such as a Dictionary, or a class without
            // [Serializable] comes back as the same instance, so copy and original share it; Unity
            // does not serialize such fields, so its copy keeps the field's initial value.
            if (type.IsValueType || !type.IsSerializable || type.Namespace != null && type.Namespace.StartsWith("System")) return value;
            object copy = Activator.CreateInstance(type, true);
            // Mapping the copy keeps two fields that share an instance sharing one copy and lets
            // cycles close, whereas Unity's serializer gives each field its own copy.
            map[value] = copy;
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
