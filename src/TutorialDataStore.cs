/*
 * Holds tutorial progress flags plus a version number and rebuilds them from a parsed JSON
 * dictionary; the Serializable attribute lets the whole object be serialized.
 */
using System;
using UnityEngine;

using Velrilix.Core.Extensions;

[Serializable]
public class TutorialDataStore
{
    public bool clickedJakesShakes = false;
    public bool clickedPlayButton = false;
    public bool sawWelcomeMessage = false;
    public bool clickedPowerupCardArrow = false;
    public bool clickedLobbySwitch = false;
    public bool increasedHighStakesBet = false;
    public bool usedPowerup = false;
    public bool clickedBottomIconStage = false;
    
    /// <summary>
    /// ParseJson never reads version, so a parsed store always has version 0.
    /// </summary>
    public float version = 0;
    
    /// <summary>
    /// Each flag takes the node's value when it is present. Otherwise AsBool receives the field's
    /// false default as its fallback, so an empty node gives all flags false.
    /// </summary>
    public static TutorialDataStore ParseJson(System.Collections.Generic.Dictionary<string, object> node)
    {
        TutorialDataStore data = new TutorialDataStore();
        
        data.clickedJakesShakes = node.AsBool("clickedJakesShakes", data.clickedJakesShakes);
        data.clickedPlayButton = node.AsBool("clickedPlayButton", data.clickedPlayButton);
        data.sawWelcomeMessage = node.AsBool("sawWelcomeMessage", data.sawWelcomeMessage);
        data.clickedPowerupCardArrow = node.AsBool("clickedPowerupCardArrow", data.clickedPowerupCardArrow);
        data.clickedLobbySwitch = node.AsBool("clickedLobbySwitch", data.clickedLobbySwitch);
        data.increasedHighStakesBet = node.AsBool("increasedHighStakesBet", data.increasedHighStakesBet);
        data.usedPowerup = node.AsBool("usedPowerup", data.usedPowerup);
        data.clickedBottomIconStage = node.AsBool("clickedBottomIconStage", data.clickedBottomIconStage);

        return data;
    }
}
