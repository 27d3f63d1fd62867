/*
 * Collects line draw requests during a frame and draws them with immediate-mode GL after the
 * camera renders. Callers queue either a single-colour polyline (drawLines) or vertex pairs with
 * per-vertex colours (drawColourLines). OnPostRender replays both queues and by default empties
 * them, so requests must be queued again every frame to stay visible. createHandler attaches one
 * shared instance to the main camera, which is what lets Unity call OnPostRender on it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AStar_2D.Visualisation
{
	public class LineHandler : MonoBehaviour
	{
		#region Line Request & Queue
		private struct LineRequest
		{
			public List<Vector3> points;
			public Color lineColour;
		}
		
		private struct LineColourRequest
		{
			public List<Vector3> points;
			public List<Color> colours;
		}
		
		private Queue<LineRequest> lines = new Queue<LineRequest>();
		private Queue<LineColourRequest> colourLines = new Queue<LineColourRequest>();
		#endregion

		private Material material = null;
		
		public bool resetListOnRender = true;
		
		void Start()
		{
			// Until Start runs, material is null, and OnPostRender calls SetPass on it.
			material = new Material(Shader.Find("Lines/ColoredBlended"));
		}
		
		void OnPostRender()
		{
			material.SetPass(0);
			
			GL.PushMatrix();
			
			// Draw Colour Lines
			foreach(LineColourRequest request in colourLines)
			{
				GL.Begin(GL.LINES);
				// GL.LINES joins vertices two at a time, so consecutive point pairs form the
				// segments, and colours must have at least as many entries as points.
				for (int i = 0; i < request.points.Count; i++)
				{
					GL.Color(request.colours[i]);
					GL.Vertex(request.points[i]);
				}
				GL.End();
			}
			
			// Draw Fixed Length Lines
			foreach(LineRequest request in lines)
			{
				// Start New Lines
				GL.Begin(GL.LINES);
				
				// Joins each point to the next one: for points A, B, C this emits A–B and then
				// B–C.
				for (int i = 0; i < request.points.Count; i++)
				{
					GL.Color(request.lineColour);
					
					GL.Vertex(request.points[i]);
					if (i < request.points.Count-1)
						GL.Vertex(request.points[i+1]);
					else
						break;
				}
				
				GL.End();
			}
			
			// Clear Line List
			if (resetListOnRender)
			{
				// When resetListOnRender is false, the queues keep every request, so lines pile up
				// and all of them are redrawn each frame.
				lines.Clear();
				colourLines.Clear();
			}
			
			GL.PopMatrix();
		}
		
		public void drawLines(List<Vector3> points, Color colour)
		{
			LineRequest newRequest = new LineRequest();
			newRequest.points = points;
			newRequest.lineColour = colour;
			
			lines.Enqueue(newRequest);
		}
		
		public void drawColourLines(List<Vector3> points, List<Color> colours)
		{
			LineColourRequest newRequest = new LineColourRequest();
			newRequest.points = points;
			newRequest.colours = colours;
			
			// Add Detail to Queue
			colourLines.Enqueue(newRequest);
		}
		
		public static LineHandler createHandler()
		{
			// Find or Create Line Handler
			LineHandler handler = Camera.main.GetComponent<LineHandler>();
			// Reuses an existing handler so several views share one set of queues on the main
			// camera.
			if (handler == null)
				handler = Camera.main.gameObject.AddComponent<LineHandler>();
			return handler;
		}
	}
}
