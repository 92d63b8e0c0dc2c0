/*
 * Holds the high-roller backdrop and spotlight layer. Show and Hide play its transition views, and
 * Hide destroys this object once the first view finishes. One spotlight is built per stage view
 * and placed at that stage's anchored position inside a container aligned to the stages' parent.
 * InitSpotlights also subscribes the foreground to lobby transition events. QuickShowSpotlights
 * does not subscribe and instead activates the container. WasQuickInit reports the quick path so
 * listeners can be added later, and OnDestroy removes them.
 */
using System.Collections.Generic;
using UnityEngine;

public class HighRollerVisualController : MonoBehaviour 
{
    [Header("Placement")]
    public Vector2 SpotlightOffset;

    [Header("Project References")]
    public GameObject SpotlightPrefab;

    [Header("Local References")]
    public TransitionView[] transitionViews;
    public GameObject Foreground;
    public GameObject BackGround;

    public GameObject SpotlightContainer;
    
    private GameObject touch;
    private bool initedSpotlights;
    private bool quickShow;

    public bool WasQuickInit { get { return initedSpotlights && quickShow; } }

    public void InitSpotlights(List<StageView> stages, GameObject touchScreen)
    {

        // With no stages the container keeps its position and the loop builds nothing.
        if (stages.Count >= 1)
        {
            // The container takes the anchored position of the stages' parent, so each spotlight
            // can copy its stage's anchored position directly.
            touch = stages[0].transform.parent.gameObject;
            SpotlightContainer.GetRectTransform().anchoredPosition = touch.GetRectTransform().anchoredPosition;
        }

        for (int i = 0; i < stages.Count; i++)
        {
            var light = (GameObject)Instantiate(this.SpotlightPrefab);
            light.GetRectTransform().SetParent(this.SpotlightContainer.transform, false);
            Vector2 pos = stages[i].GetRectTransform().anchoredPosition;
            light.GetRectTransform().anchoredPosition = pos;
            light.GetComponent<HighRollerSpotlight>().Initialize(stages[i]);
        }
        AddTransitionEventListeners();
        initedSpotlights = true;
        quickShow = false;
    }

    public void AddTransitionEventListeners()
    {
        BingoPop.Get().lobbyController.lobbySceneController.OnLobbyTransitionIn.AddListener(ShowForeground);
        BingoPop.Get().lobbyController.lobbySceneController.OnLobbyTransitionOut.AddListener(HideForeground);
    }

    public void QuickShowSpotlights(List<StageView> stages, GameObject touchScreen)
    {

        if (stages.Count >= 1)
        {
            touch = stages[0].transform.parent.gameObject;
            SpotlightContainer.GetRectTransform().anchoredPosition = touch.GetRectTransform().anchoredPosition;
        }

        for (int i = 0; i < stages.Count; i++)
        {
            Debug.Log("SPOTS");
            var light = (GameObject)Instantiate(this.SpotlightPrefab);
            light.GetRectTransform().SetParent(this.SpotlightContainer.transform, false);
            Vector2 pos = stages[i].GetRectTransform().anchoredPosition;
            light.GetRectTransform().anchoredPosition = pos;
            light.GetComponent<HighRollerSpotlight>().Initialize(stages[i]);
        }
        this.SpotlightContainer.SetActive(true);
        initedSpotlights = true;
        quickShow = true;
    }
    private void OnDestroy()
    {
        // Listeners are removed only when spotlights were set up and every object in the lobby
        // chain still exists.
        if (BingoPop.Get() != null && initedSpotlights && BingoPop.Get().lobbyController != null && BingoPop.Get().lobbyController.lobbySceneController != null)
        {
            BingoPop.Get().lobbyController.lobbySceneController.OnLobbyTransitionIn.RemoveListener(ShowForeground);
            BingoPop.Get().lobbyController.lobbySceneController.OnLobbyTransitionOut.RemoveListener(HideForeground);
        }
    }
    /// <summary>
    /// Registered for lobby transition-out: hides the spotlights and plays the foreground out.
    /// </summary>
    public void HideForeground()
    {
        this.SpotlightContainer.SetActive(false);
        this.Foreground.GetComponent<TransitionView>().TransitionOut(null);
    }

    public void ShowForeground()
    {
        this.SpotlightContainer.SetActive(true);
        this.Foreground.GetComponent<TransitionView>().TransitionIn();
        
    }
    
    public void Show(bool _animated = true)
    {
        for (int i = 0; i < this.transitionViews.Length; i++)
        {
            this.transitionViews[i].TransitionIn(_animated);
        }
    }

    public void Hide()
    {
        // The container is switched off here only after QuickShowSpotlights; otherwise the lobby
        // listeners control it.
        if(initedSpotlights && quickShow)
        {
            this.SpotlightContainer.SetActive(false);
        }
        
        for (int i = 0; i < this.transitionViews.Length; i++)
        {
            // Only the first view carries the completion callback, so destruction follows that
            // view's end whatever the others do. With an empty array the object is never
            // destroyed.
            if(i == 0)
            {
                this.transitionViews[i].TransitionOut(this.TransitionOutComplete);
            }else
            {
                this.transitionViews[i].TransitionOut();
            }         
        }
    }

    void TransitionOutComplete()
    {
        Destroy(this.gameObject);
    }
}
