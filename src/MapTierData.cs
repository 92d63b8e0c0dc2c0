/*
 * Serializable record tying a map tier to a piece count and reward name.
 */
using System;

[Serializable]
public class MapTierData
{
  public int tier;
  public int numPieces;
  public string rewardName;
}
