using UnityEngine;

//This is a fix for another Unity bug:
//https://fogbugz.unity3d.com/default.asp?884760.1
//Apparentlt in Unity 4.6 if you call Console.ReadLine() before a window is created, things get bogged down
//The fix is to create a high depth window at the beginning which creates the window so GUI will work fine.
public class ConsoleNamedKeyBugFix : MonoBehaviour
{
    void Start()
    {
        // Kept across scene loads so the field is always drawn.
        GameObject.DontDestroyOnLoad(gameObject);
    }

    void OnGUI()
    {
        // Draws a 1×1, zero-length text field off screen on every GUI pass. The hash-based name
        // keeps it distinct per object.
        string dummyName = gameObject.GetHashCode().ToString();
        GUI.SetNextControlName(dummyName);
        Rect rect = new Rect(-100, -100, 1, 1);
        GUI.TextField(rect, string.Empty, 0);
    }
}
