/*
 * Shows a stage's How to Play rules page in a window, gated by a per-stage PlayerPrefs flag.
 * ShouldSkip reads that flag and then sets it, so only the first check for a stage lets the window
 * through. Setup builds the rules page from the stage's prefab into the window's content area, but
 * only while the flag is unset. When the window finishes hiding, the game flow advances to its
 * next step.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Velrilix.Library.Animation;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Leaderboards;

using Bingo.ReferenceData;

public class HighStakesIntroView : WindowController
{
	public static string WindowPrefab = "Prefabs/LobbyView/HighStakes/HighStakesIntroView";

	public bool hideOnGameStart;

    public override bool ShouldSkip()
    {
        if (base.ShouldSkip())
            return true;

        Stage currentStage = BingoPop.Get().lobbyController.currentStage;
        // When the base does not skip, the flag is read before being written. The first call for a
        // stage therefore returns false and every later call returns true.
        bool shouldSkip = this.shouldDoSkip(currentStage);
        // Written regardless of the result, marking the intro as seen for this stage.
        PlayerPrefs.SetInt("high_stakes_intro_popup_" + currentStage.stageRef, 1);

        if (shouldSkip)
            return true;

        return false;
    }

    private bool shouldDoSkip(Stage stageData)
    {
        return PlayerPrefs.GetInt("high_stakes_intro_popup_" + stageData.stageRef, 0) > 0;
    }

	public override void Setup()
	{
        base.Setup();

        try
        {
            Stage currentStage = BingoPop.Get().lobbyController.currentStage;

            // The rules page is built only while the stage's flag is still unset.
            if (!this.shouldDoSkip(currentStage))
            {
                this.SetTitle("How to Play", false);

                GameObject rulesPage = GameObject.Instantiate(currentStage.RulesScreenPrefab());

                WindowState windowState = rulesPage.GetComponent<WindowState>();
                // When the page has a WindowState, each transitionable view is activated with
                // initializeInOutPosition off, and the page's back button is hidden.
                if (windowState)
                {
                    foreach (TransitionView view in windowState.transitionableViews)
                    {
                        view.initializeInOutPosition = false;
                        view.gameObject.SetActive(true);
                    }

                    if (windowState.goBackButton != null)
                    {
                        windowState.goBackButton.gameObject.SetActive(false);
                    }
                }

                // Parenting into the content and then using full anchors with zero offsets
                // stretches the page to fill the content rect exactly.
                rulesPage.GetRectTransform().SetParent(this.GetContentTransform());
                rulesPage.GetRectTransform().localPosition = Vector3.zero;
                rulesPage.GetRectTransform().localScale = Vector3.one;
                rulesPage.GetRectTransform().anchorMax = Vector2.one;
                rulesPage.GetRectTransform().anchorMin = Vector2.zero;
                rulesPage.GetRectTransform().offsetMax = Vector2.zero;
                rulesPage.GetRectTransform().offsetMin = Vector2.zero;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message.ToString());
        }
	}

    private void LogHide()
    {
        Stage currentStage = BingoPop.Get().lobbyController.currentStage;
        Dictionary<string, object> stageData = new Dictionary<string, object>();
        stageData.Add("stage", currentStage.stageRef);
        BingoPop.Get().analytics.SendLegacyLog("high_stakes", "how_to_play_button", stageData);
    }

    public override void Hide(float delay = 0f)
    {
        base.Hide(delay);
    }

	protected override void OnHideComplete()
	{
        // The game flow advances before the base completion runs, each time this window finishes
        // hiding.
        BingoPop.Get().gameFlowController.GoToNextStep();
        base.OnHideComplete();
    }
}
