// Stand-in for Unity's engine core: Object.Instantiate. A GameObject hierarchy is rebuilt with freshly constructed
// components whose serialized fields are copied; references into the copied hierarchy are redirected to the copies
// (also inside arrays, lists and [Serializable] objects, which are deep-copied), references to anything else stay shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050   // IsNotSerialized / TypeAttributes.Serializable: what Unity's serializer looks at

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                Object copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { EngineHost.Call(copy, "Awake"); EngineHost.Call(copy, "OnEnable"); }
                return copy;
            }
            GameObject root;
            EngineHost.suppress++;
            try
            {
                var pairs = new List<(Component from, Component to)>();
                root = CloneTree(src, map, pairs);
                root.name = src.name + "(Clone)";
                foreach (var (from, to) in pairs) CopyFields(from, to, map);
                if (!(parent is null)) root.m_Transform.SetParent(parent, worldSpace);
                else if (!(src.m_Transform.m_Parent is null) && position == null) { root.m_Transform.position = src.m_Transform.position; root.m_Transform.rotation = src.m_Transform.rotation; }
                if (position.HasValue) { root.m_Transform.position = position.Value; root.m_Transform.rotation = rotation.Value; }
            }
            finally { EngineHost.suppress--; }
            EngineHost.Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name) { m_Active = src.m_Active, tag = src.tag, layer = src.layer };
            if (src.m_Transform.GetType() != typeof(Transform)) g.AddComponent(src.m_Transform.GetType());
            g.m_Transform.CopyFrom(src.m_Transform);
            map[src] = g;
            map[src.m_Transform] = g.m_Transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = g.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in src.m_Transform.children)
            {
                GameObject cg = CloneTree(child.gameObject, map, pairs);
                cg.m_Transform.m_Parent = g.m_Transform;
                g.m_Transform.children.Add(cg.m_Transform);
            }
            return g;
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // ---- which fields are copied: the engine's own types keep all their state (what Unity serializes for them),
        // the game's classes only their serialized fields (public or [SerializeField], of a type Unity serializes)
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour),
            typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform), typeof(GameObject), typeof(object), typeof(ValueType) };
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out FieldInfo[] cached)) return cached;
            var l = new List<FieldInfo>();
            for (Type k = t; k != null && !coreTypes.Contains(k); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.IsNotSerialized) continue;
                    if (k.Assembly == engine ? typeof(Delegate).IsAssignableFrom(ft) || Collection(ft) || Serializable(ft)
                        : (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && Serializable(ft))
                        l.Add(f);
                }
            return fieldCache[t] = l.ToArray();
        }

        static bool Collection(Type t) => t.IsArray || t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>));

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0 || t.Assembly == engine && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static readonly Dictionary<Type, bool> plainStructs = new Dictionary<Type, bool>();
        static bool Plain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            if (!t.IsValueType) return false;
            if (!plainStructs.TryGetValue(t, out bool p))
            {
                p = true;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!Plain(f.FieldType)) { p = false; break; }
                plainStructs[t] = p;
            }
            return p;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (Plain(t)) return v;
            if (v is Delegate d) return Rebind(d, map);
            // A class instance, array or list met twice in the source maps to one shared copy
            // here, so shared references and cycles survive. Unity's serializer (without
            // SerializeReference) copies such objects inline, giving each field its own copy.
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (v is IDictionary dict && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return nd;
            }
            if (!Serializable(t)) return v;
            object n = t.IsValueType ? RuntimeHelpers.GetObjectValue(v) : New(t);
            if (!t.IsValueType) map[v] = n;
            CopyFields(v, n, map);
            return n;
        }

        // a listener on an object of the copied hierarchy calls the copy
        static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
                result = Delegate.Combine(result, part.Target != null && map.TryGetValue(part.Target, out object nt)
                    ? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part);
            return result;
        }
    }
}
