// Stand-in for Unity's serializer: inspector-field defaults, Instantiate's deep copy, and JsonUtility's field contract.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        // Public or [SerializeField] instance fields that are not [NonSerialized], as Unity's serializer sees them.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                        yield return f;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsInitOnly) yield return f;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType
                && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static void FillDefaults(object target, int depth = 0)
        {
            if (target == null || depth > 7 || target.GetType().Assembly == engine) return;
            if (target is IList list && !(target is Array && target.GetType().GetElementType().IsValueType))
            {
                foreach (object item in list)
                    if (item != null && IsSerializableClass(item.GetType())) FillDefaults(item, depth + 1);
                return;
            }
            if (!(target is Object) && !IsSerializableClass(target.GetType())) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (IsList(ft) || IsSerializableClass(ft)) v = Activator.CreateInstance(ft);
                    if (v != null) f.SetValue(target, v);
                }
                if (v is IList || (v != null && IsSerializableClass(v.GetType()))) FillDefaults(v, depth + 1);
            }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            bool wasAssets = Engine.makingAssets, wasBuilding = Engine.building;
            Engine.makingAssets = false;
            Engine.building = true;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
            }
            finally
            {
                Engine.makingAssets = wasAssets;
                Engine.building = wasBuilding;
            }
            Engine.Refresh(copy);
            return original is Component ? map[original] : copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = source.transform is RectTransform
                ? new GameObject(source.name, typeof(RectTransform))
                : new GameObject(source.name);
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.parentValue = parent;
                parent.children.Add(copy.transform);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rt) ((RectTransform)copy.transform).sizeDelta = rt.sizeDelta;
            foreach (Component c in source.components.Skip(1))
            {
                Component cc = copy.AddComponentInternal(c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).enabledValue = b.enabledValue;
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Transform) return;
            IEnumerable<FieldInfo> fields = source.GetType().Assembly == engine ? AllFields(source.GetType()) : SerializedFields(source.GetType());
            foreach (FieldInfo f in fields) f.SetValue(target, Copy(f.GetValue(source), map));
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is UnityEventBase e) return e.Clone(map);
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (IsList(t))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) nl.Add(Copy(item, map));
                return nl;
            }
            if (IsSerializableClass(t))
            {
                object n = Activator.CreateInstance(t);
                foreach (FieldInfo f in SerializedFields(t)) f.SetValue(n, Copy(f.GetValue(v), map));
                return n;
            }
            return v;
        }

        // ---- JsonUtility ----

        internal static readonly JsonSerializerSettings Json = new JsonSerializerSettings { ContractResolver = new FieldResolver() };

        class FieldResolver : DefaultContractResolver
        {
            // Like Unity's, no Dictionary field is read or written, and a whole Dictionary is an object with no fields.
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedFields(objectType).Where(f => !typeof(IDictionary).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                return typeof(IDictionary).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }
}
