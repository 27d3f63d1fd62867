/*
 * Holds the settings SolutionThread reads: the search grid its worker calls findPath on, a
 * diagonal flag, and the join timeout in milliseconds that quitThread waits before aborting the
 * worker.
 */
namespace AStar_2D.Threading
{
	using AStar_2D.Pathfinding;
	
	public class ThreadConfig<T> where T : INode
	{
		private bool allowDiagonal = false;
		
		/// <summary>
		/// In milliseconds, and stays 500 when the one-argument constructor is used.
		/// </summary>
		private int maxJoinTime = 500;
		
		private Search<T> searchGridReference;
		
		public ThreadConfig(Search<T> searchGrid)
		{
			this.searchGridReference = searchGrid;
		}
		
		public ThreadConfig(Search<T> searchGrid, bool diagonal, int joinTime)
		{
			this.searchGridReference = searchGrid;
			this.allowDiagonal = diagonal;
			this.maxJoinTime = joinTime;
		}
		
		public bool AllowDiagonal
		{
			get
			{	return allowDiagonal;
			}
			set
			{	allowDiagonal = value;
			}
		}
		
		public int MaxJoinTime
		{
			get
			{	return maxJoinTime;
			}
			set
			{	maxJoinTime = value;
			}
		}
		
		public Search<T> SearchGrid
		{
			get
			{	return searchGridReference;	
			}
		}
	}
}
