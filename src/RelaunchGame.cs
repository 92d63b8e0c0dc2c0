/*
 * Empty MonoBehaviour whose constructor and level-load handler do nothing.
 */
using UnityEngine;
using Velrilix.Library.IAP;
using Velrilix.Library;
using Bingo.ReferenceData;

public class RelaunchGame : MonoBehaviour {

    	public RelaunchGame()
	{
	}

    void OnLevelWasLoaded(int id)
	{
	}
}
