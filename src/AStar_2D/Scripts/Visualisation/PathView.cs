using System.Collections.Generic;
using UnityEngine;

namespace AStar_2D.Visualisation
{
	/// <summary>
	/// Keeps the most recent maximumPaths paths and, each frame, draws either the newest or all of
	/// them.
	/// </summary>
	public class PathView : MonoBehaviour
	{
		// Object Referencess
		private LineHandler handler = null;
		
		// Non-Inspector Variables
		private List<LinkedList<IViewNode>> pathList = new List<LinkedList<IViewNode>>();
		
		// Inspector Variables
		private bool isActive = true;
		private bool showLast = true;
		private int maximumPaths = 16;
		
		public Color viewColour = Color.magenta;
		public bool randomPathColours = false;
		
		void Start()
		{
			// Find or Create Line Handler
			handler = LineHandler.createHandler();
		}
		
		void Update()
		{
			// Calculate Maximum Path Count
			while (pathList.Count > maximumPaths)
				pathList.RemoveAt(0);
			
			// Check if View Paths
			if (!isActive)
				return;
			
			// No Paths to Show!
			if (pathList.Count == 0)
				return;
			
			if (showLast)
			{
				// Find the Last Valid Path
				LinkedList<IViewNode> drawingNodes = pathList[pathList.Count-1];
				
				// Check the Node Information is Still Valid
				if (drawingNodes == null || drawingNodes.Count == 0)
					return;
				
				// Pass Views to Line Handler
				List<Vector3> linePoints = new List<Vector3>();
				
				foreach(IViewNode node in drawingNodes)
					linePoints.Add(node.WorldPosition);
				
				// With randomPathColours, a new colour is picked every frame.
				handler.drawLines(linePoints, randomPathColours ? randomColour() : viewColour);
			}
			else
			{
				foreach(LinkedList<IViewNode> drawingNodes in pathList)
				{
					// Check the Node Information is Still Valid
					if (drawingNodes == null || drawingNodes.Count == 0)
						continue;
					
					// Pass Views to Line Handler
					List<Vector3> linePoints = new List<Vector3>();
					
					foreach(IViewNode node in drawingNodes)
						linePoints.Add(node.WorldPosition);
					
					handler.drawLines(linePoints, randomPathColours ? randomColour() : viewColour);
				}
			}
		}
		
		// Call this to Add a New Path to the Rendering Sequence
		public void addRequestedPath<T>(LinkedList<T> path)
		{
			// Check For Valid Path
			if (path == null)
				return;
			
			// Cast T => IViewNode
			LinkedList<IViewNode> castedList = new LinkedList<IViewNode>();
			
			// Every node type passed here must implement IViewNode; otherwise the cast stores
			// null.
			foreach(T node in path)
				castedList.AddLast(node as IViewNode);
			
			// Add Path to List
			pathList.Add(castedList);
		}
		
		#region Toggle Methods
		public void onViewPathChange(bool value)
		{
			isActive = value;
		}
		
		public void onShowLastChange(bool value)
		{
			showLast = value;
		}
		
		public void onMaxViewPathChange(int value)
		{
			// Takes effect on the next Update, which trims the oldest paths down to this count.
			maximumPaths = value;
		}
		#endregion
		
		#region Method for Getting Random Colour
		private Color randomColour()
		{
			return new Color(UnityEngine.Random.value, 
			                 UnityEngine.Random.value,
			                 UnityEngine.Random.value);	
		}
		#endregion
	}
}
