// Stand-in for Unity's UI (UnityEngine.UI graphics, controls and layout groups; Canvas, CanvasGroup, CanvasRenderer):
// state only, nothing is laid out or drawn. Graphic.CrossFadeAlpha fades the CanvasRenderer alpha over the frame loop.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public bool overrideSorting;
        public float planeDistance = 100f, scaleFactor = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        float a = 1f;
        public float alpha { get { return a; } set { a = Mathf.Clamp01(value); } }
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }

    public class CanvasRenderer : Component
    {
        Color c = Color.white;
        public void SetAlpha(float alpha) { c.a = alpha; }
        public float GetAlpha() => c.a;
        public void SetColor(Color color) { c = color; }
        public Color GetColor() => c;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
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
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        float fill = 1f;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [System.Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public RectTransform fillRect, handleRect;
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] protected float m_Value;
        public float value
        {
            get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v; onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment;
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true, childForceExpandHeight = true;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
