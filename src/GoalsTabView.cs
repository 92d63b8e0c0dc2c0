/*
 * Acts as one tab of the goals window. A click asks the window to filter goals by this tab's
 * GoalLength, and SetTabState swaps the tab sprite, text colour and shadows between the active and
 * inactive look.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Goals;

public class GoalsTabView : MonoBehaviour
{
    public GoalLength filter;
    public GoalsWindowView goalsWindow;

    //visual components
    Text tabText;
    Image tabImage;
    Shadow[] shadows;
    string activeTabSpritePath = AssetConstants.SpritesDirectory + "Leaderboards/tabActive";
    string inactiveTabSpritePath = AssetConstants.SpritesDirectory + "Leaderboards/tabInactive";
    /// <summary>
    /// Inactive text colour, given as 8-bit channel values scaled to the 0 to 1 range.
    /// </summary>
    Color inactiveTextColour = new Color(107f/255f, 46f/255f, 6f/255f);

    void Awake()
    {
        tabImage = GetComponent<Image>();
        tabText = GetComponentInChildren<Text>();
        shadows = GetComponentsInChildren<Shadow>();
    }

    public void OnTabClicked()
    {
        goalsWindow.FilterGoals(filter);
        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnButtonClick);
    }

    public void SetTabState(bool active)
    {
        if (active)
        {
            tabImage.sprite = Resources.Load<Sprite>(activeTabSpritePath);
            tabText.color = Color.white;
        }
        else
        {
            tabImage.sprite = Resources.Load<Sprite>(inactiveTabSpritePath);
            tabText.color = inactiveTextColour;
        }

        // Expects at least two Shadow components under the tab; only the first two are toggled.
        shadows[0].enabled = active;
        shadows[1].enabled = active;   
    }
}
