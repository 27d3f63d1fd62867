// Stand-in for Unity's engine core: UnityEngine.Object (null semantics of destroyed objects, Instantiate, Destroy,
// DontDestroyOnLoad) and ScriptableObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Alive(Object o) => !(o is null) && !o.m_Destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        // deferred: the object goes at the end of the frame in which Time.time passes now + t
        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj)) EngineHost.pendingDestroys.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj)
        {
            if (Alive(obj)) EngineHost.DestroyNow(obj);
        }
        // active components of live scene objects (assets are not searched)
        public static T FindObjectOfType<T>() where T : Object { T[] all = FindObjectsOfType<T>(); return all.Length > 0 ? all[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var l = new List<T>();
            foreach (GameObject g in EngineHost.AllObjects)
            {
                if (!g.activeInHierarchy) continue;
                if (g is T tg) l.Add(tg);
                foreach (Component c in g.m_Components)
                    if (c is T t && !c.m_Destroyed) l.Add(t);
            }
            return l.ToArray();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child GameObject is marked as kept here too, whereas Unity applies
            // DontDestroyOnLoad only to root GameObjects and warns otherwise.
            if (Alive(go)) go.m_Kept = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineHost.Call(so, "Awake");
            EngineHost.Call(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
