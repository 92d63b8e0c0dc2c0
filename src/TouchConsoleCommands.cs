/*
 * Declares an empty class with no members, so nothing here runs.
 */
using UnityEngine;

public class TouchConsoleCommands
{
}
