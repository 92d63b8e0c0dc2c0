/*
 * While enabled, keeps a scheduled timer whose callback starts the cherry particle system
 * emitting, and cancels that timer when the component is disabled or destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectButtonWiggleView : MonoBehaviour {
    public BPParticleSystem cherryParticleSystem;

    BPTimer wiggleTimer;


    void OnEnable()
    {
        wiggleTimer = BPTimerController.ScheduleTimer(3, () =>
        {
            cherryParticleSystem.StartEmitting(true);
        }, 3);
    }
    void OnDisable()
    {
        if(wiggleTimer != null)
            wiggleTimer.Cancel();
    }
    void OnDestroy()
    {
        if(wiggleTimer != null)
            wiggleTimer.Cancel();
    }
}
