// Stand-in for Unity's immediate-mode drawing (UnityEngine.GL, Gizmos): nothing is drawn; what would be drawn is recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct DrawnLine { public Vector3 from, to; public Color color; }   // stand-in only
    public struct DrawnShape { public string kind; public Vector3 center, size; public Color color; }   // stand-in only

    public static class GL
    {
        public const int LINES = 1;
        // stand-in only: lines drawn since the last rendered frame began (Camera.Render), and running totals
        public static readonly List<DrawnLine> Lines = new List<DrawnLine>();
        public static int LinesTotal, BatchesTotal, MatrixDepth;
        static readonly List<(Vector3 v, UnityEngine.Color c)> verts = new List<(Vector3, UnityEngine.Color)>();
        static int mode = -1;
        static UnityEngine.Color current = UnityEngine.Color.white;

        public static void NewFrame() { Lines.Clear(); }   // stand-in only
        public static void PushMatrix() { MatrixDepth++; }
        public static void PopMatrix() { MatrixDepth--; }
        public static void Begin(int m) { mode = m; verts.Clear(); }
        public static void Color(UnityEngine.Color c) { current = c; }
        public static void Vertex(Vector3 v) { verts.Add((v, current)); }
        public static void End()
        {
            if (mode == LINES) for (int i = 0; i + 1 < verts.Count; i += 2) Add(verts[i], verts[i + 1]);
            verts.Clear(); mode = -1; BatchesTotal++;
        }
        static void Add((Vector3 v, UnityEngine.Color c) a, (Vector3 v, UnityEngine.Color c) b) { Lines.Add(new DrawnLine { from = a.v, to = b.v, color = a.c }); LinesTotal++; }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static readonly List<DrawnShape> Drawn = new List<DrawnShape>();   // stand-in only
        public static void DrawCube(Vector3 center, Vector3 size) => Drawn.Add(new DrawnShape { kind = "Cube", center = center, size = size, color = color });
    }
}
