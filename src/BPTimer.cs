/*
 * Holds a timer's settings and the time of its next firing. _TimerFired runs the callback, then
 * destroys the timer when repeatInterval is zero or otherwise moves the deadline forward by the
 * interval. CurrentTime and Reschedule are virtual so subclasses can drive the actual firing.
 */
using System;
using Velrilix.Core;
using UnityEngine;

public class BPTimer : BPBehaviour
{
	/// <summary>
	/// This is the name of _TimerFired, for subclasses that invoke the method by name.
	/// </summary>
	protected const string TimerFiredMethod = "_TimerFired";
	public string label;
	public float delay;
	public Action callback;
	public float repeatInterval;
	protected float nextFireTime;
    /// <summary>
    /// Cleared on the destroy notification, so a later Cancel does not destroy the behaviour a
    /// second time.
    /// </summary>
    private bool valid = true;

	public override void OnDestroyNotification()
	{
		valid = false;
	}

	protected virtual float CurrentTime()
	{
		return Time.time;
	}

	public void StartTimer()
	{
		Reschedule( delay, repeatInterval );
	}
	
	public virtual void Reschedule( float delay, float repeatInterval = 0.0f )
	{
		nextFireTime = CurrentTime() + delay;
		this.repeatInterval = repeatInterval;
	}
	
	/// <summary>
	/// nextFireTime stays 0 until the timer is scheduled, which gives int.MaxValue. A deadline
	/// already passed gives a negative value.
	/// </summary>
	public float TimeRemaining()
	{
		if( nextFireTime > 0 )
			return nextFireTime - CurrentTime();
		
		return int.MaxValue;
	}

	/// <summary>
	/// Runs the callback without changing the schedule or destroying the timer.
	/// </summary>
	public void FireNow()
	{
		if ( callback != null )
			callback();
	}
	
	public void Cancel()
	{
        if ( valid )
            NotifyAndDestroy.Behaviour( this );
	}

	public void _TimerFired()
	{
		if ( callback != null )
			callback();
		
		if ( repeatInterval == 0.0f )
			NotifyAndDestroy.Behaviour( this );
        else
			nextFireTime = CurrentTime() + repeatInterval;
	}
}
