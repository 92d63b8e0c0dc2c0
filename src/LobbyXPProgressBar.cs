/*
 * Lobby XP bar built on the base progress bar. It seeds its level and XP from the inventory and
 * checks the inventory XP every 0.1 seconds, animating to the new value when it has changed. On
 * level-up, it stores the ref of the newly unlocked stage under FOCUS_STAGE in PlayerPrefs.
 */
using Bingo.ReferenceData;
using UnityEngine;
using Velrilix.Framework.Casual;

public class LobbyXPProgressBar : BaseXPProgressBar
{
    float timeSinceRefresh = 0;
    float refreshTime = 0.1f;

    void Start()
    {
        Setup(BingoPop.Get().levelRequirements, OnLevelUp);
    }

    public override void Setup(ILevelCalculator levelCalculator, System.Action<int> levelUpCallback)
    {
        newLevel = BingoPop.Get().Inventory.Level;

        currentXP = BingoPop.Get().Inventory.Xp;

        // The levelUpCallback field is set to OnLevelUp. base.Setup then receives the parameter,
        // which Start also passes as OnLevelUp.
        this.levelUpCallback = OnLevelUp;

        base.Setup(levelCalculator, levelUpCallback);
    }

    void Update()
    {
        timeSinceRefresh += Time.deltaTime;

        // Checking every 0.1 seconds limits inventory reads to about ten per second instead of one
        // per frame.
        if (timeSinceRefresh > refreshTime)
        {
            timeSinceRefresh = 0;

            if (currentXP != BingoPop.Get().Inventory.Xp)
            {
                UpdateXPAmount(BingoPop.Get().Inventory.Xp, true);
            }
        }
    }

    private void OnLevelUp(int newLevel)
    {
        Stage stage = BingoPop.Get().userController.StageUnlockedAtLevel(newLevel);

        if (stage != null)
        {
            PlayerPrefs.SetString("FOCUS_STAGE", stage.stageRef);
        }
    }
}
