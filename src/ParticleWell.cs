/*
 * Pulls this object's particles toward a target point each frame, then removes those that have
 * reached it. The target is the well object's position if one is set, otherwise a stored base
 * target plus an optional offset. Start sets up the emission, either one burst or a steady rate,
 * and can schedule self-destruction after the system's duration. Update rescales start size and
 * speed from the transform, then copies the surviving particles back into the system.
 */
using System;
using UnityEngine;

[Obsolete]
[RequireComponent(typeof(ParticleSystem))]
public class ParticleWell : MonoBehaviour
{
	public float emissionPeriod;

	public int particleCount;

	public float gravityStrength;

	public float drag;

	public float eventHorizon;

	private float eventHorizonSq;

	public GameObject well;

	public Vector3 target;

	public Vector3 targetOffset;

	public bool autoDestroy;

	public bool debugParticles;

	/// <summary>
	/// Scratch buffers sized to maxParticles in Start: one receives the live particles, the other
	/// collects the ones kept.
	/// </summary>
	private ParticleSystem.Particle[] particles;

	private ParticleSystem.Particle[] outParticles;

	private double startTime;

	private double emissionRate;

	private BPTimer destroyTimer;

	private Vector3 baseTarget;

	public float baseStartSize;

	public float baseStartSpeed;

	public bool applyScale = true;

	/// <summary>
	/// Caches the unscaled start size, start speed and target before Update starts changing them,
	/// so that scaling never compounds from frame to frame.
	/// </summary>
	private void Awake()
	{
		this.baseTarget = this.target;
		this.baseStartSize = base.GetComponent<ParticleSystem>().startSize;
		this.baseStartSpeed = base.GetComponent<ParticleSystem>().startSpeed;
	}

	private void Start()
	{
		this.particles = new ParticleSystem.Particle[base.GetComponent<ParticleSystem>().maxParticles];
		this.outParticles = new ParticleSystem.Particle[base.GetComponent<ParticleSystem>().maxParticles];
		this.eventHorizonSq = this.eventHorizon * this.eventHorizon;
		// Periods under 0.15 s become a single burst of particleCount. Otherwise the rate spreads
		// them out: 20 particles over 2 s gives 10 per second.
		if (this.emissionPeriod < 0.15)
		{
			base.GetComponent<ParticleSystem>().emissionRate = 0f;
			base.GetComponent<ParticleSystem>().Emit(this.particleCount);
		}
		else
		{
			base.GetComponent<ParticleSystem>().emissionRate = (float)this.particleCount / this.emissionPeriod;
		}
		if (this.autoDestroy)
		{
			this.destroyTimer = BPTimerController.ScheduleTimer(base.GetComponent<ParticleSystem>().duration, () =>
			{
				NotifyAndDestroy.Object(base.gameObject);
			}, 0f, "_timer");
		}
	}

	private void OnDestroy()
	{
		// Cancelling stops the pending destroy callback from running after the object has already
		// been destroyed some other way.
		if (this.destroyTimer != null)
		{
			this.destroyTimer.Cancel();
		}
	}

	private void Update()
	{
		float scale = 1f;
		Vector3 toTarget;
		if (this.applyScale)
		{
			// Scale is the mean of the x and y world scale: x 2 and y 1 give 1.5, which multiplies
			// start size, start speed, the offset and the pull.
			scale = (base.transform.lossyScale.x + base.transform.lossyScale.y) / 2f;
			base.GetComponent<ParticleSystem>().startSize = this.baseStartSize * scale;
			base.GetComponent<ParticleSystem>().startSpeed = this.baseStartSpeed * scale;
		}
		if (this.well != null)
		{
			this.target = this.well.transform.position;
			toTarget = this.target - base.transform.position;
		}
		else
		{
			if (!this.targetOffset.Equals(Vector3.zero))
			{
				// The offset moves only x and y and is scaled. The z coordinate always comes from
				// baseTarget.
				this.target = new Vector3(this.baseTarget.x + this.targetOffset.x * scale, this.baseTarget.y + this.targetOffset.y * scale, this.baseTarget.z);
			}
			else
			{
				this.target = this.baseTarget;
			}
			toTarget = this.target - Vector3.Lerp(base.transform.position, base.GetComponent<Renderer>().bounds.center, 0.1f);
		}
		int aliveCount = base.GetComponent<ParticleSystem>().GetParticles(this.particles);
		// Once the live count reaches particleCount, emission stops, so the total stays at that
		// count.
		if (aliveCount >= this.particleCount)
		{
			base.GetComponent<ParticleSystem>().emissionRate = 0f;
		}
		int outCount = 0;
		for (int i = 0; i < aliveCount; i++)
		{
			Vector3 offset = toTarget - this.particles[i].position;
			float sqrMagnitude = offset.sqrMagnitude;
			// Dividing by the squared distance makes the pull's size gravityStrength times scale
			// over the distance, pointing at the target.
			Vector3 force = offset / sqrMagnitude * this.gravityStrength * scale;
			this.particles[i].velocity += force * Time.deltaTime * scale;
			// Drag is a fraction taken off each frame, so 0.1 keeps 90% of the velocity per frame.
			this.particles[i].velocity *= 1f - this.drag;
			// A particle is kept while it is outside the event horizon or moving away from the
			// target. One inside the horizon and heading in is dropped.
			if (sqrMagnitude > this.eventHorizonSq || Vector3.Dot(offset, this.particles[i].velocity) > 0f)
			{
				this.outParticles[outCount] = this.particles[i];
				outCount++;
			}
		}
		base.GetComponent<ParticleSystem>().SetParticles(this.outParticles, Math.Min(outCount, this.particleCount));
	}

	/// <summary>
	/// Only the base target changes. Update rebuilds target from it on the next frame unless a well
	/// is assigned.
	/// </summary>
	public void SetTarget(Vector3 target)
	{
		this.baseTarget = target;
	}
}
