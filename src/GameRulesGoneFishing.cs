/*
 * Variant of the rules view whose icon rows are already placed in the scene. It only sets their
 * delays and instantiates text rows from the stage's rules text. It uses the same staggering as
 * the generic view, with icons entering on odd intervals and texts on even intervals, and then
 * sets the window's total transition time.
 */
using UnityEngine;

public class GameRulesGoneFishing : MonoBehaviour
{
    public GameObject RuleLabelListViewItemPrefab;

    public GameObject RuleLabelListContainer;

    public RuleIconListViewItem[] ruleIcons;

    public WindowState windowState;

    public float transitionInterval = 0.07f;

    void Awake()
    {
        InitializeView(BingoPop.Get().lobbyController.currentStage);
    }

    public void InitializeView(Stage stageData)
    {
        // Array size is the scene icons plus one slot per rule text. The icons fill the front
        // slots.
        windowState.transitionableViews = new TransitionView[ruleIcons.Length + stageData.rulesText.Count];

        for (int i = 0; i < ruleIcons.Length; ++i)
        {
            ruleIcons[i].transitionView.inDelay = ((i + 1) * 2 * transitionInterval) - transitionInterval;
            ruleIcons[i].transitionView.outDelay = ((ruleIcons.Length - i) * 2 * transitionInterval);
            windowState.transitionableViews[i] = ruleIcons[i].transitionView;
        }

        for (int i = 0; i < stageData.rulesText.Count; ++i)
        {
            var item = Instantiate(RuleLabelListViewItemPrefab);
            var itemData = item.GetComponent<RuleLabelListViewItem>();
            itemData.text.SetText(stageData.rulesText[i]);
            itemData.transitionView.inDelay = ((i + 1) * 2 * transitionInterval);
            // The out delay uses the icon count. If there are more texts than icons, later texts
            // get zero or negative delays.
            itemData.transitionView.outDelay = ((ruleIcons.Length - i) * 2 * transitionInterval) - transitionInterval;
            itemData.transform.SetParent(RuleLabelListContainer.transform, false);
            windowState.transitionableViews[ruleIcons.Length + i] = itemData.transitionView;
        }

        // One interval per row plus one. For example, 3 icons and 3 texts at 0.07 gives 0.49.
        windowState.transitionInTime = windowState.transitionOutTime = (ruleIcons.Length * transitionInterval) + (stageData.rulesText.Count * transitionInterval) + transitionInterval;
    }
}
