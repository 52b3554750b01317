/*
 * Wraps a Func<bool> as a P31AbstractTask. tick calls the function and marks the task Complete the
 * first time it returns false.
 */
using UnityEngine;
using System;


public class P31ActionTask : P31AbstractTask
{
	private Func<bool> _action;


	public P31ActionTask( Func<bool> action )
	{
		_action = action;
	}


	public static P31ActionTask createAndStartTask( Func<bool> action )
	{
		return createAndStartTask( action, null );
	}


	/// <summary>
	/// The completion handler is assigned before the task is added to P31TaskManager, and the task
	/// is returned for later reference.
	/// </summary>
	public static P31ActionTask createAndStartTask( Func<bool> action, Action<P31AbstractTask> completionHandler )
	{
		var task = new P31ActionTask( action );
		task.completionHandler = completionHandler;
		P31TaskManager.instance.addTask( task );

		return task;
	}


	public override void tick()
	{
		// A true result keeps the task running for another tick.
		if( !_action() )
			state = P31TaskState.Complete;
	}
	
}
