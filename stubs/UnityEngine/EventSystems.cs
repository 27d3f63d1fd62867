// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, event data, EventTrigger): no input
// module; the host delivers a pointer event by calling a trigger's OnPointerDown/OnPointerClick/... method.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData
    {
        public EventSystem eventSystem;
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position, pressPosition;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;
        public List<Entry> triggers { get { return m_Delegates ??= new List<Entry>(); } set { m_Delegates = value; } }

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray()) if (e.eventID == id && e.callback != null) e.callback.Invoke(data);
        }
        /// <summary>
        /// Only pointer down, up and click reach Execute here; Unity's EventTrigger also has
        /// handlers for enter, exit, drag, drop, scroll, select, submit and the other trigger
        /// types.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData d) => Execute(EventTriggerType.PointerDown, d);
        public virtual void OnPointerUp(PointerEventData d) => Execute(EventTriggerType.PointerUp, d);
        public virtual void OnPointerClick(PointerEventData d) => Execute(EventTriggerType.PointerClick, d);
    }
}
