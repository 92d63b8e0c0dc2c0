using UnityEngine;
using BingoPopGame;

/// <summary>
/// Has no behaviour.
/// </summary>
public class GameView : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
