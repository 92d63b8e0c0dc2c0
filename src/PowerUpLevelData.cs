/*
 * Plain value pair of a power-up use count and fill amount.
 */
using UnityEngine;

public struct PowerUpLevelData
{
	public int uses;
	public float fill;
}
