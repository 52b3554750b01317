using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine that can be paused and stopped from outside. An auto-started task runs at
/// once on a runner object kept across levels; a task made without auto start runs when a caller
/// yields task.StartAndWait(), in that caller's coroutine. Either way the routine runs only once,
/// and StartAndWait waits until it ends or is stopped.
/// </summary>
public class Task
{
	/// <summary>
	/// The routine's state; StartAndWait gives the IEnumerator a caller yields to wait for it.
	/// </summary>
	public TaskState task;

	/// <summary>
	/// True from the start until the routine ends or is stopped, paused or not.
	/// </summary>
	public bool Running
	{
		get { return task.Running; }
	}

	public Task(IEnumerator routine, bool autoStart = true)
	{
		task = new TaskState(routine);

		if (autoStart)
		{
			task.Start();
		}
	}

	/// <summary>
	/// The routine stops advancing, after its current wait.
	/// </summary>
	public void Pause()
	{
		task.Pause();
	}

	/// <summary>
	/// Ends the routine at its next step; whoever waits on StartAndWait carries on.
	/// </summary>
	public void Stop()
	{
		task.Stop();
	}

	public class TaskState
	{
		private readonly IEnumerator _routine;
		private bool _running;
		private bool _paused;
		private bool _stopped;
		private bool _started;

		public TaskState(IEnumerator routine)
		{
			_routine = routine;
		}

		public bool Running
		{
			get { return _running; }
		}

		public void Pause()
		{
			_paused = true;
		}

		public void Stop()
		{
			_stopped = true;
			_running = false;
		}

		/// <summary>
		/// Runs the routine on the runner object, unless it was started or stopped already.
		/// </summary>
		public void Start()
		{
			if (_started || _stopped)
			{
				return;
			}

			_started = true;
			_running = true;
			TaskRunner.Instance.StartCoroutine(CallWrapper());
		}

		/// <summary>
		/// Not started yet: the routine itself, to run in the caller's coroutine. Started already: a
		/// wait that ends with the routine, so the routine is never run twice.
		/// </summary>
		public IEnumerator StartAndWait()
		{
			if (!_started && !_stopped)
			{
				_started = true;
				_running = true;
				return CallWrapper();
			}

			return WaitUntilDone();
		}

		private IEnumerator CallWrapper()
		{
			while (_running)
			{
				if (_paused)
				{
					yield return null;
				}
				else if (_routine != null && _routine.MoveNext())
				{
					yield return _routine.Current;
				}
				else
				{
					_running = false;
				}
			}
		}

		private IEnumerator WaitUntilDone()
		{
			while (_running)
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// The object auto-started tasks run on; made on first use and kept across level loads.
	/// </summary>
	private class TaskRunner : MonoBehaviour
	{
		private static TaskRunner _instance;

		public static TaskRunner Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject runnerObject = new GameObject("TaskManager");
					DontDestroyOnLoad(runnerObject);
					_instance = runnerObject.AddComponent<TaskRunner>();
				}

				return _instance;
			}
		}
	}
}
