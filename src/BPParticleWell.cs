/*
 * Pulls particles toward a point: the well object's position when well is set, otherwise target.
 * Each fixed step refreshes that endpoint before the base update runs. Each particle then
 * accelerates toward it and is flagged for removal once it comes within minimumDistance, scaled by
 * this object's lossy x scale. Emission stops after duration unless looping.
 */
using UnityEngine;

public class BPParticleWell : BPParticleSystem
{
	public float minimumDistance = 50;
	public float gravityStrength = 0;
	public float gravityOverTime = 0;
	public float gravityOverTimeDelay = 0;
	public GameObject well;
	public Vector3 target;
	Vector3 endpoint;
	bool endpointSet = false;
    protected override void FixedUpdate()
    {
		endpointSet=true;
		if(well!=null)
		{
			endpoint = well.GetRectTransform().position;
		}
		else
		{
			endpoint = target;
		}

        base.FixedUpdate();
    }

    protected override void DoUpdateParticle(BPParticle particle, float currentTime)
    {
		if(endpointSet)
		{
			float scale = this.GetRectTransform().lossyScale.x;
			var distance = (endpoint- particle.GetRectTransform().position);
			if(distance.magnitude < minimumDistance*scale)
			{
				particle.killFlag=true;
			}

			distance.Normalize();//change in postion is distance with normalized

			float gravityOverTimeValue = 0;
			if((currentTime - particle.startTime)>gravityOverTimeDelay)
			{
				// Extra pull grows after the delay. With a delay of 0.5, gravityOverTime 100 and
				// an age of 1.5, it adds (1.5 - 0.5) * 100 = 100.
				gravityOverTimeValue = (currentTime - (particle.startTime + gravityOverTimeDelay))*gravityOverTime;
			}

			var acceleration = distance*(gravityStrength+gravityOverTimeValue);

			particle.velocity += acceleration * Time.fixedDeltaTime;
        }
	    
		base.DoUpdateParticle(particle, currentTime);

		if(!this.looping && (currentTime-startTime)>=duration){
			this.StopEmitting();
		}
	}
    public void SetTarget(Vector3 aTarget)
    {
        target = aTarget;
    }
}
