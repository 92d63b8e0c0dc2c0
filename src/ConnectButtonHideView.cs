/*
 * Each frame, hides the button while the network is unavailable or the player is already connected
 * to Facebook, and shows it otherwise; SetActive is only called when the state actually changes.
 */
using UnityEngine;
using UnityEngine.UI;



public class ConnectButtonHideView : MonoBehaviour {
    public GameObject button;

    void Update()
    {
        if(BingoPop.Get().m_networkStatus.IsNetworkAvailable() == false || BingoPop.Get().authenticator.IsFacebookConnected())
            Show(false);
        else
            Show(true);
    }

    void Show(bool bShow)
    {
        if(button.activeSelf != bShow)
            button.SetActive(bShow);
    }
}
