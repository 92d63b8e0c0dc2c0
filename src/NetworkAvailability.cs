/// <summary>
/// Callback that receives a bool availability flag when network status is reported.
/// </summary>
public delegate void NetworkStatusObserver (bool availability);
