// Stand-in for Unity's UI (UnityEngine.UI graphics, controls and layout groups; Canvas, CanvasGroup, CanvasRenderer):
// state only, nothing is laid out or drawn. Graphic.CrossFadeAlpha fades the CanvasRenderer alpha over the frame loop.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        float a = 1f;
        public float alpha { get { return a; } set { a = Mathf.Clamp01(value); } }
    }

    public class CanvasRenderer : Component
    {
        float a = 1f;
        public void SetAlpha(float alpha) { a = alpha; }
        public float GetAlpha() => a;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fades.RemoveAll(f => f.g == this);
            if (duration <= 0) { canvasRenderer.SetAlpha(alpha); return; }
            fades.Add(new Fade { g = this, from = canvasRenderer.GetAlpha(), to = alpha, duration = duration, unscaled = ignoreTimeScale });
            EngineHost.Tick -= StepFades; EngineHost.Tick += StepFades;
        }
        class Fade { public Graphic g; public float from, to, duration, t; public bool unscaled; }
        static readonly List<Fade> fades = new List<Fade>();
        static void StepFades()
        {
            foreach (Fade f in fades.ToArray())
            {
                if (f.g == null) { fades.Remove(f); continue; }
                if (!f.g.isActiveAndEnabled) continue;
                f.t += f.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                f.g.canvasRenderer.SetAlpha(Mathf.Lerp(f.from, f.to, f.t / f.duration));
                if (f.t >= f.duration) fades.Remove(f);
            }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    /// <summary>
    /// Nothing in this stub invokes onClick, whereas Unity's Button invokes it when the button is
    /// clicked or submitted.
    /// </summary>
    public class Button : Selectable
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>
    /// Setting value here only clamps and stores it, unlike Unity's Slider, which also rounds when
    /// wholeNumbers is set and fires onValueChanged on a change.
    /// </summary>
    public class Slider : Selectable
    {
        public float minValue = 0f, maxValue = 1f;
        [SerializeField] protected float m_Value;
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public abstract class LayoutGroup : UIBehaviour { }
    public class HorizontalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }
}
