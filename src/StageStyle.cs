/*
 * Groups the theme name, runway and board styles, fonts, outline material and colours for a stage.
 * The cell methods ignore row and column, and the card size is fixed at 480 by 624.
 */
using UnityEngine;

//Style for a stage 
public class StageStyle
{
    public string theme;
    public CallRunwayStyle callRunway;
    public CallBoardStyle callBoard;

    public FontSpecifier fontSpecifierCard;
    public FontSpecifier fontSpecifierXpReward;
    public FontSpecifier fontSpecifierCherryReward;
    public FontSpecifier fontSpecifierCoinReward;
    public string outlineMaterialName;

    public Color alternateCardFontColor;
    public Color mainFrameColor;

    public FontSpecifier CellFontSpecifier(int row, int column) { return fontSpecifierCard; }
    public Vector3 CellLabelOffset(int row, int column) { return Vector3.zero; }
    public float CardWidth() { return 480; }
    public float CardHeight() { return 624; }
}
