// Stand-in for Prime31's task base and task manager: a hidden kept GameObject ticks each queued task once a frame until its state reads Complete or Canceled.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class P31AbstractTask
{
	public P31TaskState state;
	public Action<P31AbstractTask> completionHandler;

	public abstract void tick();
}

public class P31TaskManager : MonoBehaviour
{
	static P31TaskManager _instance;
	readonly List<P31AbstractTask> _tasks = new List<P31AbstractTask>();

	public static P31TaskManager instance
	{
		get
		{
			if (!_instance)
			{
				GameObject go = new GameObject("P31TaskManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<P31TaskManager>();
			}
			return _instance;
		}
	}

	public void addTask(P31AbstractTask task)
	{
		_tasks.Add(task);
	}

	void Update()
	{
		foreach (P31AbstractTask task in _tasks.ToArray())
		{
			if (task.state != P31TaskState.Paused && task.state != P31TaskState.Complete && task.state != P31TaskState.Canceled)
			{
				try
				{
					task.tick();
				}
				catch (Exception e)
				{
					Engine.ReportException(e);
					_tasks.Remove(task);
					continue;
				}
			}
			if (task.state == P31TaskState.Complete || task.state == P31TaskState.Canceled)
			{
				_tasks.Remove(task);
				task.completionHandler?.Invoke(task);
			}
		}
	}
}
