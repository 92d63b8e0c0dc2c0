/*
 * On start, records the lobby's current stage reference and calls PopulatePattern, which only
 * writes a log message; the tile array is never read.
 */
using UnityEngine;

public class CardSelectRulesDynamicPattern : MonoBehaviour
{
	public GameObject[] ListOfCardTiles;
	public string currentStageRef;

	public void Start ()
	{
		currentStageRef = BingoPop.Get().lobbyController.currentStage.stageRef;
		PopulatePattern();
	}

	public void PopulatePattern()
	{
		Debug.Log("CardSelectRulesDynamicPattern: Convert this prefab to use a proper grid!");
	}
}
