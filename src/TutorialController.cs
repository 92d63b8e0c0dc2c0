/*
 * Tracks which tutorial steps a player has finished by storing each as a "true" trait on the
 * inventory's "tutorial_states" metadata item, keyed by the step's integer value. Every inventory
 * refresh calls OnDataUpdated, which re-reads that item, auto-completes steps by XP and level
 * thresholds, and moves traits saved under older name keys to integer keys. Views query
 * IsTutorialStepComplete, spawn pointer arrows per step through InstantiateArrow, and call
 * CompleteTutorialStep, which sends analytics, removes that step's arrows and writes the trait.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Events.Collections;
using BPWebServiceShared;
using Bingo.ReferenceData;

public class TutorialController : VelrilixController
{
    /// <summary>
    /// Keeps the inventory controller that OnDataUpdated reads the tutorial item, XP and level
    /// from; the tutorial item itself is not fetched until the first data update.
    /// </summary>
    public TutorialController(BPInventoryController inventory)
    {
        m_inventory = inventory;
    }

    public string tutorialStageKey = "stage1";

    BPInventoryController m_inventory;

    /// <summary>
    /// Resources paths; both prefabs are loaded with Resources.Load on every call rather than
    /// cached.
    /// </summary>
    private const string arrowPrefab = "Prefabs/Tutorial/TutorialPointerView";
    private const string welcomeTutorialPrefab = "Animations/Tutorial/finishedTutorialAnimation";

    //Convert to an enum string to integer map
    public enum TutorialStep
    {
        // defaults to 0
        JakesShakesTutorial,
        /// <summary>
        /// Values follow declaration order, so JakesShakesTutorial is 0, IncreasedHighStakesBet 1,
        /// up to ClickedFarmPlot at 5; these integers are the saved trait keys, so reordering or
        /// inserting members changes which stored trait a step reads.
        /// </summary>
        IncreasedHighStakesBet,
        ClickedPowerupCardArrow,
        HighRollerLobby,
        ClickedBottomIconStage,
        ClickedFarmPlot,
        // Names the lobby, offer and summary views use for the first (Jake's Shakes) round, as the
        // saved-state conversion below maps "SawWelcomeMessage".
        SawWelcomeMessage = JakesShakesTutorial,
        /// <summary>
        /// A third name for value 0, so completing or checking any of these three names touches the
        /// same saved step.
        /// </summary>
        ClickedJakesShakes = JakesShakesTutorial
    }

    /// <summary>
    /// Arrows spawned per step, so RemoveArrows can tear down every arrow of a step in one call; a
    /// step has no entry until its first arrow.
    /// </summary>
    public Dictionary<TutorialStep, List<GameObject>> m_activeTutorialArrows = new Dictionary<TutorialStep, List<GameObject>>();

    /// <summary>
    /// Null until the first OnDataUpdated; while null, every step reads as complete and
    /// CompleteTutorialStep does nothing.
    /// </summary>
    private MetadataItem tutorialStateItem;

    //Called by Inventory system whenever it gets updated
    public override void OnDataUpdated()
    {
        // Re-fetched on every data update so later reads and writes go to the item the inventory
        // currently holds.
        tutorialStateItem = m_inventory.GetItem<MetadataItem>("tutorial_states");

        // Players past 100 XP or level 5 are treated as having done the matching tutorial; repeat
        // calls cost nothing because CompleteTutorialStep skips steps already marked.
        if(m_inventory.Xp > 100)
        {
            SetMainTutorialComplete();
        }
        if (m_inventory.Level > 5)
        {
            SetHighRollersTutorialComplete();
        }

        // Runs on every update, after the threshold checks; once the old keys are cleared it finds
        // nothing to move.
        FixBadEnumStringsToIntegerMaps();
        base.OnDataUpdated();
    }

    //HACK: This could be done as a db script, but it's staying in the client because once all clients have been updated, it won't hurt anything
    private void FixBadEnumStringsToIntegerMaps()
    {
        //Don't do anything if the inventory hasn't loaded tutorials yet
        if (tutorialStateItem == null)
        {
            Debug.LogError("No tutorial state item tracker");
            return;
        }
        // Maps each legacy name key to its step; the old "ClickedLobbySwitch" name becomes
        // HighRollerLobby. Example: a stored "ClickedLobbySwitch" = "true" is rewritten as "3" =
        // "true" and the old key is set to null.
        Dictionary<string, TutorialStep> conversion = new Dictionary<string, TutorialStep>();
        conversion.Add("SawWelcomeMessage", TutorialStep.JakesShakesTutorial);
        conversion.Add("IncreasedHighStakesBet", TutorialStep.IncreasedHighStakesBet);
        conversion.Add("ClickedPowerupCardArrow", TutorialStep.ClickedPowerupCardArrow);
        conversion.Add("ClickedLobbySwitch", TutorialStep.HighRollerLobby);
        conversion.Add("ClickedBottomIconStage", TutorialStep.ClickedBottomIconStage);
        conversion.Add("ClickedFarmPlot", TutorialStep.ClickedFarmPlot);

        foreach (string key in conversion.Keys)
        {
            //Get old value
            string trait = this.tutorialStateItem.GetTraitString(key);
            // Only keys holding a value are moved, so a missing or already-cleared legacy trait
            // leaves the integer-key value untouched.
            if (!string.IsNullOrEmpty(trait))
            {
                //Convert to new key
                tutorialStateItem.SetItemTrait(((int)conversion[key]).ToString(), trait);

                //Clear old traits not a string
                tutorialStateItem.SetItemTrait(key, null);
            }
        }
    }

    /// <summary>
    /// Both helpers route through CompleteTutorialStep, so they share its no-op when the item is
    /// missing or the step is already done.
    /// </summary>
    public void SetMainTutorialComplete()
    {
        CompleteTutorialStep(TutorialStep.JakesShakesTutorial);
    }
    public void SetHighRollersTutorialComplete()
    {
        CompleteTutorialStep(TutorialStep.HighRollerLobby);
    }

    //Should lock actions like visit accounts, visit help pages
    public bool ShouldLockActionsOnLobbyScreen()
    {
        // Actions lock while the first step is unfinished, or while HighRollerLobby is unfinished
        // and that lobby's unlock stage is already open; with no such stage only the first step
        // counts.
        var nextUnlockStage = BingoPop.Get().stages.GetUnlockStageForLobbyKey(RDStage.LobbyKey.HighRollerLobby);
        if (nextUnlockStage != null)
        {
            return !IsTutorialStepComplete(TutorialStep.JakesShakesTutorial)
                || ((!IsTutorialStepComplete(TutorialStep.HighRollerLobby) && nextUnlockStage.IsStageUnlocked()));
        }
        return !IsTutorialStepComplete(TutorialStep.JakesShakesTutorial);
    }

    public GameObject InstantiateArrow(TutorialStep tutorialStep, float rotX = 0f, float rotY = 0f, float rotZ = 0f)
    {
        // Spawns at the world origin with the given Euler rotation; callers position and parent
        // it.
        GameObject newArrow = GameObject.Instantiate(Resources.Load<GameObject>(arrowPrefab), Vector3.zero, Quaternion.Euler(rotX, rotY, rotZ));
        // A step can own several arrows; each call appends one to that step's list.
        if (!m_activeTutorialArrows.ContainsKey(tutorialStep))
        {
            m_activeTutorialArrows.Add(tutorialStep, new List<GameObject>());
        }
        m_activeTutorialArrows[tutorialStep].Add(newArrow);
        return newArrow;
    }

    //Destroys the arrows
    public void RemoveArrows(TutorialStep tutorialStep)
    {
        if (m_activeTutorialArrows.ContainsKey(tutorialStep))
        {
            foreach (var arrow in m_activeTutorialArrows[tutorialStep])
            {
                // The exit flag is set only on arrows active in the hierarchy; every tracked arrow
                // is then destroyed and the step's entry removed, so a later InstantiateArrow
                // starts a fresh list.
                if (arrow.activeInHierarchy)
                {
                    arrow.GetComponentInChildren<Animator>().SetBool("exit", true);
                }
                UnityEngine.Object.Destroy(arrow);
            }
            m_activeTutorialArrows.Remove(tutorialStep);
        }
    }

    public void RemoveSpecificArrow(TutorialStep tutorialStep, GameObject arrow)
    {
        // Plays the exit trigger when an animator exists and drops the arrow from its step's list
        // without destroying it, so RemoveArrows no longer reaches it afterwards.
        var animator = arrow.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("exit");
        }
        if (m_activeTutorialArrows.ContainsKey(tutorialStep))
        {
            m_activeTutorialArrows[tutorialStep].Remove(arrow);
        }
    }

    public void ShowTutorialCompletedPopup()
    {
        // Marks the first step complete before building the dialog; this is a no-op when it
        // already was.
        SetMainTutorialComplete();

        // The dialog shows a Resources-loaded animation as its content and closes itself on
        // confirm.
        var view = (WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab)) as GenericWindowView;
        var animObject = GameObject.Instantiate(Resources.Load<GameObject>(welcomeTutorialPrefab));
        view.Setup("Congratulations on your first game!\nHave fun and GOOD LUCK!", string.Empty, true, "BP#Awesome", null, null, null);
        view.SetContent(animObject);
        view.SetTitle("BP#CONGRATULATIONS!");
        view.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
        view.SetAutoCloseOnConfirm(true);
        view.Show();
    }

    public void ShowFinishTutorialPopup()
    {
        var view = (WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab)) as GenericWindowView;
        string message;
        string spriteAddress;
        //They need to do the first tutorial round before exploring
        if (!IsTutorialStepComplete(TutorialStep.JakesShakesTutorial))
        {
            message = "BP#Please play a round on Jake's Shakes\nbefore exploring Bingo Pop!";
            spriteAddress = "Sprites/Lobby/StageBubbles/stage1Bubble";
        }
        //They need to do the high roller tutorial round before exploring
        else
        {
            message = "Please try the High Roller lobby before exploring Bingo Pop!";
            spriteAddress = "Sprites/Lobby/StageBubbles/stage17HighRollerBubble";
        }

        view.Setup(message, spriteAddress, false, "BP#Ok", null, null, null, true);
        
        // Moves the icon 0.15 units down in local space and resets its scale to 1 after Setup has
        // placed it.
        var position = view.iconImage.transform.localPosition;
        view.iconImage.transform.localPosition = new Vector3(position.x, position.y - 0.15f, position.z);
        view.iconImage.transform.localScale = new Vector3(1, 1, 1);
        view.SetAutoCloseOnConfirm(true);

        view.Show();
    }

    public bool IsTutorialStepComplete(TutorialStep tutorialStep)
    {
        if (this.tutorialStateItem == null)
        {
            BPLog.LogError("Tutorial State tracking item not available.");
            // better to say Yes it's complete - if something goes wrong with the inventory, don't lock user out of the whole game
            return true;
        }

        // Traits are keyed by the step's integer as text, e.g. HighRollerLobby reads key "3". An
        // empty value means not done, "true" or "True" means done, "false" means not done, and an
        // unparsable value such as "yes" counts as done.
        var traitValue = this.tutorialStateItem.GetTraitString(((int)tutorialStep).ToString());
        if (string.IsNullOrEmpty(traitValue))
        {
            return false;	// duh
        }

        bool completed = false;
        if (!Boolean.TryParse(traitValue, out completed))
        {
            // no value str, or unable to parse
            return true;
        }

        return completed;
    }

    /// <summary>
    /// Same result as IsTutorialStepComplete under another name.
    /// </summary>
    public bool GetIsTutorialStepComplete(TutorialStep tutorialStep)
    {
        return IsTutorialStepComplete(tutorialStep);
    }

    /// <summary>
    /// Same behavior as RemoveSpecificArrow under another name.
    /// </summary>
    public void RemoveArrow(TutorialStep tutorialStep, GameObject arrow)
    {
        RemoveSpecificArrow(tutorialStep, arrow);
    }

    public void CompleteTutorialStep(TutorialStep tutorialStep)
    {
        if (tutorialStateItem == null)
        {
            return;
        }

        // Checking first keeps repeated calls from resending analytics or re-running arrow
        // removal.
        if (IsTutorialStepComplete(tutorialStep))
        {
            return;
        }

        // Only the first step fires the external completion events.
        if (tutorialStep == TutorialStep.JakesShakesTutorial)
        {
            LogTutorialCompleted();

            //Send Facebook Event
            BingoPop.LogFBEvent("fb_mobile_tutorial_completion");
        }

        RemoveArrows(tutorialStep);
        BingoPop.Get().analytics.SendLegacyLog("ftue", tutorialStep.ToString());

        // Written last, after analytics and arrow cleanup; "true" is the value
        // IsTutorialStepComplete parses as done.
        tutorialStateItem.SetItemTrait(((int)tutorialStep).ToString(), "true");
    }

    //Log tutorial completion
    private void LogTutorialCompleted()
    {
        // Sent only when the network reports available, and any exception from the send is logged
        // and swallowed so CompleteTutorialStep still records the step.
        if (BingoPop.Get().m_networkStatus.IsNetworkAvailable())
        {
            try
            {
                BingoPop.Get().m_adjust.SendAdjustEvent(AdjustSessionTracker.eventTokenCompleteTutorial);
            }
            catch (Exception e)
            {
                BPLog.LogError("LogTutorialCompleted: " + e.Message);
            }
        }
    }
}
