/*
 * Drives a treasure chest's Animator through appear, open, close and disappear bool parameters,
 * and tallies the reward objects it has eaten. EatReward adds to the tally, opens the chest and
 * sends a particle burst from the reward toward the chest. RegurgitateRewards opens the chest and
 * sends a burst for every tallied reward toward animateOutTarget. Opening requires the appear
 * state and closing requires the open state. Completion callbacks fire on a timer set to the
 * length of the current animator state. Awake finds the Animator and calls Initialize, which plays
 * the appear animation.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Library.Animation;

public class TreasureChestController : MonoBehaviour
{
    public enum ChestState
    {
        None,
        Eating,
        Regurgitating
    };

    public enum ChestOrientation
    {
        Right,
        Left
    }

    private enum AnimationState
    {
        shouldAppear,
        shouldDisappear,
        shouldOpen,
        shouldClose
    }

    /// <summary>
    /// The last reward passed to EatReward.
    /// </summary>
    public GameObject currentTreasure;
    private ChestState chestState;
    private ChestOrientation chestOrientation;
    private AnimationState currentState;

    private Animator treasureChestAnimator;

    public Vector3 animateOutTarget { get; set; }

    public GameObject treasureChestGO;

    /// <summary>
    /// Eaten count for each reward object, keyed by the GameObject itself.
    /// </summary>
    private Dictionary<GameObject, int> chestRewards;

    private string particleSystemPrefab = "Prefabs/ParticleSystems/TreasureChestBurst";

    public void Initialize(ChestState chestState, ChestOrientation chestOrientation, RectTransform startPosition = null, Dictionary<GameObject, int> chestRewards = null)
    {

        if (chestRewards == null)
        {
            this.chestRewards = new Dictionary<GameObject, int>();
        }
        else
        {
            this.chestRewards = chestRewards;
        }

        this.chestOrientation = chestOrientation;

        // Left mirrors the anchored x, for example 120 becomes -120. Each Left call negates it
        // again, so two Left calls restore the original position.
        if (this.chestOrientation == ChestOrientation.Left)
        {
            this.GetRectTransform().anchoredPosition = new Vector2(-this.GetRectTransform().anchoredPosition.x, this.GetRectTransform().anchoredPosition.y);
        }

        BounceInChest();
    }


    void Awake()
    {
        treasureChestAnimator = GetComponentInChildren<Animator>();
        Initialize(ChestState.None, ChestOrientation.Right);
    }

    void setAnimationState(AnimationState state, System.Action completion = null)
    {
        // Clears the previous state's bool before setting the new one, so only one of the four
        // parameters is true; the parameter names are the enum member names.
        treasureChestAnimator.SetBool(currentState.ToString(), false);
        treasureChestAnimator.SetBool(state.ToString(), true);
        currentState = state;
        if (completion != null)
        {
            // Read right after setting the bool, before the Animator's next update, so the timer
            // uses the length of the state playing at that moment.
            float animationDuration = treasureChestAnimator.GetCurrentAnimatorStateInfo (0).length;
            BPTimerController.ScheduleTimer(animationDuration, () =>
            {
                 completion();
            });
        }
    }

    public void BounceInChest()
    {
        setAnimationState(AnimationState.shouldAppear, () => { treasureChestAnimator.StopPlayback(); } );
    }

    void CloseChest(bool waitForOtherItems = false, System.Action completion = null)
    {
        // Closing is skipped while eating or regurgitating, and it happens only from the open
        // state; otherwise the completion never runs.
        if (chestState != ChestState.None) return; 
        if (currentState == AnimationState.shouldOpen)
        {
            setAnimationState(AnimationState.shouldClose, completion);
        }
    }

    void OpenChest(System.Action completion = null)
    {
        // Opening works only from the appear state; from open, close or disappear the call does
        // nothing and its completion never runs.
        if (currentState == AnimationState.shouldAppear)
        {
            setAnimationState(AnimationState.shouldOpen, completion);
        }
    }

    public void BounceOutChest()
    {
        // Already disappearing, so nothing is done.
        if (currentState == AnimationState.shouldDisappear) return;
        // In the open state the chest closes through CloseChest, so disappear follows only if
        // CloseChest's checks pass. Otherwise close is set directly and disappear follows after
        // that state's timer.
        if (treasureChestAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("TreasureChestOpen"))
        {
            CloseChest(false, () => { setAnimationState(AnimationState.shouldDisappear); });
        }
        else
        {
            setAnimationState(AnimationState.shouldClose, () => { setAnimationState(AnimationState.shouldDisappear); });
        }
    }

    public void EatReward(GameObject rewardGO, int rewardQuantity = 1)
    {
        if (chestState != ChestState.Eating)
        {
            chestState = ChestState.Eating;
        }

        // Repeated rewards add up: eating the same object with quantities 2 and then 3 leaves 5.
        if (chestRewards.ContainsKey(rewardGO))
        {
            chestRewards[rewardGO] += rewardQuantity;
        }
        else
        {
            chestRewards.Add(rewardGO, rewardQuantity);
        }
        currentTreasure = rewardGO;

        // Without an Animator the reward is tallied, but no animation or particle plays.
        if (treasureChestAnimator != null)
        {
            OpenChest(() =>
                {
                    // One particle per eat, whatever rewardQuantity is.
                    AnimateChestParticle(rewardGO, 1, rewardGO.transform.position, gameObject.transform.position, () =>
                    {
                        // Returning to None first lets CloseChest act.
                        chestState = ChestState.None;
                        CloseChest(true);
                    });
                });
        }
    }




    private void AnimateChestParticle(GameObject particle, int particleCount, Vector3 startingPos, Vector3 endingPos, System.Action onComplete = null)
    {
        // A particleCount of 0 skips the burst, and onComplete is then not called.
        if (particleSystemPrefab != null && particleCount > 0)
        {
            GameObject particleWellObject = (GameObject)GameObject.Instantiate(Resources.Load(particleSystemPrefab));

            particleWellObject.transform.SetParent(this.GetRectTransform());

            particleWellObject.transform.position = startingPos;

            BPParticleWell bpparticleWell = particleWellObject.GetComponent<BPParticleWell>();
            bpparticleWell.maxParticles = particleCount;

            // The reward object needs a SpriteRenderer; its sprite becomes the particle sprite.
            bpparticleWell.particleSprite = particle.GetComponent<SpriteRenderer>().sprite;

            Vector3 target = endingPos;
            bpparticleWell.SetTarget(target);

            // onComplete runs right after the burst is set up, not when the particles arrive.
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    public void RegurgitateRewards(float delay = 0f)
    {
        if (chestState != ChestState.Regurgitating)
        {
            chestState = ChestState.Regurgitating;
        }

        if (treasureChestAnimator != null)
        {
            OpenChest(() =>
                {
                    // One burst per distinct reward, sized by its tallied count; the tally is not
                    // cleared here.
                    foreach (var reward in chestRewards)
                    {
                        AnimateChestParticle(reward.Key, reward.Value, gameObject.transform.position, animateOutTarget);
                    }

                });
        }
    }
}
