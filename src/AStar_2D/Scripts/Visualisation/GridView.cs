using System.Collections.Generic;

using UnityEngine;

namespace AStar_2D.Visualisation
{
	/// <summary>
	/// Each frame, draws a line from every walkable node to each walkable neighbour, coloured by
	/// weighting. Nothing is drawn until setup supplies the grid.
	/// </summary>
	public class GridView : MonoBehaviour
	{
		// Object References
		private LineHandler handler = null;

		// Non-Inspector Variables
		private IViewNode[,] viewReference = null;
		
		private List<Vector3> vertexList = new List<Vector3>();
		private List<Color> colourList = new List<Color>();
		
		// Inspector Variables
		private bool allowDiagonal = true;
		private bool isActive = true;

		public Color lowWeightColour = Color.green;
		public Color highWeightColour = Color.red;

		void Start ()
		{
			handler = LineHandler.createHandler();
		}

		// Update is called once per frame
		void Update ()
		{			
			// Check for Empty View
			if (viewReference == null)
				return;

			// Not Showing Grid
			if (!isActive)
				return;

			// Loop through Search Grid
			for (int x = 0; x < viewReference.GetLength(0); x++)
			{
				// The grid is indexed [x, y], so dimension 0 is X and dimension 1 is Y.
				for (int y = 0; y < viewReference.GetLength(1); y++)
				{	
					// Set Local Node to View Reference
					IViewNode localNode = viewReference[x, y];

					// Do Not Render Blocked Nodes
					if (!localNode.IsWalkable)
						continue;

					// Each link between two walkable nodes is added twice, once from each end.
					IViewNode[] neighbours = getSurrounding(new Index(x, y));
					
					foreach(IViewNode node in neighbours)
					{
						// Get Nighbour
						if (node == null)
							continue;
						
						// Draw Lines to Neighbours
						if (node.IsWalkable)
							drawLine(localNode.WorldPosition, node.WorldPosition, localNode.Weighting, node.Weighting);
					}
					
					// One LineHandler request per walkable node per frame. The lists are copied
					// before being cleared, so the queued request keeps its own points.
					pushRenderLines();
				}
			}
		}
		
		/// <summary>
		/// Slots 0-3 are left, right, north and south, and slots 4-7 are the diagonals. Slots
		/// outside the grid stay null, and callers must skip them.
		/// </summary>
		private IViewNode[] getSurrounding(Index currentNode)
		{
			// Neighbours are Cross Pattern, Always Having 4
			// Diagnonals can negibour an Additional 4 Nodes
			IViewNode[] neighbours = new IViewNode[allowDiagonal ? 8 : 4];
			
			// Left Node
			if (currentNode.X-1 >= 0)
				neighbours[0] = viewReference[currentNode.X-1, currentNode.Y];
			
			// Right Node
			if (currentNode.X+1 < viewReference.GetLength(0))
				neighbours[1] = viewReference[currentNode.X+1, currentNode.Y];
			
			// North Node
			if (currentNode.Y+1 < viewReference.GetLength(1))
				neighbours[2] = viewReference[currentNode.X, currentNode.Y+1];
			
			// South Node
			if (currentNode.Y-1 >= 0)
				neighbours[3] = viewReference[currentNode.X, currentNode.Y-1];
			
			// Only Load Diagonals if Required
			if (allowDiagonal)
			{
				// North West Node
				if (currentNode.X-1 >= 0 && currentNode.Y+1 < viewReference.GetLength(1))
					neighbours[4] = viewReference[currentNode.X-1, currentNode.Y+1];
				
				// North East Node
				if (currentNode.X+1 < viewReference.GetLength(0) && currentNode.Y+1 < viewReference.GetLength(1))
					neighbours[5] = viewReference[currentNode.X+1, currentNode.Y+1];
				
				// South West Node
				if (currentNode.X-1 >= 0 && currentNode.Y-1 >= 0)
					neighbours[6] = viewReference[currentNode.X-1, currentNode.Y-1];
				
				// South East Node
				if (currentNode.X+1 < viewReference.GetLength(0) && currentNode.Y-1 >= 0)
					neighbours[7] = viewReference[currentNode.X+1, currentNode.Y-1];
			}
			
			// Return Value
			return neighbours;
		}
		
		private void drawLine(Vector3 start, Vector3 end, float startWeight, float endWeight)
		{
			// Create Colour Lines
			Color col1 = getWeightColour(startWeight);
			Color col2 = getWeightColour(endWeight);

			// Add Vertex to Linear List List
			vertexList.Add(start);
			colourList.Add(col1);
			vertexList.Add(end);
			colourList.Add(col2);
		}
		
		/// <summary>
		/// Mathf.Lerp clamps weight to 0..1: 0 gives lowWeightColour, 1 gives highWeightColour, 0.5
		/// the midpoint. Alpha is always 1.
		/// </summary>
		private Color getWeightColour(float weight)
		{
			float r = Mathf.Lerp(lowWeightColour.r, highWeightColour.r, weight);
			float g = Mathf.Lerp(lowWeightColour.g, highWeightColour.g, weight);
			float b = Mathf.Lerp(lowWeightColour.b, highWeightColour.b, weight);
			return new Color(r, g, b);
		}
		
		private void pushRenderLines()
		{
			// Push Pass to Render System
			handler.drawColourLines(new List<Vector3>(vertexList), new List<Color>(colourList));
			
			// Discard Data
			vertexList.Clear();
			colourList.Clear();
		}
		
		public void setup(IViewNode[,] reference)
		{
			viewReference = reference;
		}

		#region Toggle Methods
		public void onDiagonalChange(bool value)
		{
			allowDiagonal = value;
		}
		
		public void onViewGridChange(bool value)
		{
			isActive = value;
		}
		#endregion
	}
}
