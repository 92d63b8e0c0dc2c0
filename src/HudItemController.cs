/*
 * Declares HUD depth event names and three HUD depth methods whose bodies are empty.
 */
using Bingo.ReferenceData;
using Velrilix.Core;
using UnityEngine;

public class HudItemController : VelrilixController
{
	public enum Event
	{
		BringHUDToFront,
		SendHUDToBack,
		RefreshHUDDepth,
	}
	public void BringItemsToFront()
	{
	}

	public void SendItemsToBack()
	{
	}

	public void RefreshHUDDepth()
	{
	}
}
