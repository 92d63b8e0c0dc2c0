using UnityEngine;

/// <summary>
/// Network Status Behaviour.
/// 
/// Inherit from this class to more easily handle:
/// 
/// a. getting the network status at startup
/// b. getting the network status changing
/// 
/// When using this class, the called methods are:
/// 
/// OnNetworkOnlineAndTimeValid() - method for processing when the network becomes online
/// OnNetworkOfflineOrTimeInvalid() - method for processing when the network becomes offline
/// </summary>
public abstract class NetworkStatusBehaviour : MonoBehaviour
{
    /// <summary>
    /// Start fires exactly one callback; Update fires again only when the polled status flips.
    /// </summary>
    private bool cachedOnlineAndTimeValidStatus;
    private bool polledOnlineAndTimeValidStatus;
        
    void Start()
    {
        // Cache the status.
        cachedOnlineAndTimeValidStatus = BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid();

        if (cachedOnlineAndTimeValidStatus)
        {
            OnNetworkOnlineAndTimeValid();
        }
        else
        {
            OnNetworkOfflineOrTimeInvalid();
        }
    }
    
    protected virtual void Update()
    {
        // Poll the status now..
        polledOnlineAndTimeValidStatus = BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid();

        // Different..
        if (cachedOnlineAndTimeValidStatus != polledOnlineAndTimeValidStatus)
        {
            // Update.
            cachedOnlineAndTimeValidStatus = polledOnlineAndTimeValidStatus;

            if (cachedOnlineAndTimeValidStatus) {
                OnNetworkOnlineAndTimeValid();
            } else {
                OnNetworkOfflineOrTimeInvalid();
            }
        }        
    }

    protected abstract void OnNetworkOnlineAndTimeValid();
    protected abstract void OnNetworkOfflineOrTimeInvalid();
}
