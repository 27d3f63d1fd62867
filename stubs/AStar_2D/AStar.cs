// Stand-in for the AStar_2D asset's grid component (AStar<T>), Index and its warning messages.
using System.Collections.Generic;
using UnityEngine;
using AStar_2D.Pathfinding;

namespace AStar_2D
{
	public class AStar<T> : MonoBehaviour where T : INode
	{
		Search<T> search;

		public void createGrid(T[,] nodes)
		{
			search = new Search<T>(nodes);
		}

		public LinkedList<T> requestPathImmediate(Index start, Index end)
		{
			if (search == null)
			{
				Debug.LogWarning("AStar_2D: " + Error.warning(WarningCode.NoGrid));
				return null;
			}
			return search.findPath(start, end);
		}
	}

	public struct Index
	{
		public int X { get; }
		public int Y { get; }

		public Index(int x, int y)
		{
			X = x;
			Y = y;
		}

		public override bool Equals(object o) { return o is Index i && i.X == X && i.Y == Y; }
		public override int GetHashCode() { return X * 7919 + Y; }
		public override string ToString() { return "(" + X + ", " + Y + ")"; }
	}

	public enum WarningCode
	{
		NoGrid,
		ForceThreadAbort,
		ThreadIsSleeping,
	}

	public static class Error
	{
		public static string warning(WarningCode code)
		{
			switch (code)
			{
				case WarningCode.NoGrid: return "no grid was created before a path was requested";
				case WarningCode.ForceThreadAbort: return "the worker thread did not stop in time and is being aborted";
				default: return "the worker thread is already sleeping";
			}
		}
	}
}
