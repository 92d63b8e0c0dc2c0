/*
 * Layout and font settings for the full and mini call boards. Each board has a logo offset and
 * scale, three font specifiers for normal, called and highlighted numbers, and a fixed number
 * offset and column spacing.
 */
using UnityEngine;

public class CallBoardStyle
{
    public Vector3 logoOffset;
    public Vector3 logoScale;

    // Bingo Font Specifiers
    public FontSpecifier fontSpecifierNormal;
    public FontSpecifier fontSpecifierCalled;
    public FontSpecifier fontSpecifierHighlighted;

    // Mini Board Font Specifiers
    public FontSpecifier fontSpecifierNormalMini;
    public FontSpecifier fontSpecifierCalledMini;
    public FontSpecifier fontSpecifierHighlightedMini;

    /// <summary>
    /// Only a four-column board gets a 0.13 shift along x; every other column count gets none.
    /// </summary>
    public Vector3 NumberOffset(float numberOfColumns)
    {
        if (numberOfColumns == 4)
        {
            return new Vector3(0.130f, 0, 0);
        }

        return Vector3.zero;
    }

    public float ColumnSpacing()
    {
        return 0.255f;
    }
    
    public Vector3 NumberOffsetMini()
    {
        return Vector3.zero;
    }

    public float ColumnSpacingMini()
    {
        return 0.25f;
    }
}
