/*
 * Level progress bar that polls the inventory XP every refresh period and animates the fill toward
 * the new level fraction. Start sets the fill and label without animation. Update detects XP
 * changes and calls OnXPChanged, which computes the old and new levels and the target fraction.
 * AnimateProgressBar then fills within the level or, on a level-up, fills to full first and then
 * animates the remainder. desiredCutoff and startCutoff hold the animation's target and start, and
 * the completion callbacks update them.
 */
using System;
using Velrilix.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class XPProgressBar : MonoBehaviour
{
    public float animateSpeed = 1.0f;
    public int currentXP;
    public BPText xpLabel;
    private float desiredCutoff;
    private float startCutoff;
    private int newLevel;
    protected string keyPath;
    public Image xpFill;
    private float timeSinceRefresh;
    private float refreshTime = 0.1f;
    protected bool initialized;
    
    protected virtual void Start()
    {
        this.initialized = true;
        this.startCutoff = this.desiredCutoff = 0.0f;
        this.newLevel = BingoPop.Get().Inventory.Level;
        this.currentXP = BingoPop.Get().Inventory.Xp;       
        this.InitProgressFill();
    }

    private void InitProgressFill()
    {
        this.UpdateXpUnanimated(this.currentXP);
    }
    
    public void Update()
    {
        this.timeSinceRefresh += Time.deltaTime;
        // Checks at most once per refresh: with refreshTime 0.1 and 0.016 s frames, the seventh
        // frame passes (0.112 > 0.1).
        if (this.timeSinceRefresh <= this.refreshTime)
        {
            return;
        }
        // reset.
        this.timeSinceRefresh = 0.0f;
        
        if (this.currentXP != BingoPop.Get().Inventory.Xp) {
            OnXPChanged(BingoPop.Get().Inventory.Xp, this.currentXP);
        }
    }

    private void AnimateProgressBar(float currentLevel, float newLevel, float startCutoff = 0.0f)
    {
        if (this.xpFill == null)
        {
            return;
        }
        // For the same level, it fills to the target. A target below the start resets the timing
        // start to 0, and a zero target becomes 0.01 so a sliver shows.
        if (currentLevel ==  newLevel) 
        {
            if (this.desiredCutoff < startCutoff)
            {
                startCutoff = 0;
            }
            if (this.desiredCutoff == 0)
            {
                this.desiredCutoff = .01f;
            }
            // The timing argument is sqrt(animateSpeed × distance): with speed 1, going from 0.25
            // to 0.5 gives sqrt(0.25) = 0.5.
            VelrilixAnim.Get().FillImage(this.xpFill, this.desiredCutoff, Mathf.Sqrt(this.animateSpeed * (this.desiredCutoff - startCutoff)), delegate()
            {
                this.xpLabel.SetText(this.newLevel.ToString(), false, true);
                this.startCutoff = this.desiredCutoff;
            }, 0.0f, VelrilixAnimEaseType.EaseOutCubic, null);
        }
        else
        {
            // On a level-up, it fills to 1, shows currentLevel + 1, then recurses once with equal
            // levels. Going from level 3 to 5, the label shows 4 after the full fill and 5 when
            // the remainder finishes.
            VelrilixAnim.Get().FillImage(this.xpFill, 1.0f, Mathf.Sqrt(this.animateSpeed * (1 - this.startCutoff)), delegate()
            {
                this.xpLabel.SetText((currentLevel + 1).ToString());
                this.startCutoff = 0;
                AnimateProgressBar(newLevel, newLevel, 0);
            }, 0.0f, VelrilixAnimEaseType.EaseInCubic, null);
        }
    }
    
    public void OnXPChanged(int quantity, int oldQuantity)
    {
        Bingo.ReferenceData.LevelRequirements levelUpData = BingoPop.Get().levelRequirements;
        
        this.currentXP = quantity;
        int lvl = levelUpData.LevelForXp(oldQuantity);
        this.newLevel = levelUpData.LevelForXp(quantity);
        int currentLevelXp = levelUpData.XpForLevel(this.newLevel);
        int nextLevelXp = levelUpData.XpForLevel(this.newLevel + 1);
        
        if (this.xpFill == null)
        {
            this.InitProgressFill();
        }
        
        if (this.xpLabel != null)
        { 
            this.xpLabel.SetText(lvl.ToString(), false, true); 
        }
        
        // Fraction within the new level: with XpForLevel values of 100 and 200 and a quantity of
        // 150, this is 0.5.
        this.desiredCutoff = (float) (quantity - currentLevelXp) / (float) (nextLevelXp - currentLevelXp);
        this.startCutoff = this.xpFill.fillAmount;
        
        if (this.newLevel > lvl)
        {
            this.desiredCutoff = this.desiredCutoff - (float) Math.Truncate(this.desiredCutoff);

            // On a level-up, a stage unlocked at the new level is saved in PlayerPrefs under
            // FOCUS_STAGE.
            Stage unlockedStage = BingoPop.Get().userController.StageUnlockedAtLevel(this.newLevel);
            if (unlockedStage != null)
            {
                PlayerPrefs.SetString("FOCUS_STAGE", unlockedStage.stageRef);
            }
        }
        // No animation runs when the target equals the current fill.
        if (this.desiredCutoff != this.startCutoff)
        {
            this.AnimateProgressBar(lvl, this.newLevel, this.startCutoff);
        }
    }
    
    public void UpdateXpUnanimated(double newXp)
    {
        Bingo.ReferenceData.LevelRequirements levelUpData = BingoPop.Get().levelRequirements;   
        this.newLevel = levelUpData.LevelForXp((int) newXp);
        int currentLevelXp = levelUpData.XpForLevel(this.newLevel);
        int nextLevelXp = levelUpData.XpForLevel(this.newLevel + 1);
        this.xpLabel.SetText(levelUpData.LevelForXp((int) newXp).ToString(), false, true);
        this.xpFill.fillAmount = (float) (newXp - currentLevelXp) / (float) (nextLevelXp - currentLevelXp);
    }
}
