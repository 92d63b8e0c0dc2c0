/*
 * Panel whose only work is to put a fixed prompt to return for the daily cherry bonus into its
 * label, skipping an unassigned label.
 */
using UnityEngine;

public class DailyBonusBingusPanel : MonoBehaviour, IDailyBonusPanel
{
    public const string Prefab = "Prefabs/LobbyView/DailyBonusBingusPanel";
    public BPText m_message;

    private const string mc_sDisplayText = "Come back and collect the Cherry bonus every day!";

    public void InitPanel(DailyBonusPopUp parent)
    {
        if (null != m_message)
        {
            m_message.SetText(mc_sDisplayText);
        }
    }
}
