/*
 * Rewrites this object's TextMesh about once per second with the user id, inventory counts, build
 * version, environment and network availability. Start is a coroutine that never ends and yields
 * one frame at a time while a one-second delay runs.
 */
using UnityEngine;
using System.Collections;
using Velrilix.Core;

public class DebugInfoLabel : MonoBehaviour
{
    IEnumerator Start()
    {
        while (true)
        {
            UpdateDebugInfo();
            // A new delay is made each cycle and polled once per frame until Run returns false.
            VelrilixDelay delay = new VelrilixDelay(1.0f, false);
            while (delay.Run())
            {
                yield return null;
            }
        }

    }
    private void UpdateDebugInfo()
    {
        // Leaves the previous text in place while no user controller exists.
        if (BingoPop.Get().userController == null)
        {
            return;
        }
        TextMesh text = GetComponent<TextMesh>();
        string message = "User Id: " + BingoPop.Get().userController.UserID;

        // Inventory and network lines are added only when those objects exist.
        if (BingoPop.Get().Inventory != null)
        {
            message += "\nCherries: " + BingoPop.Get().Inventory.Tokens;
            message += "\nCoins: " + BingoPop.Get().Inventory.Coins;
            message += "\nXp: " + BingoPop.Get().Inventory.Xp;
            message += "\nLevel: " + BingoPop.Get().Inventory.Level;
        }
        message += "\nVersion: " + VelrilixSettings.BuildVersion;

        message += "\nEnivornment: " + VelrilixEnvironment.CurrentName() + " (" + BingoPop.Get().BingoEnvironment.serverBaseUrl + ")";

        if (BingoPop.Get().m_networkStatus != null)
        {
            message += "\nInternet: " + BingoPop.Get().m_networkStatus.IsNetworkAvailable();
        }

        text.text = message;
    }
}
