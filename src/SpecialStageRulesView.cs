/*
 * Shows the current stage's help image and, when one is set, its card select rules title.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialStageRulesView : MonoBehaviour 
{
	public BPDynamicImage RulesImage;
	public BPText RulesTitle;

	public void Setup(BaseCardSelectView parentView)
	{
		// The stage comes from the lobby controller, not from the parentView argument.
		Stage currentStage = BingoPop.Get().lobbyController.currentStage;
		string stageRef = currentStage.stageRef;
		RulesImage.SetBaseSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageRef + "/HelpIcon.png");

		// An empty title keeps the prefab's existing text.
		if (!string.IsNullOrEmpty(currentStage.m_cardSelectRulesTitle))
		{
			RulesTitle.SetText(currentStage.m_cardSelectRulesTitle, false, false);
		}
	}
}
