/*
 * Tier icon that also keeps the tutorial controller and, when clicked, opens a
 * FragmentDauberHelpView showing this icon's sprite.
 */
using UnityEngine.UI;
using Bingo.ReferenceData;
using Velrilix.Library.Inventory;

public class FragmentTierLineIconView : TierLineIconView
{
    public Item m_item;
    public TutorialController m_tutorialController;
    private UnityEngine.GameObject m_tutorialHand;
    public override void Initialize(string spritePath, TutorialController tutorialController)
    {
        base.Initialize(spritePath, tutorialController);
        m_tutorialController = tutorialController;
    }
    private void OnDestroy()
    {
    }
    public void OnClick()
    {
        // The help window takes the icon's sprite as it is at click time, after any asynchronous
        // load has set it.
        var go = FragmentDauberHelpView.InstantiateWindowController(FragmentDauberHelpView.prefab) as FragmentDauberHelpView;
        go.Initialize(icon.sprite);
        go.Show();
        m_tutorialHand = null;
    }
}
