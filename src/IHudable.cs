/*
 * Lets an object back a HUD icon view through setup, click, refresh, validity and end time.
 */
using UnityEngine;
using Bingo.ReferenceData;

public interface IHudable
{
	void HudIconInitialize(RDHudIcon hudIconData, HudIconView hudIconView);
	void HudIconClick(HudIconView hudIconView);
	void HudIconRefresh(HudIconView hudIconView);
	
	bool HudIconIsActiveAndValid();
	System.DateTime HudIconResourceEndTime();
	
}
