/*
 * Plain data for how a called bingo ball looks: its prefab, title and label fonts and offsets, one
 * of five colors, and whether a title is shown.
 */
using UnityEngine;

public class BallStyle
{
    public string prefab;

    public FontSpecifier fontSpecifierTitle;
    public FontSpecifier fontSpecifierLabel;

    public Vector3 titleOffset;
    public Vector3 labelOffset;
    public BallColor color;
    public bool hasTitle;
    public enum BallColor
    {
        Red,
        Yellow,
        Purple,
        Green,
        Blue,
    }
}
