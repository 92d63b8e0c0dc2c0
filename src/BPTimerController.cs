/*
 * Creates timers as BPTimerUnity components on one GameObject that Initialize makes and keeps
 * across scene loads. PrepareTimer configures a timer without starting it, and ScheduleTimer also
 * starts it. FireTimerOnMainThread queues a timer under a lock. Update then fires each queued
 * timer once and empties the queue, so callbacks run wherever Update runs.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core;
using UnityEngine;

public class BPTimerController : VelrilixController
{
	const string DefaultLabel = "_timer";
	GameObject timerStorageObject;
	List<BPTimer> armedTimers = new List<BPTimer>();
	
	public static BPTimer PrepareTimer( float seconds, System.Action callback, float repeatInterval = 0.0f, string label = DefaultLabel )
	{
		// Returns null instead of throwing when called before Initialize has created the storage
		// object, so callers of both static methods must handle null.
		if ( BingoPop.Get() == null || BingoPop.Get().timerController == null || BingoPop.Get().timerController.timerStorageObject == null )
		{
			Debug.Log( "Error PrepareTimer called too early (" + label + ")" );
			return null;
		}
		
		BPTimerUnity timer = BingoPop.Get().timerController.timerStorageObject.AddComponent<BPTimerUnity>();
		
		timer.delay = seconds;
		timer.callback = callback;
		timer.repeatInterval = repeatInterval;
		timer.label = label;
		
		return timer;
	}
	
	public static BPTimer ScheduleTimer( float seconds, System.Action callback, float repeatInterval = 0.0f, string label = DefaultLabel )
	{
		BPTimer timer = PrepareTimer( seconds, callback, repeatInterval, label );
		
		if ( timer != null )
		{
			timer.StartTimer();
		}
		
		return timer;
	}
	
	public override void Initialize()
	{
		timerStorageObject = new GameObject( "BPTimers" );
		GameObject.DontDestroyOnLoad( timerStorageObject );
		
		base.Initialize();
	}
	
	public void FireTimerOnMainThread( BPTimer timer )
	{
		lock(this)
		{
			armedTimers.Add( timer );
		}
	}
	
	public override void Update( float deltaTime )
	{
		lock(this)
		{
			// The lock is held while callbacks run, so a FireTimerOnMainThread call from another
			// thread waits until the whole batch has fired.
			foreach( BPTimer timer in armedTimers )
			{
				if ( timer != null )
					timer._TimerFired();
			}
			
			armedTimers.Clear();
		}
	}
	
	public override void Cleanup()
	{
		// Cancel destroys each queued timer unless its destroy notification has already arrived.
		foreach( BPTimer timer in armedTimers )
		{
			timer.Cancel();
		}
		
		armedTimers.Clear();
	}
}
