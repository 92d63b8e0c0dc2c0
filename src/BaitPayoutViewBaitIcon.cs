/*
 * Displays one bait tier. Setup fills the name, description and sprite, and gives the image its
 * own material copy. SetState then toggles the lock and shine objects and that material's
 * _DesatAmount to show Locked, Unused or Used.
 */
using UnityEngine;

public class BaitPayoutViewBaitIcon : MonoBehaviour
{
    [SerializeField] public GameObject m_Lock;
    [SerializeField] public GameObject m_Shine;
    [SerializeField] public BPDynamicImage m_BaitImage;
    [SerializeField] public BPText m_BaitName;
    [SerializeField] public BPText m_BaitDescription;

    /// <summary>
    /// Kept so that the Used state turns shine on only for icons that were set up with it.
    /// </summary>
    private bool m_useShine;

    public enum BaitState
    {
        Locked,
        Unused,
        Used
    }

    public void Setup( string spritePath, string name, string description, bool useShine )
    {
        m_BaitName.SetText( name, false, false );
        m_BaitDescription.SetText( description, false, false );

        m_useShine = useShine;
        // Shine is switched off here only when it is not wanted. With useShine true, the object
        // keeps its authored active state until SetState sets it.
        if ( !m_useShine )
            m_Shine.SetActive( false );

        m_BaitImage.SetBaseSprite( spritePath );
        // Working on a copy means that setting _DesatAmount on this icon leaves the shared
        // material, and the other images using it, untouched. The icon starts fully desaturated
        // (1) until a state is applied.
        Material mat = Instantiate<Material>( m_BaitImage.image.material );
        mat.SetFloat( "_DesatAmount", 1f );
        m_BaitImage.image.material = mat;
    }

    public void SetState( BaitState _state )
    {
        switch ( _state )
        {
            case BaitState.Locked:
                m_Lock.SetActive(true);
                m_Shine.SetActive( false );
                m_BaitImage.image.material.SetFloat( "_DesatAmount", 1f );
                break;
            case BaitState.Unused:
                m_Lock.SetActive( false );
                m_Shine.SetActive( false );
                m_BaitImage.image.material.SetFloat( "_DesatAmount", 1f );
                break;
            case BaitState.Used:
                m_Lock.SetActive( false );

                if ( m_useShine )
                    m_Shine.SetActive( true );

                // Only Used clears desaturation to 0. Locked and Unused both stay at 1 and differ
                // only in whether the lock object is shown.
                m_BaitImage.image.material.SetFloat( "_DesatAmount", 0f );
                break;
        }
    }

}
