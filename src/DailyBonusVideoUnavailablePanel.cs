/*
 * Panel whose only work is to put a fixed no-ads message into its label, skipping an unassigned
 * label.
 */
using UnityEngine;

public class DailyBonusVideoUnavailablePanel : MonoBehaviour, IDailyBonusPanel
{
    public const string Prefab = "Prefabs/LobbyView/DailyBonusVideoUnavailablePanel";
    public BPText m_message;

    private const string mc_sDisplayText = "No ads are currently available!";

    public void InitPanel(DailyBonusPopUp parent)
    {
        if(null != m_message)
        {
            m_message.SetText(mc_sDisplayText);
        }
    }
}
