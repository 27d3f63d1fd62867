// Example for the AStar_2D asset (src/AStar_2D + its stand-in in stubs/AStar_2D), run on the engine stand-in:
// an immediate path, two paths from the worker thread, the grid and path views drawn through GL, performance samples.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using AStar_2D;
using AStar_2D.Pathfinding;
using AStar_2D.Threading;
using AStar_2D.Visualisation;
using Index = AStar_2D.Index;

class Node : IViewNode
{
	public int x, y;
	public bool wall;
	public float mud;
	public bool IsWalkable => !wall;
	public float Weighting => mud;
	public Vector3 WorldPosition => new Vector3(x, 0, y);
	public override string ToString() => "(" + x + "," + y + ")";
}

class Pathfinder : AStar<Node> { }

class Runner : MonoBehaviour { }

static class Program
{
	// row 0 is the top (y = 5); '#' wall, '~' mud (Weighting 0.5)
	static readonly string[] map =
	{
		"....#.....",
		".##.#.###.",
		".#..#...#.",
		".#.~~~#.#.",
		".#.##.#...",
		"...#..#.#.",
	};

	static string Show(LinkedList<Node> p) => p == null ? "unreachable" : (p.Count - 2) + " steps: " + string.Join(" ", p);

	static void Main()
	{
		EngineHost.Reset();
		int w = map[0].Length, h = map.Length;
		var nodes = new Node[w, h];
		for (int x = 0; x < w; x++)
			for (int y = 0; y < h; y++)
				nodes[x, y] = new Node { x = x, y = y, wall = map[h - 1 - y][x] == '#', mud = map[h - 1 - y][x] == '~' ? 0.5f : 0f };
		foreach (string row in map) Console.WriteLine("  " + row);

		// immediate request
		var world = new GameObject("Grid");
		var astar = world.AddComponent<Pathfinder>();
		astar.createGrid(nodes);
		Console.WriteLine("immediate (0,0)->(9,5): " + Show(astar.requestPathImmediate(new Index(0, 0), new Index(9, 5))));

		// worker thread: two queued tasks answered through the processResponse coroutine
		var thread = new SolutionThread<Node>();
		var answers = new Dictionary<short, LinkedList<Node>>();
		thread.onPathCompleted += (id, path) => answers[id] = path;
		thread.launchThread(new ThreadConfig<Node>(new Search<Node>(nodes)));
		world.AddComponent<Runner>().StartCoroutine(thread.processResponse());
		short a = thread.registerTask(new Index(0, 5), new Index(9, 0));
		short b = thread.registerTask(new Index(2, 2), new Index(7, 3));
		for (int i = 0; i < 500 && answers.Count < 2; i++) { EngineHost.Frame(1f / 30f); System.Threading.Thread.Sleep(2); }
		Console.WriteLine("worker task " + a + " (0,5)->(9,0): " + Show(answers.GetValueOrDefault(a)));
		Console.WriteLine("worker task " + b + " (2,2)->(7,3): " + Show(answers.GetValueOrDefault(b)));

		// views on the main camera; LineHandler hands their lines to GL after the camera renders
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		LineHandler.createHandler();
		var viewNodes = new IViewNode[w, h];
		for (int x = 0; x < w; x++) for (int y = 0; y < h; y++) viewNodes[x, y] = nodes[x, y];
		cam.AddComponent<GridView>().setup(viewNodes);
		var pathView = cam.AddComponent<PathView>();
		pathView.addRequestedPath(answers.GetValueOrDefault(a));
		EngineHost.Frame(1f / 30f);
		int pathLines = GL.Lines.Count(l => l.color == pathView.viewColour);
		Console.WriteLine("GL lines drawn this frame: " + GL.Lines.Count + " (grid " + (GL.Lines.Count - pathLines) + ", path " + pathLines + ")");

		// performance view: each frame opens a record; searches add their time, a sample and the frame load
		var perf = PerformanceView.Instance;
		var search = new Search<Node>(nodes);
		for (int f = 1; f <= 3; f++)
		{
			EngineHost.Frame(1f / 30f);
			for (int k = 0; k < f; k++)
			{
				var watch = Stopwatch.StartNew();
				search.findPath(new Index(0, k), new Index(9, 5 - k));
				float ms = (float)watch.Elapsed.TotalMilliseconds;
				perf.addTime(ms);
				perf.addLoad(ms / (1000f / 30f));
				perf.addSample();
			}
		}
		EngineHost.Frame(1f / 30f);
		Console.WriteLine("performance samples per record: " + string.Join(", ", perf.Samples));
		Console.WriteLine("performance times per record: " + string.Join(" | ", perf.Timing.Select(r => string.Join(" ", r.Select(t => t.ToString("0.000"))))));
		Console.WriteLine("performance load per record: " + string.Join(" | ", perf.Load.Select(r => string.Join(" ", r.Select(l => l.ToString("0.000"))))));

		thread.quitThread();
		Console.WriteLine("worker thread stopped");
	}
}
