// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions and the UI/audio/camera modules):
// the DO... methods the game calls on transforms, UI graphics, materials, sprites, audio, sliders and cameras.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 L(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        static Vector2 L(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
        static Color L(Color a, Color b, float t) { return a + (b - a) * t; }
        static float L(float a, float b, float t) { return a + (b - a) * t; }

        static Tweener V3(object target, float d, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            Vector3 s = default;
            return DOTween.Add(target, d, () => s = get(), (e, r) => set(L(s, end, e)));
        }

        static Tweener F(object target, float d, Func<float> get, Action<float> set, float end)
        {
            float s = 0f;
            return DOTween.Add(target, d, () => s = get(), (e, r) => set(L(s, end, e)));
        }

        static Tweener C(object target, float d, Func<Color> get, Action<Color> set, Color end)
        {
            Color s = default;
            return DOTween.Add(target, d, () => s = get(), (e, r) => set(L(s, end, e)));
        }

        static Tweener Fade(object target, float d, Func<Color> get, Action<Color> set, float end)
        {
            return F(target, d, () => get().a, a => { var c = get(); c.a = a; set(c); }, end);
        }

        // Transform
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            // This stub ignores the snapping argument here and in the other moves. DOTween rounds
            // the tweened values to whole numbers when snapping is true.
            return V3(t, duration, () => t.position, v => t.position = v, endValue);
        }

        public static Tweener DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return F(t, duration, () => t.position.z, z => { var p = t.position; p.z = z; t.position = p; }, endValue);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return F(t, duration, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return V3(t, duration, () => t.localScale, v => t.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Moves to endValue while hopping numJumps times, each arc jumpPower high.
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            // This stub returns a single Tweener whose hops are parabolas over each 1/n of the raw
            // progress. DOTween builds the jump as a Sequence and returns that instead.
            Vector3 s = default;
            int n = Math.Max(1, numJumps);
            return DOTween.Add(t, duration, () => s = t.position, (e, r) =>
            {
                float f = r * n % 1f;
                t.position = L(s, endValue, e) + Vector3.up * (jumpPower * 4f * f * (1f - f));
            });
        }

        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            Quaternion s = default, end = default;
            return DOTween.Add(t, duration, () =>
            {
                s = t.rotation;
                Vector3 dir = towards - t.position;
                if (axisConstraint == AxisConstraint.X) dir.x = 0f;
                else if (axisConstraint == AxisConstraint.Y) dir.y = 0f;
                else if (axisConstraint == AxisConstraint.Z) dir.z = 0f;
                end = dir.sqrMagnitude < 1e-10f ? s : Quaternion.LookRotation(dir, up ?? Vector3.up);
            }, (e, r) => t.rotation = Quaternion.Slerp(s, end, e));
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, duration, () => t.rotation, q => t.rotation = q, endValue, mode);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, duration, () => t.localRotation, q => t.localRotation = q, endValue, mode);
        }

        static Tweener Rotate(Transform t, float d, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, RotateMode mode)
        {
            Quaternion s = default;
            return DOTween.Add(t, d, () => s = get(), (e, r) =>
            {
                switch (mode)
                {
                    case RotateMode.FastBeyond360: set(Quaternion.Euler(L(s.eulerAngles, end, e))); break;
                    case RotateMode.WorldAxisAdd: set(Quaternion.Euler(end * e) * s); break;
                    case RotateMode.LocalAxisAdd: set(s * Quaternion.Euler(end * e)); break;
                    default: set(Quaternion.Slerp(s, Quaternion.Euler(end), e)); break;
                }
            });
        }

        // Swings the scale out by punch and back vibrato times, dying away; ends at the start scale.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 s = default;
            return DOTween.Add(t, duration, () => s = t.localScale, (e, r) =>
            {
                float w = (float)Math.Sin(r * Math.PI * Math.Max(1, vibrato)) * (1f - r);
                t.localScale = s + punch * (w < 0f ? w * elasticity : w);
            });
        }

        // Jolts the local position about its start vibrato times; ends at the start position.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // This stub ignores randomness and snapping and takes its offsets from a System.Random
            // seeded by vibrato and strength, so the same arguments always give the same shake. In
            // DOTween the shake directions vary from call to call.
            Vector3 s = default;
            int n = Math.Max(1, vibrato);
            var pts = new Vector3[n + 1];
            var rnd = new System.Random(n * 7919 + (int)(strength * 1000));
            for (int i = 1; i < n; i++)
            {
                var v = new Vector3((float)rnd.NextDouble() * 2f - 1f, (float)rnd.NextDouble() * 2f - 1f, (float)rnd.NextDouble() * 2f - 1f);
                pts[i] = v.normalized * strength * (fadeOut ? 1f - (float)i / n : 1f);
            }
            return DOTween.Add(t, duration, () => s = t.localPosition, (e, r) =>
            {
                float p = r * n;
                int i = Math.Min((int)p, n - 1);
                t.localPosition = s + L(pts[i], pts[i + 1], p - i);
            });
        }

        // RectTransform
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 s = default;
            return DOTween.Add(t, duration, () => s = t.anchoredPosition, (e, r) => t.anchoredPosition = L(s, endValue, e));
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return F(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return F(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue);
        }

        // UI graphics (Image, Text...), sprites, materials
        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return C(g, duration, () => g.color, c => g.color = c, endValue);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return Fade(g, duration, () => g.color, c => g.color = c, endValue);
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return Fade(r, duration, () => r.color, c => r.color = c, endValue);
        }

        public static Tweener DOColor(this Material m, Color endValue, float duration)
        {
            return C(m, duration, () => m.color, c => m.color = c, endValue);
        }

        public static Tweener DOColor(this Material m, Color endValue, string property, float duration)
        {
            return C(m, duration, () => m.GetColor(property), c => m.SetColor(property, c), endValue);
        }

        public static Tweener DOFade(this Material m, float endValue, float duration)
        {
            return Fade(m, duration, () => m.color, c => m.color = c, endValue);
        }

        // Audio, slider, camera
        public static Tweener DOFade(this AudioSource a, float endValue, float duration)
        {
            return F(a, duration, () => a.volume, v => a.volume = v, endValue);
        }

        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false)
        {
            return F(s, duration, () => s.value, v => s.value = v, endValue);
        }

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration)
        {
            return F(c, duration, () => c.orthographicSize, v => c.orthographicSize = v, endValue);
        }

        // Kill the tweens of a target
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOKill(this Material target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
