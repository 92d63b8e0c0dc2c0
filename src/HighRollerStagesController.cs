/*
 * Adds a high-roller visual layer to the stage controller. InitializeVisuals must create that
 * layer before any transition, because every transition and hide method calls into it. An animated
 * transition-in shows the visuals at once. When the base transition finishes, it builds
 * spotlights, raises OnTransitionInComplete and may open a one-time tips window. A quick
 * transition-in shows the visuals without animation and builds spotlights directly.
 */
using UnityEngine;
using Bingo.ReferenceData;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class HighRollerStagesController : StagesController {

    public GameObject highRollerVisualControllerPrefab;
    private HighRollerVisualController hrVisualController;
    public UnityEvent OnTransitionInComplete = new UnityEvent();
    bool HasSpotlights;

    public void InitializeVisuals(Transform _parent)
    {
        this.hrVisualController = Instantiate(this.highRollerVisualControllerPrefab).GetComponent<HighRollerVisualController>();
        this.hrVisualController.transform.SetParent(_parent, false);

    }

    public override void TransitionIn(Action onComplete)
    {
        // Wait until transition is complete before spawning the light
        base.TransitionIn(new Action(() => { 
            this.transitionInComplete(); 
            if(onComplete != null)
            {
                onComplete();
            }
        }));
        

        this.hrVisualController.Show();
    }

    public override void QuickTransitionIn()
    {
        base.QuickTransitionIn();
        this.hrVisualController.Show(false);
        this.hrVisualController.QuickShowSpotlights(this.stageViews, this.gameObject);
    }

    /// <summary>
    /// Re-adds the lobby transition listeners only when spotlights came from the quick path, which
    /// does not add them itself.
    /// </summary>
    public void RestoreTransitionEvents()
    {
        if (this.hrVisualController.WasQuickInit)
        {
            this.hrVisualController.AddTransitionEventListeners();
        }
    }

    /// <summary>
    /// HasSpotlights makes spotlight creation, the event and the tips check happen once per
    /// controller, however many transitions complete.
    /// </summary>
    void transitionInComplete()
    {
        if(HasSpotlights)
        {
            return;
        }

        this.hrVisualController.InitSpotlights(this.stageViews, this.gameObject);
        HasSpotlights = true;
        OnTransitionInComplete.Invoke();

        //Show a 'How to Play popup on Highroller. just like Gone Fishing Stage views.
        string firstTimePlayedKey = "shown_first_time_on_lobby_popup_" + lobbyKey;
        // The tips window opens only when the per-lobby key is still 0 and the network is
        // available. The key is then set to 1 and saved, so it does not open again.
        if (PlayerPrefs.GetInt(firstTimePlayedKey, 0) == 0 && BingoPop.Get().m_networkStatus.IsNetworkAvailable())
        {
            URLWindowController urlWindow = WindowController.InstantiateWindowController(URLWindowController.prefab, -1, WindowView.WindowTheme.Unset) as URLWindowController;
            urlWindow.Setup("https://assets.example/public/tips.jpg");
            urlWindow.Show();
            PlayerPrefs.SetInt(firstTimePlayedKey, 1);
            PlayerPrefs.Save();
        }
    }

    public void TransitionOut(System.Action _completion)
    {
        transitionView.TransitionOut(_completion);
        this.hrVisualController.Hide();
    }

    /// <summary>
    /// Hides only the visual layer; no stage transition view is played.
    /// </summary>
    public void QuickTransitionOut()
    {
        this.hrVisualController.Hide();
    }
}
