using System.Collections.Generic;
using UnityEngine;

namespace AStar_2D.Visualisation
{
	/// <summary>
	/// Per-frame buckets: each Update opens new timing and load lists and records how many
	/// addSample calls the previous frame made.
	/// </summary>
	public class PerformanceView : MonoSingleton<PerformanceView>
	{
		private List<List<float>> timingData = new List<List<float>>();
		private List<int> samplesData = new List<int>();
		
		private List<List<float>> loadData = new List<List<float>>();
		
		private int sample = 0;
		
		public int maxRecords = 500;
		
		public List<List<float>> Timing
		{
			get
			{	return timingData;	
			}
		}
		
		public List<int> Samples
		{
			get
			{	return samplesData;	
			}
		}
		
		public List<List<float>> Load
		{
			get
			{	return loadData;	
			}
		}
		
		// Use this for initialization
		void Start ()
		{	// No Initialisation Required
		}
		
		// Update is called once per frame
		void Update () 
		{
			// Limit Data Size Logged
			while(timingData.Count > maxRecords)
				timingData.RemoveAt(0);
			// Trimming happens before the add, so up to maxRecords + 1 entries exist, e.g. 501
			// when maxRecords is 500.
			while(samplesData.Count > maxRecords)
				samplesData.RemoveAt(0);
			while(loadData.Count > maxRecords)
				loadData.RemoveAt(0);
			
			// Add New Records
			timingData.Add(new List<float>());
			samplesData.Add(sample);
			// Reset so each entry counts a single frame only.
			sample = 0;
			
			loadData.Add(new List<float>());
		}
		
		public void addTime(float time)
		{	// Every Time this is Called, it's in the Same Time-Sample
			// Update must have run at least once; before that the list is empty.
			timingData[timingData.Count-1].Add(time);
		}
		
		public void addSample()
		{	// Increment Total Samples to Current Time-Sample
			sample += 1;
		}
		
		public void addLoad(float load)
		{	// Load Follows the Same Rules Defined for Timing
			loadData[loadData.Count-1].Add(load);
		}
	}
}
