/*
 * Drives BPTimer firing with MonoBehaviour Invoke. Each reschedule cancels the pending invoke and
 * starts either a one-shot or a repeating one, and destruction cancels it.
 */
using UnityEngine;

using Velrilix.Core; 

public class BPTimerUnity : BPTimer
{
	public override void OnDestroyNotification()
	{
        base.OnDestroyNotification();
        CancelInvoke( TimerFiredMethod );
	}

	public override void Reschedule( float delay, float repeatInterval )
	{
		base.Reschedule( delay, repeatInterval );
		CancelInvoke( TimerFiredMethod );
		// This reads the interval just stored by the base call, and zero gives a single Invoke.
		if ( this.repeatInterval > 0.0f )
		{
			InvokeRepeating( BPTimer.TimerFiredMethod, delay, this.repeatInterval );
		}
		else
		{
			Invoke( BPTimer.TimerFiredMethod, delay );
		}
	}
}
