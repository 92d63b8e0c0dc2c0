/// <summary>
/// Records one winner's rank, user and Facebook ids, dauber style and whether it is the local
/// player, all set by the constructor.
/// </summary>
public class WinnerData
{
    public int m_rank;
    public string m_userId;
    public string m_facebookId;
    public bool m_isLocalPlayer;

    public DauberStyle m_dauberStyle;

    public WinnerData(int rank, string userId, string facebookId, DauberStyle dauberStyle,bool localPlayer)
    {
        m_isLocalPlayer = localPlayer;
        m_rank = rank;
        m_userId = userId;
        m_facebookId = facebookId;
        m_dauberStyle = dauberStyle;
    }
}
