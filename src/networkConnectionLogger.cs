/*
 * Sends one legacy analytics event when the connection is lost and one when it is restored. The
 * lostConnection flag drops repeated calls until the state flips.
 */
using Velrilix.Core;

[System.Obsolete]
public class NetworkConnectionLogger
{
    bool lostConnection = false;

    public void LogLostConnection()
    {
        if (!lostConnection)
        {
            BingoPop.Get().analytics.SendLegacyLog("connection", "connection_lost");
            lostConnection = true;
        }
    }

    public void LogRestoredConnection()
    {
        if (lostConnection)
        {
            BingoPop.Get().analytics.SendLegacyLog("connection", "connection_restored");
            lostConnection = false;
        }
    }
}
