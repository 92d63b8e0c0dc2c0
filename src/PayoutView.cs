/*
 * Shows cherry payouts for one to four bingos at the parent's current bet per card, plus a lock
 * over the four-bingo reward that opens once the bet reaches the stage's quadrupleBingoUnlockCost.
 * Setup refreshes silently. Calls with allowSounds true may play a lock or unlock sound and
 * animate the lock.
 */
using UnityEngine;
using Velrilix.Library.Audio;

public class PayoutView : MonoBehaviour
{
    [SerializeField]
    public HighStakesMegaLockAnim megaBingoLock;
    [SerializeField]
    public BPText singleBingoRewardText;
    [SerializeField]
    public BPText doubleBingoRewardText;
    [SerializeField]
    public BPText tripleBingoRewardText;
    [SerializeField]
    public BPText quadrupleBingoRewardText;

    [SerializeField]
    public AudioClip fullBetSound;
    [SerializeField]
    public AudioClip unlockMegaBingoSound;
    [SerializeField]
    public AudioClip lockMegaBingoSound;

    BaseCardSelectView m_parentView;

    public void Setup( BaseCardSelectView parentView )
    {
        m_parentView = parentView;
        RefreshPayouts( false );
    }

    public void RefreshPayouts(bool allowSounds)
    {
        // May get called before setup :(
        if (m_parentView == null)
            return;

        int currentBetCount = m_parentView.CalculateCurrentBetPerCard();

        // For example, with an unlock cost of 50, a bet of 40 gives false and raising it to 50
        // gives true.
        bool unlockedMegaBingo = currentBetCount >= m_parentView.GetStageData().quadrupleBingoUnlockCost;

        VisualizeBetCount(currentBetCount);
        UpdateMegaBingoLock(unlockedMegaBingo, allowSounds);
    }

    private void VisualizeBetCount(int currentBetPerCard)
    {
        Stage stageData = m_parentView.GetStageData( );

        if (singleBingoRewardText != null)
            singleBingoRewardText.SetText( stageData.GetBingoCherryAmount(1, currentBetPerCard, false).ToString(), false, true);

        if (doubleBingoRewardText != null)
            doubleBingoRewardText.SetText( stageData.GetBingoCherryAmount(2, currentBetPerCard, false).ToString(), false, true);

        if (tripleBingoRewardText != null)
            tripleBingoRewardText.SetText( stageData.GetBingoCherryAmount(3, currentBetPerCard, false).ToString(), false, true);

        if (quadrupleBingoRewardText != null)
            quadrupleBingoRewardText.SetText( stageData.GetBingoCherryAmount(4, currentBetPerCard, true).ToString(), false, true);
    }

    private void UpdateMegaBingoLock(bool status, bool allowSound = true)
    {
        if (megaBingoLock != null)
        {
            // A sound plays only when the status differs from the lock's current state, read
            // before SetEnabled changes it, so a repeat refresh at the same status stays silent.
            if ( ( allowSound ) && ( !megaBingoLock.GetCurrentState() ) && ( status ) )
            {
                BingoPop.Get().audioManager.PlaySound(unlockMegaBingoSound, SoundCategory.SFX);
            }
            else if ( ( allowSound ) && ( megaBingoLock.GetCurrentState() ) && ( !status ) )
            {
                BingoPop.Get().audioManager.PlaySound( lockMegaBingoSound, SoundCategory.SFX );
            }

            // The same flag drives the animation, so the silent refresh from Setup sets the lock
            // without animating.
            bool animate = allowSound;
            megaBingoLock.SetEnabled( status, animate );
        }
    }

}
