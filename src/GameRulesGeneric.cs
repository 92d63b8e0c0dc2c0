/*
 * Builds the animated rules list for the current stage when the view wakes. It creates one icon
 * row per rule icon and one text row per rule text. Stages allowing more than four cards get an
 * extra icon and text pair. Each row's transition view gets staggered in and out delays and is
 * registered with the window state. The window's total transition time is set from the row counts.
 */
using UnityEngine;

public class GameRulesGeneric : MonoBehaviour
{
    public GameObject RuleIconListViewItemPrefab;

    public GameObject RuleLabelListViewItemPrefab;

    public GameObject RuleIconListContainer;

    public GameObject RuleLabelListContainer;

    public WindowState windowState;

    public float transitionInterval = 0.07f;


    void Awake()
    {
        var stageData = BingoPop.Get().lobbyController.currentStage;
        InitializeView(stageData);
    }

    public void InitializeView(Stage stageData)
    {
        var icons = stageData.rulesIcons;
        var rules = stageData.rulesText;

        // Both branches read the same lists, so an empty stage still gives zero rows.
        if (icons.Count == 0 && rules.Count == 0)
        {
            icons = stageData.rulesIcons;
            rules = stageData.rulesText;
        }

        var size = icons.Count + rules.Count;

        // The last two array slots are kept for the extra auto-daub icon and text.
        if (stageData.GetMaxCards() > 4)
        {
            size += 2;
        }

        windowState.transitionableViews = new TransitionView[size];

        for (int i = 0; i < icons.Count; ++i)
        {
            // Icons enter at odd multiples of the interval and leave in reverse order. With 0.07
            // and two icons, they enter at 0.07 and 0.21 and leave at 0.28 and 0.14.
            var inDelay = ((i + 1) * 2 * transitionInterval) - transitionInterval;
            var outDelay = ((icons.Count - i) * 2 * transitionInterval);
            windowState.transitionableViews[i] = CreateRulesIcon(icons[i], inDelay, outDelay);
        }

        for (int i = 0; i < rules.Count; ++i)
        {
            // Text rows enter at even multiples, between the icons. The out delay is based on the
            // icon count, so the pairing holds when the counts match. With two of each, texts
            // enter at 0.14 and 0.28 and leave at 0.21 and 0.07.
            var inDelay = ((i + 1) * 2 * transitionInterval);
            var outDelay = ((icons.Count - i) * 2 * transitionInterval) - transitionInterval;
            windowState.transitionableViews[icons.Count + i] = CreateRulesText(rules[i], inDelay, outDelay);
        }

        if (stageData.GetMaxCards() > 4)
        {
            // For example, size 6 with 0.07 brings the icon in at 0.42 and the text at 0.35. Their
            // out delays are the reverse.
            var inDelay = (size * transitionInterval);
            var outDelay = (size * transitionInterval) - transitionInterval;
            windowState.transitionableViews[size - 2] = CreateRulesIcon("Sprites/HighStakes/plus8cards.png", inDelay, outDelay);
            inDelay = (size * transitionInterval) - transitionInterval;
            outDelay = (size * transitionInterval);
            windowState.transitionableViews[size - 1] = CreateRulesText("Play 8 or more cards to enable auto-daub", inDelay, outDelay);
        }

        // Counts only the base rows plus one interval and leaves out the extra pair. Two icons and
        // two texts at 0.07 give 0.35.
        windowState.transitionInTime = windowState.transitionOutTime = (icons.Count * transitionInterval) + (rules.Count * transitionInterval) + transitionInterval;
    }

    private TransitionView CreateRulesIcon(string spritePath, float inDelay, float outDelay)
    {
        // Instantiates a row and passing false to SetParent keeps its local layout inside the
        // container. The row's transition view is returned so the caller can register it.
        var item = Instantiate(RuleIconListViewItemPrefab);
        var itemData = item.GetComponent<RuleIconListViewItem>();
        itemData.image.SetBaseSprite(spritePath);
        itemData.transitionView.inDelay = inDelay;
        itemData.transitionView.outDelay = outDelay;
        itemData.transform.SetParent(RuleIconListContainer.transform, false);
        return itemData.transitionView;
    }

    private TransitionView CreateRulesText(string text, float inDelay, float outDelay)
    {
        var item = Instantiate(RuleLabelListViewItemPrefab);
        var itemData = item.GetComponent<RuleLabelListViewItem>();
        itemData.text.SetText(text);
        itemData.transitionView.inDelay = inDelay;
        itemData.transitionView.outDelay = outDelay;
        itemData.transform.SetParent(RuleLabelListContainer.transform, false);
        return itemData.transitionView;
    }
}
