/*
 * Component whose Awake only writes an error to the Unity log and whose Update is empty.
 */
using UnityEngine;
using BingoPopGame;
using UnityEngine.UI;

public class PowerUpNumberReelView : MonoBehaviour
{
	void Awake()
	{
		Debug.LogError("PowerUpNumberReelView is broken, fix me?");
	}

	void Update()
	{
		
	}
}
