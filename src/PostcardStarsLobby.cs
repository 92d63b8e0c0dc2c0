/*
 * Lights the leading stars of a row for a postcard count and, when UseShadows is set, shows
 * shadows in place of unlit stars; Shadows must then be at least as long as Stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostcardStarsLobby : MonoBehaviour
{
    public Image[] Shadows;
    public Image[] Stars;
    [Tooltip("Whether or not we have shadows to hide")]
    public bool UseShadows = true;

    public void SetStars( int postcardcount )
    {
        for ( int i = 0; i < Stars.Length; ++i )
        {
            // The test is inclusive, so a count of 2 lights indices 0, 1 and 2, three stars, and a
            // count of -1 lights none.
            if (i <= postcardcount)
            {
                if( UseShadows )
                {
                    Shadows[i].enabled = false;
                }
                Stars[i].enabled = true;
            }
            else
            {
                if( UseShadows )
                {
                    Shadows[i].enabled = true;
                }
                Stars[i].enabled = false;
            }
        }
    }
}
