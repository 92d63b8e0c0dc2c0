using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Velrilix.Core;

/// <summary>
/// The main view for any wallet based animations to occur.
/// Animates and Ticks up the value of the wallets
/// </summary>
public class RewardWalletView : WindowController
{
    /// <summary>
    /// data structure for a queued reward to be put on screen
    /// </summary>
    private struct AnimationData
    {
        public string ItemType;
        public int Amount;
        public Vector3 Location;
        public string EventName;
        public string SourceSink;
        public System.Action OnComplete;
    }

    /// <summary>
    /// the location of where the coins should animate towards in the UI
    /// </summary>
    public Transform CoinsTarget;
    public Transform CherryTarget;
    public Transform XPTarget;

    /// <summary>
    /// a simple array of various UI groups that animate in/out and flash when a reward animates in.
    /// just a convenient way to group up relevant UI items
    /// </summary>
    public TransitionView[] TransitionViews;

    /// <summary>
    /// the particle visual   
    /// </summary>
    private const string walletParticlePrefab     = "Prefabs/GameView/RewardWallet/WalletParticles";

    /// <summary>
    /// location of the icons to show at the target location when a reward animates to the wallet
    /// </summary>
    private const string CherryIconSprite = "Assets/Bundles/Auto/Sprites/Global/Currency/Cherry.png";
    private const string CoinIconSprite   = "Assets/Bundles/Auto/Sprites/Global/Currency/Coin.png";
    private const string XPIconSprite     = "Assets/Bundles/Auto/Sprites/Global/Currency/XP.png";
    
    /// <summary>
    /// the duration of each reward item
    /// </summary>
    private const float ANIMATIONDURATION = 1;

	/// <summary>
    /// This is the time to wait after all the animations are completed before closing the RewardWallet.
    /// </summary>
	private const float COMPLETEDELAY = 0.5f;
	private const int MAXPARTICLES = 100;


    /// <summary>
    /// Flag to speed speed up the animations of all the rewards
    /// </summary>
    private bool SkipAnimations = false;
      
    /// <summary>
    /// called when this view is hidden, allows external sources to react to the hiding event
    /// </summary>
    public UnityEvent OnViewHide = new UnityEvent();

    /// <summary>
    /// Queue to hold the reward animation sequence 
    /// </summary>
    private Queue<AnimationData> AnimationQueue = new Queue<AnimationData>();

    /// <summary>
    /// flag tracking whether the wallet view is currently hidden.
    /// </summary>
    private bool amHidden = true;
    /// <summary>
    /// If added before first available frame ForceOpen timeout will begin when the gameObject is set active
    /// </summary>
    private float StartupTimeout = 0f;
    public bool ForcedOpen = false;
    /// <summary>
    /// incremented whenever the forced-open timeout is replaced, so older timers no longer close it
    /// </summary>
    private int forceTimerGeneration = 0;

    /// <summary>
    /// Opens a transparent window with transitions. Only this window can finish the wallet open transition of rewards
    /// </summary>
    /// <param name="windowViewGenericPrefab">windowViewGenericPrefab</param>
    public static RewardWalletView InstantiateRewardWindowView(string windowViewGenericPrefab = "Prefabs/GameView/RewardWallet/WalletView")
    {
        RewardWalletView win = (RewardWalletView)(object)WindowController.InstantiateWindowController(windowViewGenericPrefab);
        win.Setup();
             
        return win;
    }

    /// <summary>
    /// called to setup this window in its prefab state before invoking base.setup()
    /// </summary>
    public override void Setup()
    {
        // Sound events are disabled for this window, presumably so the transparent wallet overlay
        // stays silent when opened and closed.
        bDisableSoundEvents = true;

        //reset the skip status to false
        SkipAnimations = false;

        //setup the base window so it has the HideListner etc.
        base.Setup();
    }

