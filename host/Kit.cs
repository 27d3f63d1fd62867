// Building blocks for the scenes and prefabs: objects made inactive, fields set, then woken; fields left empty get
// what Unity's serializer gives them (empty strings, lists and arrays, plain [Serializable] objects) and, when they name
// a scene object or an engine component, a blank placeholder child (prefab references are always set by hand).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
#pragma warning disable SYSLIB0050

public static class Kit
{
    static readonly List<GameObject> roots = new List<GameObject>();
    static readonly Assembly Engine = typeof(GameObject).Assembly;

    // A scene object (a root starts inactive until Wake) or, under a prefab, a part of that asset.
    public static GameObject Go(string name, Component parent = null, bool ui = false)
    {
        var go = new GameObject(name);
        if (parent == null) { go.SetActive(false); roots.Add(go); }
        else go.transform.SetParent(parent.transform, false);
        if (ui || (parent != null && parent.transform is RectTransform)) go.AddComponent<RectTransform>();
        return go;
    }

    public static GameObject Go(string name, GameObject parent, bool ui = false) => Go(name, (Component)parent.transform, ui);
    public static T Add<T>(string name, Component parent = null, bool ui = false) where T : Component => Go(name, parent, ui).AddComponent<T>();
    public static T Add<T>(string name, GameObject parent, bool ui = false) where T : Component => Go(name, parent.transform, ui).AddComponent<T>();
    public static T Get<T>(this GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();
    public static T Get<T>(this Component c) where T : Component => c.gameObject.Get<T>();

    // A prefab asset with the given components; parts added under it are assets too.
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = EngineHost.CreatePrefab(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // Fill the blanks of every component under the scene roots made so far, then wake them in order.
    public static void Wake()
    {
        foreach (GameObject go in roots) FillTree(go);
        var list = roots.ToList();
        roots.Clear();
        foreach (GameObject go in list) if (go != null) go.SetActive(true);
    }

    public static void FillTree(GameObject root)
    {
        foreach (Component c in root.GetComponentsInChildren<Component>(true).ToList())
        {
            // a window's blanks go inside its window, so that they show only while it is open
            var w = (c.GetType().GetField("generalWindow") ?? c.GetType().GetField("window"))?.GetValue(c) as GameObject;
            Fill(c, w != null ? w.transform : c.transform, 0);
        }
    }

    public static void Fill(object o, Transform owner, int depth)
    {
        if (o == null || depth > 4) return;
        for (Type t = o.GetType(); t != null && t.Assembly != Engine && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!Serialized(f)) continue;
                object v = f.GetValue(o);
                Type ft = f.FieldType;
                if (v is Object uo ? uo != null : v != null)
                {
                    if (v is IList list && !(v is Array && ft.GetElementType().IsSubclassOf(typeof(Object))))
                        foreach (object item in list) if (item != null && Plain(item.GetType())) Fill(item, owner, depth + 1);
                    if (Plain(ft)) Fill(v, owner, depth + 1);
                    continue;
                }
                object made = Blank(ft, f.Name, owner);
                if (made == null) continue;
                f.SetValue(o, made);
                if (Plain(ft)) Fill(made, owner, depth + 1);
            }
    }

    static bool Serialized(FieldInfo f) =>
        !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute)) &&
        (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
        && !(f.FieldType.IsArray && f.FieldType.GetArrayRank() != 1);

    static bool Plain(Type t) => !t.IsAbstract && !t.IsInterface && t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0
        && !typeof(Object).IsAssignableFrom(t) && t.Assembly != Engine && !t.IsGenericType && !t.IsArray && t != typeof(string);

    static object Blank(Type t, string field, Transform owner)
    {
        if (t == typeof(string)) return "";
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        if (Plain(t)) return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        if (t == typeof(Material)) return new Material(Shader.Find("Standard"));
        if (t == typeof(AnimationCurve)) return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        if (owner == null || field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) return null;
        if (t == typeof(GameObject)) return Go(field, owner);
        if (t == typeof(Transform) || t == typeof(RectTransform)) return Go(field, owner, t == typeof(RectTransform)).transform;
        if (typeof(Component).IsAssignableFrom(t) && t.Assembly == Engine && !t.IsAbstract)
        {
            bool ui = t.Namespace != null && (t.Namespace.StartsWith("UnityEngine.UI") || t.Namespace == "TMPro" || t.Namespace.StartsWith("Spine"));
            return Go(field, owner, ui).AddComponent(t);
        }
        return null;
    }
}
