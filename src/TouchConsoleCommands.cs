using Bingo.Effects;
using Debug = Bingo.Debugging.Debug;
using Bingo.Scenes;
using UnityEngine;

/// <summary>
/// No commands are defined here.
/// </summary>
public class TouchConsoleCommands
{
}
