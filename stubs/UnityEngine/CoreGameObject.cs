// Stand-in for Unity's engine core: GameObject, Component and Behaviour (components, activation, lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true, m_Kept, m_Asset;

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            EngineHost.objects.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string can be set as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, without the 0 to 31 range check that Unity makes.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        internal bool IsAsset => m_Transform.Root().gameObject.m_Asset;

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            EngineHost.ActiveChanged(this, was);
        }

        void Attach(Component c) { c.m_GameObject = this; m_Components.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(m_Transform)) return m_Transform;
                var rt = (Transform)Activator.CreateInstance(type, true);
                Attach(rt);
                m_Components.Remove(rt);
                m_Components[m_Components.IndexOf(m_Transform)] = rt;
                rt.TakeOver(m_Transform);
                m_Transform = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            EngineHost.Wake(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) return t; return default; }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, true); return l.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>(); Collect(l, includeInactive, false); return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>(); Collect(l, includeInactive, false); return l.ToArray();
        }

        // depth first, this object first; with onlySelf the children are not visited
        void Collect<T>(List<T> into, bool includeInactive, bool onlySelf)
        {
            if (!onlySelf && !includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) into.Add(t);
            if (onlySelf) return;
            foreach (Transform child in m_Transform.children) child.gameObject.Collect(into, includeInactive, false);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awake, m_Enabled, m_Started;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public override string name { get { return m_GameObject?.name; } set { if (!(m_GameObject is null)) m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string t) => m_GameObject.tag == t;
        internal virtual bool IsEnabled => true;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool m_EnabledFlag = true;
        internal override bool IsEnabled => m_EnabledFlag;
        public bool enabled
        {
            get { return m_EnabledFlag; }
            set { if (m_EnabledFlag == value) return; m_EnabledFlag = value; EngineHost.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled => m_EnabledFlag && m_Enabled && !(m_GameObject is null) && m_GameObject.activeInHierarchy;
    }
}
