/*
 * Obsolete Unity component that only holds a serialized theme name.
 */
using UnityEngine;

[System.Obsolete]
public class ThemeNotifier : MonoBehaviour
{
	public string theme;
}
