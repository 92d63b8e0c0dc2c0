/*
 * Fills one goal's info row with the title, the formatted description, a progress label, a fill
 * bar from the completion percentage, and an icon loaded asynchronously.
 */
using UnityEngine;
using Velrilix.Framework.Casual.View;
using Velrilix.Framework.Casual.Goals;
using Velrilix.Framework.Casual;
using Velrilix.Library.AssetBundles;

public class BasicGoalInfoView : CasualViewItem 
{
    public BPText Title;
    public BPText Description;
    public BPText ProgressText;
    public UnityEngine.UI.Image Icon;
    public UnityEngine.UI.Image ProgressFill;

    public void SetData(Goal goal, VelrilixResourceManager resources)
    {
        Title.SetText(goal.m_displayName);
        Description.SetText(goal.FormattedDescriptionText());
        // Example: progress 3 with requirement 10 shows "3/10".
        ProgressText.SetText(string.Format("{0}/{1}",goal.m_progress, goal.m_requirement));
        ProgressFill.fillAmount = goal.GetCompletionPercentage();
        // The icon is replaced only when the load reports success; on failure the earlier sprite
        // stays.
        resources.LoadSprite(goal.m_iconPath, (success, sprite) => 
        {
            if(success)
            {
                Icon.sprite = sprite;
            }
        });
    }
}
