// Stand-in for the AStar_2D asset's path search (INode, IViewNode, Search<T>); its threading and views are in src/AStar_2D.
using System.Collections.Generic;
using UnityEngine;

namespace AStar_2D.Pathfinding
{
	public interface INode
	{
		bool IsWalkable { get; }
		float Weighting { get; }
	}

	// A* over a grid of nodes, four-way; a step onto a node costs 1 + its Weighting and needs it walkable
	// (the start is where the walker stands and is not asked). The result holds the start, every node to
	// the end and the end once more; null when the end can't be reached.
	public class Search<T> where T : INode
	{
		static readonly int[] dx = { -1, 1, 0, 0 }, dy = { 0, 0, 1, -1 };
		readonly T[,] nodes;

		public Search(T[,] nodes)
		{
			this.nodes = nodes;
		}

		public LinkedList<T> findPath(Index start, Index end)
		{
			int w = nodes.GetLength(0), h = nodes.GetLength(1);
			if (start.X < 0 || start.Y < 0 || start.X >= w || start.Y >= h || end.X < 0 || end.Y < 0 || end.X >= w || end.Y >= h)
				return null;
			int s = start.X * h + start.Y, e = end.X * h + end.Y;
			var cost = new float[w * h];
			var from = new int[w * h];
			var closed = new bool[w * h];
			for (int i = 0; i < cost.Length; i++) cost[i] = float.PositiveInfinity;
			var open = new PriorityQueue<int, float>();
			cost[s] = 0;
			open.Enqueue(s, 0);
			int cur;
			float f;
			while (open.TryDequeue(out cur, out f))
			{
				if (closed[cur]) continue;
				closed[cur] = true;
				if (cur == e) break;
				int cx = cur / h, cy = cur % h;
				for (int d = 0; d < 4; d++)
				{
					int nx = cx + dx[d], ny = cy + dy[d];
					if (nx < 0 || ny < 0 || nx >= w || ny >= h) continue;
					int n = nx * h + ny;
					T node = nodes[nx, ny];
					if (closed[n] || node == null || !node.IsWalkable) continue;
					float c = cost[cur] + 1 + node.Weighting;
					if (c >= cost[n]) continue;
					cost[n] = c;
					from[n] = cur;
					open.Enqueue(n, c + System.Math.Abs(nx - end.X) + System.Math.Abs(ny - end.Y));
				}
			}
			if (!closed[e]) return null;
			var path = new LinkedList<T>();
			path.AddFirst(nodes[end.X, end.Y]);
			for (int i = e; ; i = from[i])
			{
				path.AddFirst(nodes[i / h, i % h]);
				if (i == s) break;
			}
			return path;
		}
	}
}

namespace AStar_2D.Visualisation
{
	public interface IViewNode : AStar_2D.Pathfinding.INode
	{
		Vector3 WorldPosition { get; }
	}
}
