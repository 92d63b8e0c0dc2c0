/*
 * Emits pooled BPParticle objects at a fixed rate and moves, spins, scales and recolours them on
 * each physics step. In play mode, Start creates the shared object pool on first use and copies
 * the material. FixedUpdate then calls UpdateAll, which first removes and advances live particles
 * and then spawns new ones while emitting. Spawns follow a fixed schedule held in
 * nextCreatParticleTime, so one step can create several particles to catch up. StartEmitting
 * resets the clock, clears particles by default and can schedule destruction of the whole object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BPParticleSystem : MonoBehaviour {
	private static string ObjectPoolPrefabPath = "Prefabs/ObjectPooling/ObjectPool";
	public static string BPParticlePrefabPath = "Prefabs/ParticleSystems/BPParticle";
	/// <summary>
	/// Shared by every system. The first Start in play mode creates it and keeps it across scene
	/// loads.
	/// </summary>
	public static VelrilixObjectPool objectPool;
	/// <summary>
	/// Caps liveParticles. When the cap is reached, spawning stops without advancing the schedule,
	/// so the missed spawns come in a burst once particles die.
	/// </summary>
	public int maxParticles = 1000;

	// Continous options
	public float emissionRate = 10;
	
	/// <summary>
	/// Width in degrees of the fan of start directions, measured from up about the z axis. An arc
	/// of 90 with emissionArcAngle 45 gives directions from 45 to 135 degrees.
	/// </summary>
	[Range(1f, 360f)]
	public float emissionArc = 360f;

	[Range(0f, 359f)]
	public float emissionArcAngle = 0f;

	// Over-time options
	public float duration = 0.5f;
	
	// Per-particle options
	public Range startLifetimeRange = new Range(1,1);
	/// <summary>
	/// Speed in units per second, drawn per particle and multiplied onto its unit direction.
	/// </summary>
	public Range startSpeedRange = new Range(200, 200);
	public Range startSizeRange = new Range(1,1);
	public Range startRotation = new Range(0,0);
	public Color[] startColors = new Color[] {Color.white};
	
	public Color[] endColors = new Color[] {Color.white};
	/// <summary>
	/// Sampled with the fraction of life used, from 0 at spawn to 1 at death. The default keeps
	/// alpha at 1.
	/// </summary>
	public AnimationCurve alphaOverLifetime = AnimationCurve.Linear(0, 1f, 1f, 1f);
	
	// The sprite used by the particles
	public Sprite particleSprite;
	
	// For in-play changing of material
	public Material particleMaterialRef;
	/// <summary>
	/// Copy of particleMaterialRef made in Start and shared by this system's particles. It is null
	/// when no reference is set.
	/// </summary>
	private Material particleMaterial;
	
	/// <summary>
	/// Upper bound of spin. Each particle gets a random speed from 0 to this value with a random
	/// sign.
	/// </summary>
	public float rotationRate = 0; // degree / s

	
	private bool _emitting = false;
	
	//ability to say whether I'm sim or world space
	public bool localSpace = false;
	
	public bool Emitting{
		get{
			return _emitting;
		}
		set{
			if(value){
				StartEmitting();
			}
			else{
				StopEmitting();
			}
		}
	}

    public float scaleRate = 0f;
    public bool autoDestroy = false;
    public bool looping = false;

	//set by the editor
	public EmissionShape emissionShape = EmissionShape.Point;
	/// <summary>
	/// Used only for the Circle shape. lineLength and lineAngle are used only for Line.
	/// </summary>
	[HideInInspector]
	public float circleRadius = 2.0f;
	[HideInInspector]
	public float lineLength = 2.0f;
	[HideInInspector]
	public float lineAngle = 0.0f;
	
	public bool emitOnStart = true;
	BPTimer destroyTimer;

	private Vector3 m_cachedScale;

	protected float startTime = 0;
	protected float lastCreatedParticleTime = 0;
	/// <summary>
	/// Time.time of the next due spawn, or -1 when emissionRate is zero and nothing is scheduled.
	/// </summary>
	protected float nextCreatParticleTime = 0;
	
	protected List<BPParticle> liveParticles = new List<BPParticle>();
	
	public bool EnableEndColors;
	public float Friction;
	public Vector3 forceOverLifetime;
	
	public List<BPParticle> LiveParticles {
		get {
			return liveParticles;
		}
	}
	
	// Use this for initialization
	protected virtual void Start () {
		if(Application.isPlaying)
		{
			if(objectPool == null)
			{
				GameObject pool = Instantiate<GameObject>(Resources.Load<GameObject>(ObjectPoolPrefabPath));
				pool.AddComponent<PersistThroughScenes>();
				objectPool = pool.GetComponent<VelrilixObjectPool>();
				objectPool.Initialize(BPParticlePrefabPath,100,false);
			}
			if(particleMaterialRef != null)
			{
				particleMaterial = Instantiate(particleMaterialRef);
			}
			else
			{
				particleMaterial = null;
			}
			if(emitOnStart)
			{
				StartEmitting();
			}
		}
	}
	
	/// <summary>
	/// Restarts the spawn clock. With emissionRate 10 at time 5.0, the first particle is due at
	/// 5.1.
	/// </summary>
	void InitializeTime() {
		startTime = Time.time;
	    lastCreatedParticleTime = startTime;
	    if (emissionRate != 0.0f)
	        nextCreatParticleTime = startTime + 1.0f/emissionRate;
	    else
	        nextCreatParticleTime = -1.0f;
	}
	
	// This is necessary to handle the case where GameObject.SetActive is used for activation and
	// de-activation, since we don't reset _emitting on disable.
	void OnEnable() {
		if (_emitting)
	        InitializeTime();
	}

    void OnDestroy()
    {
        this.CancelDestroyTimer();
    }

    void CancelDestroyTimer()
    {
        if (this.destroyTimer != null)
        {
            this.destroyTimer.Cancel();
        }
    }
	
	// normal processing is done in fixedUpdate driven by the game loop
	protected virtual void FixedUpdate()
	{
		UpdateAll(Time.time);
	}

	/// <summary>
	/// With reset false, particles already in flight are kept. The clock and any auto-destroy timer
	/// are reset either way.
	/// </summary>
	public void StartEmitting(bool reset = true) {
        this.CancelDestroyTimer();
        if (this.autoDestroy && !this.looping)
        {
            // The timer waits for emission duration plus max particle lifetime, so
            // the last particles finish before the object is destroyed.
            this.destroyTimer = BPTimerController.ScheduleTimer(duration + startLifetimeRange.max, ()=>{
                NotifyAndDestroy.Object(gameObject);
            });
        }

	    InitializeTime();
	    if(reset)
	    {
	    	KillParticles();
	   	}
	    _emitting = true;
	}
	
	public void StopEmitting() {
		_emitting = false;
	}
	
	/// <summary>
	/// Walks backwards because RemoveParticle removes by index.
	/// </summary>
	public void KillParticles() {
	    for (int i=liveParticles.Count-1; i>=0; i--) {
	        RemoveParticle(liveParticles[i], i);
	    }	
	}
	
	// systemTime can be a little dodgy to pass in.  Passing in Time.time will get you a false positive if you call this method
	// before Time.time is incremented (typically in the same game loop).
	// Passing in Time.time + Time.fixedDeltaTime should work though in this case.
	public void UpdateAll (float currentTime) {

	    // Handle the unlikely event that the emission value was changed from zero after system was
	    // created
	    if (emissionRate > 0 && nextCreatParticleTime == -1) {
	        InitializeTime();
	    }
	
				// Updating before spawning means particles created in this step are first moved on
				// the next step.
				UpdateParticles(currentTime);
	    if (_emitting) {
	        if (looping || (currentTime-startTime) <= duration) {
	            SpawnParticles(currentTime);
	        }
	    }
	}

	/// <summary>
	/// Spawns one particle per due slot. With the next slot at 5.1, a rate of 10 and currentTime
	/// 5.35, three particles are made and the next is due at 5.4. Each particle takes currentTime
	/// as its start time.
	/// </summary>
	private void SpawnParticles (float currentTime) {
	    while (nextCreatParticleTime != -1 && currentTime >= nextCreatParticleTime
				 && liveParticles.Count<maxParticles) {
	        DoSpawnParticle(currentTime);
	        lastCreatedParticleTime = nextCreatParticleTime;
	        if (emissionRate > 0) {
	            nextCreatParticleTime += 1.0f/emissionRate;
	        } else {
	            nextCreatParticleTime = -1;
	        }
				}
	}
	
	private void DoSpawnParticle (float currentTime) {
	    // Taken from the shared pool and parented to this system before positioning, so local
	    // start positions are relative to it.
	    BPParticle particle = objectPool.GetObject().GetComponent<BPParticle>();
	    liveParticles.Add(particle);
	    particle.startTime = currentTime;

		particle.SetSprite(particleSprite);
		particle.SetMaterial(particleMaterial);
	    
	    particle.transform.SetParent(this.transform);

	    SetParticleStartPosition(particle);
	    float scale = UnityEngine.Random.Range(startSizeRange.min, startSizeRange.max);

	    m_cachedScale.x = scale;
	    m_cachedScale.y = scale;
	    m_cachedScale.z = 1;

		particle.transform.localScale = m_cachedScale;
		particle.rotationRate = UnityEngine.Random.Range(0f,rotationRate);
		if(UnityEngine.Random.Range(0,2)>0)
		{
			particle.rotationRate *=-1;
		}
	    particle.lifetime = UnityEngine.Random.Range(startLifetimeRange.min, startLifetimeRange.max);
	
	    // -- Setup direction & velocity
	    float emissionAngle = UnityEngine.Random.Range(0, emissionArc);
	    emissionAngle = emissionAngle + emissionArcAngle;

	    // Random around cone
	    Quaternion emissionRot = Quaternion.AngleAxis(emissionAngle, Vector3.forward);
	    if (localSpace) {
	        particle.velocity = transform.localRotation * emissionRot * Vector3.up;
	    } else {
	        particle.velocity = emissionRot * Vector3.up;
	    }

	    particle.velocity *= UnityEngine.Random.Range(startSpeedRange.min, startSpeedRange.max);
	    particle.friction = Friction;
	    float angle = UnityEngine.Random.Range(startRotation.min, startRotation.max);
	    particle.transform.rotation =  Quaternion.AngleAxis(angle, Vector3.forward);
	
	    // -- Setup color and alpha
	    particle.startColor = startColors[UnityEngine.Random.Range(0,startColors.Length)];
		if(EnableEndColors)
		{
        	particle.endColor = endColors[UnityEngine.Random.Range(0,endColors.Length)];
		}
        else
        {
		    particle.endColor = particle.startColor;
        }
	
	    // Applies the curve's alpha at 0 so the first frame matches the curve before the first
	    // update.
	    Color particleColor= particle.startColor;
	    particleColor.a = alphaOverLifetime.Evaluate(0f);
	    particle.image.image.canvasRenderer.SetColor(particleColor);
	}

    public static Vector3 RotateVectorAroundPoint(Vector3 point, Vector3 pivot, Quaternion angle) {
        return angle * (point - pivot) + pivot;
    }
	
	/// <summary>
	/// Point places the particle at the system. Line picks an x within half of lineLength on each
	/// side, for example -1 to 1 for a length of 2, then turns it by lineAngle. Circle picks a
	/// radius from 0 to circleRadius and an angle from 0 to 359.
	/// </summary>
	private void SetParticleStartPosition (BPParticle particle) {
	    Vector3 origin = transform.position;

	    switch (emissionShape) {
	        case EmissionShape.Point:
	            particle.transform.position = origin;
	            break;
	        case EmissionShape.Line:
	            if (!localSpace) {
	                float x = UnityEngine.Random.Range(origin.x - lineLength * 0.5f, origin.x + lineLength * 0.5f);
					particle.transform.position = RotateVectorAroundPoint(new Vector3(x, origin.y, origin.z), origin, Quaternion.Euler(0.0f, 0.0f, lineAngle));
	            } else {
	                float x = UnityEngine.Random.Range(-lineLength * 0.5f, lineLength * 0.5f);
					particle.transform.localPosition = RotateVectorAroundPoint(new Vector3(x, 0, 0), Vector3.zero, Quaternion.Euler(0.0f, 0.0f, lineAngle));
	            }
	            break;
	        case EmissionShape.Circle:
	            Vector3 randomDirection = Vector3.up * UnityEngine.Random.Range(0f, circleRadius);
	            Quaternion randomRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 359f), Vector3.forward);
	            randomDirection = randomRotation * randomDirection;
	            if (!localSpace) {
	                particle.transform.position = origin + randomDirection;
	            } else {
	                particle.transform.localPosition = randomDirection;
	            }
	            break;
	        default:
	            break;
	    }
	}
	
	/// <summary>
	/// Backwards iteration keeps indices valid while removing. A flagged or expired particle is
	/// removed and not updated in that step.
	/// </summary>
	private void UpdateParticles(float currentTime) {
		for (int i=liveParticles.Count-1; i>=0; i--) {
			BPParticle particle = liveParticles[i];
			if (particle.killFlag || (particle.startTime + particle.lifetime < currentTime)) {
	            RemoveParticle(particle, i);
	            continue;
	        }

			DoUpdateParticle(particle, currentTime);
		}
	}
	
	/// <summary>
	/// Adds force, then applies friction as a fraction per call (0.1 keeps 90% of velocity), then
	/// moves localPosition. Subclasses add forces before calling this.
	/// </summary>
	protected virtual void DoUpdateParticle(BPParticle particle, float currentTime)
	{
	    particle.velocity += forceOverLifetime * Time.fixedDeltaTime;
	    particle.velocity *= (1.0f - particle.friction);
	
	    Vector3 position = particle.transform.localPosition;
		position += particle.velocity * Time.fixedDeltaTime;
	    particle.transform.localPosition = position;

		particle.transform.Rotate(Vector3.forward,particle.rotationRate*Time.fixedDeltaTime);

	    if(scaleRate!=0)
		{
	    	m_cachedScale.x = particle.transform.localScale.x+scaleRate*Time.fixedDeltaTime;
	    	m_cachedScale.y = particle.transform.localScale.y+scaleRate*Time.fixedDeltaTime;
	    	m_cachedScale.z = 1;

			particle.transform.localScale = m_cachedScale;
	    }

	    // Equals elapsed time over lifetime. A lifetime of 2 with 0.5 s elapsed gives 1 - 1.5/2 =
	    // 0.25.
	    float currentLifeTimePercent = 1.0f - (particle.lifetime - (currentTime-particle.startTime)) / particle.lifetime;
	    Color particleColor = Color.Lerp(particle.startColor, particle.endColor, currentLifeTimePercent);
	    particleColor.a = alphaOverLifetime.Evaluate (currentLifeTimePercent);
	    
	    particle.image.image.canvasRenderer.SetColor(particleColor);
	}

	
	/// <summary>
	/// index must be the particle's position in liveParticles. killFlag is cleared so a reused
	/// object starts unflagged.
	/// </summary>
	void RemoveParticle (BPParticle particle, int index) {
        this.liveParticles.RemoveAt(index);
        objectPool.DestroyObject(particle.gameObject);
        particle.killFlag = false;
	}
}
