/*
 * Base for tiger behaviours arranged as a tree: Start attaches a task under its caller, Update
 * propagates down through all subtasks, and WaitDone lets Owner coroutines yield until Done is
 * set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TigerTask
{
	public Tiger Owner;
	public TigerTask Parent;
	
	public float Progress;
	
	public bool Done;
	
	public List<TigerTask> SubTasks = new List<TigerTask>();

	/// <summary>
	/// The returned coroutine runs on Owner, so it finishes only while Owner is active and its
	/// coroutines are not stopped.
	/// </summary>
	public Coroutine WaitDone()
	{
		return Owner.StartCoroutine(waitDone());
	}
	
	
	private IEnumerator waitDone()
	{
		for(;;)
		{
			// Done is checked once per frame; it is set by the task's own Update.
			if(Done)
			{
				yield break;
			}
			
			yield return null;
		}
	}

	public virtual void Start(TigerTask caller)
	{
		// The caller must already have an Owner, since the task copies it and registers itself in
		// the caller's SubTasks so that the caller's Update reaches it.
		Owner = caller.Owner;
		Parent = caller;
		Parent.SubTasks.Add(this);

	}
	
	public virtual void Update()
	{
		for (int i = 0; i < SubTasks.Count; i++) 
		{
			SubTasks[i].Update();
		}
	}
	
	public virtual void End()
	{
		
	}
	
	public virtual void Cancel()
	{
				
	}
	
	public virtual void Pause()
	{
		
	}
	
	
	public virtual void Resume()
	{
		
	}
}
