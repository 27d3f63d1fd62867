/*
 * Runs path searches on one background thread and hands the results back through a Unity
 * coroutine. registerTask queues a start/end pair under a short ID. threadMain takes requests from
 * the input queue, calls the configured search grid's findPath, and pushes the ID and node list
 * onto the output queue. processResponse drains that queue a limited number per frame and raises
 * onPathCompleted from the coroutine. launchThread must run before pausing or quitting, because
 * quitThread reads config for its join timeout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using UnityEngine;

using AStar_2D.Pathfinding;

namespace AStar_2D.Threading
{
	// Solution Thread and Configuration for Multithreading Purpose
	public class SolutionThread<T> where T : INode
	{
		// Inner structures (Can only be used internally)
		private class PathInputInfo
		{
			public short id;
			public Index start;
			public Index end;
		}
		
		private class PathOutputInfo
		{
			public short id;
			public LinkedList<T> nodes;
		}
		
		// Events
		public delegate void PathCompleted(short id, LinkedList<T> nodes);
		public event PathCompleted onPathCompleted;
		
		// Variables
		private volatile bool running = false;
		/// <summary>
		/// Set by waitForThreadPause and cleared by threadUnpause; it is volatile so the worker
		/// loop sees changes without a lock.
		/// </summary>
		private volatile bool paused = false;
		/// <summary>
		/// Set by the worker while it idles in its pause loop, and waitForThreadPause spins until
		/// it turns true.
		/// </summary>
		private volatile bool isSleeping = false;
		
		/// <summary>
		/// Read and written only through uniqueID, with no lock of its own, unlike the two queues.
		/// </summary>
		private short taskCounter = 0;
		
		/// <summary>
		/// Both queues are shared with the worker thread, and every access in this class locks the
		/// queue object itself.
		/// </summary>
		private Queue<PathInputInfo> inputQueue = new Queue<PathInputInfo>();
		private Queue<PathOutputInfo> outputQueue = new Queue<PathOutputInfo>();
			
		private Thread workerThread = null;
		
		private ThreadConfig<T> config = null;
		
		/// <summary>
		/// The cap on responses dispatched per frame and the rate at which processResponse grows or
		/// shrinks its per-frame budget toward that cap.
		/// </summary>
		private short maxResponsesPerFrame = 100;
		private float responseScale = 0.2f;
		
		public SolutionThread()
		{
		}
		
		public IEnumerator processResponse()
		{
			// Local Variables
			int processSamples = 0;
			
			while (true)
			{
				// Locals
				int count = 0;
				
				lock(outputQueue)
					count = outputQueue.Count;
				
				if (count == 0)
					yield return new WaitForEndOfFrame();
				
				// Increase or Decrease Queue Output Smoothing
				if (count > processSamples)
				{
					// Example: with 10 queued and a budget of 0, the budget becomes 0 + (int)(10 *
					// 1.2) = 12, and the loop dispatches min(12, 10) = 10. If 5 are queued next
					// frame, 5 is not above 12, so the budget drops by (int)(5 * 0.2) = 1 to 11.
					processSamples += (int)(count*(1+responseScale));
					if (processSamples >= maxResponsesPerFrame)
						processSamples = maxResponsesPerFrame;
				}
				else
					processSamples -= (int)(count*responseScale);
				
				for (int i = 0; i < processSamples; i++)
				{
					// Dequeues no more than the count read above; the worker only adds, so that
					// many items are known to be present.
					if (i >= count)
						break;
					
					PathOutputInfo info = null;
					
					lock(outputQueue)
						info = outputQueue.Dequeue();
						
					if (info == null)
						yield return new WaitForEndOfFrame();

					respondTask(info);
				}

				yield return new WaitForEndOfFrame();
			}
		}
		
		public void launchThread(ThreadConfig<T> config)
		{
			// Initialise New Search Thread
			this.workerThread = new Thread(new ThreadStart(threadMain));
			
			// Set Thread Properties
			this.workerThread.IsBackground = true;
			this.workerThread.Name = "AStar_2D (Worker)";
			
			this.config = config;
			this.running = true;
			
			// Start the Thread!
			this.workerThread.Start();
		}
		
		public void quitThread()
		{
			running = false;
			
			if (workerThread != null)
			{
				// Waits up to MaxJoinTime milliseconds. The worker sleeps in 10 ms steps between
				// checks of running, so it normally exits well within the default 500 ms.
				workerThread.Join(config.MaxJoinTime);	
				if (workerThread.IsAlive)
				{
					Debug.LogWarning("AStar_2D (SolutionThread): " + Error.warning(WarningCode.ForceThreadAbort));
					workerThread.Abort();
				}
			}
		}
		
		private short uniqueID()
		{
			// Example: once 32766 has been handed out, the counter reads 32767 and resets, so IDs
			// run 0 to 32766 and repeat after 32767 registrations.
			if (taskCounter == Int16.MaxValue)
				taskCounter = 0;
			
			return taskCounter++;
		}
		
		public short registerTask(Index start, Index end)
		{
			// Get Unique ID
			short generatedId = uniqueID();
			
			// Constuct Input Data
			PathInputInfo input = new PathInputInfo();
			input.id = generatedId;
			input.start = start;
			input.end = end;
			
			// Add Data Packet to Input Queue
			lock(inputQueue)
				inputQueue.Enqueue(input);
			
			// Return ID
			return generatedId;
		}
		
		private void respondTask(PathOutputInfo info)
		{
			if (onPathCompleted != null)
				onPathCompleted(info.id, info.nodes);
		}
		
		private void threadMain()
		{
			// Thread Body
			while(running)
			{
				// The pause is only checked between tasks, never during findPath, so once
				// isSleeping is true no search is in progress.
				if (paused)
				{
					if (!isSleeping)
					{
						isSleeping = true;
						while(paused)
							Thread.Sleep(10);
						isSleeping = false;
						// Returns to the loop head so running is rechecked before any new work is
						// taken after unpausing.
						continue;
					}
					else
						Debug.LogWarning("AStar_2D (SolutionThread): " + Error.warning(WarningCode.ThreadIsSleeping));
				}
				
				// Find any tasks that need processing
				PathInputInfo info = null;
				lock(inputQueue)
				{
					if (inputQueue.Count > 0)
						info = inputQueue.Dequeue();
				}
				
				// Check if Task was Available
				if (info == null)
				{
					// With no work, the worker polls every 10 ms rather than blocking.
					Thread.Sleep(10);
					continue;
				}

				// Grab Solution
				LinkedList<T> solution = config.SearchGrid.findPath(info.start, info.end);
				
				// Create Output Data
				PathOutputInfo output = new PathOutputInfo();
				// The ID passes through unchanged so listeners can match the completion event to
				// the value registerTask returned.
				output.id = info.id;
				output.nodes = solution;
				
				// Push Solution to Response Queue
				lock(outputQueue)
					outputQueue.Enqueue(output);
			}
		}
		
		public void waitForThreadPause()
		{
			// Without a running worker, isSleeping would never become true, and the spin below
			// would not end.
			if (!running)
				return;
			
			this.paused = true;
			while(!this.isSleeping);
		}
		
		public void threadUnpause()
		{
			this.paused = false;
		}
	}
}
