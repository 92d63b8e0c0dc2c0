/*
 * Fills a window's list of transitionable views with the rule icons, followed by one instantiated
 * label per rule text of the current stage. The in and out delays are staggered so that icons and
 * labels animate one after another. InitializeView runs from Awake, so the current stage must be
 * set before the window is instantiated.
 */
using UnityEngine;

public class GameRulesPirates : MonoBehaviour {

    public GameObject RuleLabelListViewItemPrefab;
    public GameObject RuleLabelListContainer;
    public RuleIconListViewItem[] ruleIcons;
    public WindowState windowState;
    public float transitionInterval = 0.07f;

    void Awake() {
        InitializeView();
    }

    public void InitializeView() {

        Stage stage = BingoPop.Get().lobbyController.currentStage;
        if ( stage.rulesText.Count > 0) {
            windowState.transitionableViews = new TransitionView[ruleIcons.Length + stage.rulesText.Count];
            for (int i = 0; i < stage.rulesText.Count; i++) {
                GameObject ruleObj = GameObject.Instantiate(RuleLabelListViewItemPrefab);
                RuleLabelListViewItem item = ruleObj.GetComponent<RuleLabelListViewItem>();
                item.text.SetText(stage.rulesText[i]);
                // Labels come in on even multiples of the interval and icons on odd ones; at 0.07
                // the order is icon 0 at 0.07, label 0 at 0.14, icon 1 at 0.21, label 1 at 0.28.
                item.transitionView.inDelay = (i + 1) * 2 * transitionInterval;
                item.transitionView.outDelay = (ruleIcons.Length - i) * 2 * transitionInterval - transitionInterval;
                item.transform.SetParent(RuleLabelListContainer.transform , false);
                windowState.transitionableViews[ruleIcons.Length + i] = item.transitionView;
            }
           
            
           

        }
        else {
             windowState.transitionableViews = new TransitionView[ruleIcons.Length + stage.rulesText.Count];
            for (int i = 0; i < stage.rulesText.Count; i++) {
                GameObject ruleObj = GameObject.Instantiate(RuleLabelListViewItemPrefab);
                RuleLabelListViewItem item = ruleObj.GetComponent<RuleLabelListViewItem>();
                item.text.SetText(stage.rulesText[i]);
                item.transitionView.inDelay = (i + 1) * 2 * transitionInterval;
                item.transitionView.outDelay = (ruleIcons.Length - i) * 2 * transitionInterval - transitionInterval;
                item.transform.SetParent(RuleLabelListContainer.transform, false);
                windowState.transitionableViews[ruleIcons.Length + i] = item.transitionView;
            }
           
        }

        for ( int i = 0; i < ruleIcons.Length; i++ ) {
            ruleIcons[i].transitionView.inDelay = ( i + 1 ) * 2 * transitionInterval - transitionInterval;
            // Out delays reverse that order: with two icons and two labels, label 1 leaves at
            // 0.07, icon 1 at 0.14, label 0 at 0.21 and icon 0 at 0.28.
            ruleIcons[i].transitionView.outDelay = ( ruleIcons.Length - i ) * 2 * transitionInterval;
            windowState.transitionableViews[i] = ruleIcons[i].transitionView;

        } 

        // One interval per view plus one more; 2 icons and 2 rules at 0.07 give 0.35 for both
        // directions.
        windowState.transitionInTime = windowState.transitionOutTime = ( ruleIcons.Length * transitionInterval ) + ( stage.rulesText.Count * transitionInterval ) + transitionInterval;

	}

}
