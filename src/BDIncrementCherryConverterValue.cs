/*
 * Button that raises the cherry converter view's selected value by one on each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDIncrementCherryConverterValue : ButtonDelegate
{
	public CherryConverterView cherryConverterView;
	
	public override void OnClick()
	{
		cherryConverterView.IncrementCherryValue(1);
	}
}
