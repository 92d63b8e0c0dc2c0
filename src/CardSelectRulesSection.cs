/*
 * Sets the rules section's help icon and rules window content from the stage currently selected in
 * the lobby, looked up again in the stage list by its ref.
 */
using Velrilix.Library.Animation;
using Velrilix.Library.Notifications;

public class CardSelectRulesSection : CardSelectSection
{
    public WindowState gameRulesState;

    public BPDynamicImage rulesSprite;

    public override void Start()
    {
        var stageData = BingoPop.Get().stages.GetStage(BingoPop.Get().lobbyController.currentStage.stageRef);

        if (rulesSprite != null && stageData != null)
        {
            // The stage ref is used as the theme folder name in the icon path. Both assignments
            // are skipped when either the image or the stage lookup is null.
            var beachTexture = stageData.stageRef;
            rulesSprite.SetBaseSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + beachTexture + "/HelpIcon.png");
            gameRulesState.stateContentPrefab = stageData.RulesScreenPrefab();
        }
    }
}
