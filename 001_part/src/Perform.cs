using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs work queued from other threads on the Unity main thread, one task per frame.
/// </summary>
public class Perform : MonoBehaviour
{
	// a queue to store the functions
	private static Queue<Task> TaskQueue = new Queue<Task>();
	private static object _queueLock = new object();
	
	// check the queue once per frame in Update, and run the functions
	void Update()
	{
		lock(_queueLock) {
			// Only one task runs per frame, so ten queued tasks take ten frames.
			if (TaskQueue.Count > 0) {
				TaskQueue.Dequeue().Invoke();
			}
		}
	}
	
	// used from NOT unity thread, which wants to run a function on unity main thread
	public static void OnMainThread(Task newTask)
	{
		lock(_queueLock) {
			// Tasks beyond 100 waiting are silently dropped.
			if (TaskQueue.Count < 100) {
				TaskQueue.Enqueue(newTask);
			}
		}
	}
}
