/*
 * Fills one payout row. It enables the star at the row's index, sets the silhouette and currency
 * sprites and the amount text, and on odd indices raises both background alphas by 0.2 so
 * alternate rows look striped.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialObjectPayoutView : MonoBehaviour
{
    [SerializeField] public GameObject[] m_StarIcons;
    [SerializeField] public BPDynamicImage m_SilhouetteObject;
    [SerializeField] public BPDynamicImage m_CurrencyIcon;
    [SerializeField] public BPText m_CurrencyAmount;

    [SerializeField] public Image LeftBG;
    [SerializeField] public Image RightBG;
    float alphaDifference = 0.2f;

    public void Setup(int _index, string _objectPath, float _value, string _currencyPath )
    {
        // _index must be within m_StarIcons. For example, an index of 2 activates the third star.
        m_StarIcons[_index].SetActive(true);

        m_SilhouetteObject.SetBaseSprite( _objectPath );
        m_CurrencyIcon.SetBaseSprite( _currencyPath );
        m_CurrencyAmount.SetText( _value.ToString( ), true, false );

        // Odd rows (1, 3, ...) get the tint and even rows keep the authored backgrounds.
        if ( _index % 2 == 1 )
            TintObject();
    }

    void TintObject( )
    {
        Color tempColor = LeftBG.color;
        // The alpha is added to the current value, so 0.3 becomes 0.5. Running Setup again on an
        // odd row adds another 0.2.
        tempColor.a += alphaDifference;
        LeftBG.color = tempColor;

        tempColor = RightBG.color;
        tempColor.a += alphaDifference;
        RightBG.color = tempColor;
    }
}
