/*
 * Button that lowers the cherry converter view's selected value by one on each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDDecrementCherryConverterValue : ButtonDelegate
{
	public CherryConverterView cherryConverterView;
	
	public override void OnClick()
	{
		cherryConverterView.DecrementCherryValue(1);
	}
}
