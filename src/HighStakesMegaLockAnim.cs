/*
 * Toggles a lock animation and its particle bursts between a shown lock and a released one.
 * SetEnabled(false) sets the lock's Shown parameter; SetEnabled(true) clears it and, on a change
 * from disabled, starts the child particle systems. The requested state is stored either way. One
 * frame after Start, the stored state is reapplied without particles.
 */
using System.Collections;
using UnityEngine;
using Velrilix.Core;

[RequireComponent(typeof(BPParticleSystem))]
[RequireComponent(typeof(Animator))]
public class HighStakesMegaLockAnim : MonoBehaviour
{
    public Animator[] Bursts;
    public GameObject ParticleParent;
    Animator LockAnim;
    bool queuedEnabledState;
    BPParticleSystem[] Particles;
    /// <summary>
    /// Guards the one-time lookup of the Animator and the particle systems.
    /// </summary>
    bool bCrapInitializer = false;

    void Awake()
    {
        this.pooptyInternalSetup();
    }

    /// <summary>
    /// Runs once, whether Awake or an earlier SetEnabled call reaches it first, so SetEnabled works
    /// even before Awake.
    /// </summary>
    void pooptyInternalSetup()
    {
        if (bCrapInitializer)
        {
            return;
        }

        bCrapInitializer =true;

        LockAnim = GetComponent<Animator>();
        Particles = ParticleParent.GetComponentsInChildren<BPParticleSystem>();
    }

    void Start()
    {
        VelrilixSubroutineController.StartCoroutine(WaitAFrame());
    }

    public bool GetCurrentState()
    {
        return queuedEnabledState;
    }

    public void SetEnabled(bool isEnabled, bool withParticles = true)
    {
        this.pooptyInternalSetup();

        if (isEnabled == false)
        {
            LockAnim.SetBool("Shown",true);

            // The Burst parameters change only when withParticles is true; the delayed reapply
            // leaves them as they are.
            if (withParticles)
            {
                foreach (Animator ParticleAnim in Bursts)
                {
                    ParticleAnim.SetBool("Burst", false);
                }
            }
        }
        else if (isEnabled == true)
        {
            LockAnim.SetBool("Shown", false);

            if (withParticles)
            {
                foreach (Animator ParticleAnim in Bursts)
                {
                    ParticleAnim.SetBool("Burst", true);
                }
            }

            // Particles start only on a change from disabled to enabled; e.g. two SetEnabled(true)
            // calls in a row emit once.
            if (isEnabled != queuedEnabledState && withParticles)
            {
                foreach(BPParticleSystem Particle in Particles)
                {
                    Particle.StartEmitting(true);
                }
            }
        }
        queuedEnabledState = isEnabled;
    }

    IEnumerator WaitAFrame()
    {
        // Waiting a frame lets any SetEnabled call made during the first frame set the stored
        // state before it is reapplied.
        yield return null;
        SetEnabled(queuedEnabledState, false);
    }
}
