/*
 * Writes the draw counter text. A total of 0 or 1 shows just that number; any other total shows
 * active over total, so 2 and 5 show 2/5.
 */
using UnityEngine;
using UnityEngine.UI;

using Bingo;
using Bingo.ReferenceData;

using Velrilix.Library.Analytics;

public class PowerCardsDrawCount : MonoBehaviour
{
	public Text    DrawCount;

	public void SetDrawCount( int _active, int _total )
	{
        if ( _total == 0 )
        {
    	    DrawCount.text = "0";
        }
        else if ( _total == 1 )
        {
            DrawCount.text = "1";
        }
        else
        {
            DrawCount.text = _active.ToString() + "/" + _total.ToString();
        }
    }
}