    /// <summary>
    /// Runs animations to show one type of currency value changing
    /// </summary>
    /// <param name="itemType">The type of item</param>
    /// <param name="amount">The amount to show the value changing</param>
    /// <param name="location">Where the reward animation should start from</param>
    /// <param name="event_name">The Ad Brix logging event name</param>
    /// <param name="source_sink">The Ad Brix source for currency</param>
    /// <param name="alreadyApplied">If true, the value was already applied so we dont need to apply it again when we animate - meant for purchases etc where we already have the currency were adding</param>
    /// <param name="onComplete">A function to callback when the animation finishes</param>
    public void AddAnimation(string itemType, int amount, Vector3 location, string event_name, string source_sink, bool alreadyApplied, System.Action onComplete)
    {
        AnimationData an;
        an.OnComplete = onComplete;
        an.Amount = amount;
        an.ItemType = itemType;
        an.Location = location;
        an.EventName = event_name;
        an.SourceSink = source_sink;

        // Rewards are queued, not played at once; they animate one at a time in enqueue order.
        AnimationQueue.Enqueue(an);
        
        // Only the first reward opens the view; later rewards join the queue of the run already in
        // progress.
        if (amHidden)
            Show();
    }

    /// <summary>
    /// called from unity when this gameObject is set to active
    /// </summary>
    void OnEnable()
    {
        // Every activation restarts the transition-in and the queue processing, so enabling the
        // object is what begins animating.
        VelrilixSubroutineController.StartCoroutine(WaitThenStart());
    }

    public override void Hide(float delay = 0)
    {
        base.Hide(delay);
    }
    public override void Show()
    {
        // Cleared before showing so any AddAnimation during the show does not call Show again.
        amHidden = false;
        base.Show();
    }

	public void ForceOpen(float _timeout)
	{
		ForcedOpen = true;
		// A timeout of zero keeps the view forced open until StopForcedOpen is called.
		if (_timeout != 0)
		{
            if (isActiveAndEnabled)
            {
                VelrilixSubroutineController.StartCoroutine(TimedOutForceClose(_timeout));
            }
            else
            {
                // An inactive object cannot run the timer yet, so the timeout is stored and
                // started by WaitThenStart once enabled.
                StartupTimeout = _timeout;
            }
		}
	}

    public void SetForcedTimeout(float _timeout)
    {
        // StopCoroutine by name only affects coroutines started on this behaviour, while the timer
        // runs on VelrilixSubroutineController.
        StopCoroutine("TimedOutForceClose");
        forceTimerGeneration++;
        VelrilixSubroutineController.StartCoroutine(TimedOutForceClose(_timeout));
    }

    public void StopForcedOpen()
    {
        ForcedOpen = false;
    }

    IEnumerator TimedOutForceClose(float _duration)
    {
        int generation = forceTimerGeneration;
        VelrilixDelay delay = new VelrilixDelay(_duration);
        while (delay.Run())
            yield return null;
        if (generation == forceTimerGeneration)
            StopForcedOpen();
    }

    /// <summary>
    /// skips over the animations
    /// </summary>
    public void FastTrack()
    {
        SkipAnimations = true;
    }
        
    /// <summary>
    /// looks at the queued rewards and animates them 1 by 1 calling a method to add to the player's wallet and call back
    /// </summary>
    private void ProcessAnimations()
    {
        //if we decided to skip
        if (SkipAnimations)
        {
			// Skipping drains the whole queue and runs each callback at once, so wallet updates
			// tied to the callbacks still happen without particles.
			while (AnimationQueue.Count > 0)
			{
                AnimationData data = AnimationQueue.Dequeue();
                if (data.OnComplete != null)
                {
                    data.OnComplete();
                }
			}

			// wait a delay before closing
            VelrilixSubroutineController.StartCoroutine(ClosePanel());

            //reset the skip
            SkipAnimations = false;
        } 
        else if (AnimationQueue.Count > 0) //-- keep animating any queued animations
        {
            // One item per call; WaitForAnimate calls back in after ANIMATIONDURATION to take the
            // next, forming the sequential chain.
            ParseAnimation(AnimationQueue.Dequeue());
        }
        else //-- theres no data left in the queue to animae, lets close it
        {
			// wait a delay before closing
            VelrilixSubroutineController.StartCoroutine(ClosePanel());
        }
    }

    /// <summary>
    /// on outro of the transition views are complete
    /// </summary>
    private void OnOutroComplete()
    {        
        //once its closed, hide it
        Hide();
    }

    /// <summary>
    /// animates an individual reward
    /// </summary>
    /// <param name="data">the animation data</param>
    private void ParseAnimation(AnimationData data)
    {
        // tell the view what to do.
        switch (data.ItemType)
        {
            // Item types other than "tokens", "cash" and "xp" show no particles but still wait the
            // full duration and run their callback.
            case "tokens":
                StartParticles(data.Location, CherryTarget, data.Amount, CherryIconSprite);
                break;
            case "cash":
                StartParticles(data.Location, CoinsTarget, data.Amount, CoinIconSprite);
                break;
            case "xp":
                StartParticles(data.Location, XPTarget, data.Amount, XPIconSprite);
                break;
        }
        
        VelrilixSubroutineController.StartCoroutine(WaitForAnimate(data));
    }

    /// <summary>
    /// instantiates a particle well effect that will animate a certain amount of particles across
    /// </summary>
    /// <param name="_source">starting point coming from the reward source</param>
    /// <param name="_target">ending point going towards the reward wallet</param>
    /// <param name="_amount">how many particles will be flying</param>
    /// <param name="_spritepath">the particle type we should instantiate</param>
    private void StartParticles(Vector3 _source, Transform _target, double _amount, string _spritepath)
    {
        //load the reward sprite and then instantiate particles of that sprite type
        BingoPop.Get().Resources.LoadSprite(_spritepath, (success, sprite) =>
        {
            // Particles are created inside the sprite-load callback, so they appear only after the
            // icon has loaded.
            BPParticleWell wellParticles = Instantiate(Resources.Load(walletParticlePrefab) as GameObject).GetComponent<BPParticleWell>();
            wellParticles.transform.SetParent(transform, false);
            wellParticles.transform.position = _source;
            // The particle count is capped, e.g. 5000 coins show 100 particles while 30 coins show
            // 30.
            wellParticles.maxParticles = Mathf.Min((int)_amount, MAXPARTICLES);
			wellParticles.particleSprite = sprite;
            wellParticles.SetTarget(_target.position);
        });
    }

    /// <summary>
    /// A quick wait before processing rewards
    /// </summary>
    IEnumerator WaitThenStart()
    {
        foreach (TransitionView tw in TransitionViews)
            tw.TransitionIn(true, null);

        //wait a bit to process the animations
        VelrilixDelay delay = new VelrilixDelay(.1f);
        while (delay.Run())
            yield return null;

        // A timeout stored by ForceOpen while inactive starts here, then is cleared so a later
        // enable does not start it again.
        if (StartupTimeout != 0f)
        {
            VelrilixSubroutineController.StartCoroutine(TimedOutForceClose(StartupTimeout));
            StartupTimeout = 0f;
        }

        //process the reward animations
        ProcessAnimations();
    }

    /// <summary>
    /// waits for a timer then runs the callback and process animations again
    /// </summary>
    /// <param name="data">the animation data whose callback is run once the wait is over</param>
    private IEnumerator WaitForAnimate(AnimationData data)
    {
        //wait for the animation to take place
        VelrilixDelay delay = new VelrilixDelay(ANIMATIONDURATION);
        while (delay.Run())
            yield return null;

        //perform the callback
        if (data.OnComplete != null)
            data.OnComplete();

        //process the next animation
        ProcessAnimations();
    }

    /// <summary>
    /// waits for a short delay (for the last animation to finish) then performs the transition outro
    /// </summary>
    private IEnumerator ClosePanel()
    {
        // While forced open the panel stays up and resumes processing as soon as new rewards are
        // queued instead of closing.
        while (ForcedOpen)
        {
            if (AnimationQueue.Count > 0)
            {
                ProcessAnimations();
                yield break;
            }

            yield return null;
        }

        // wait a delay before closing
        VelrilixDelay delay = new VelrilixDelay(COMPLETEDELAY);
        while (delay.Run())
            yield return null;

        if (AnimationQueue.Count > 0)
        {
            ProcessAnimations();
            yield break;
        }

        // Close the view
        for (int i = 0; i < TransitionViews.Length; i++)
        {
            // Only the first transition view reports outro completion, so Hide runs once;
            // TransitionViews must contain at least one entry for the view to hide.
            if (i == 0)
            {
                TransitionViews[i].TransitionOut(OnOutroComplete);
            }
            else
            {
                TransitionViews[i].TransitionOut(null);
            }

        }

        //if external sources set up listeners, invoke them
        OnViewHide.Invoke();

        //we are now hidden
        amHidden = true;
    }
}
