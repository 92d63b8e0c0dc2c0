/*
 * Keeps running totals of cash, tokens, XP, stars, puzzle pieces and map pieces for a game summary
 * bar and shows each in a text field. Awake zeroes the counts and records the original puzzle and
 * star slot positions. The ShowPuzzlePieces, ShowStars and ShowMapPieces methods use those
 * positions to decide which of the three containers occupies the shared slot. ReportReward adds to
 * a total chosen by item name.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;
using Bingo.ReferenceData;

public class GameSummaryViewTotals : MonoBehaviour {

    /// <summary>
    /// Item name under which ReportReward counts stars.
    /// </summary>
    public const string SpecialStageStupidHack = "CustomSpecialStar";

	public GameObject				CashContainer;
	public GameObject				CherryContainer;
	public GameObject				XPContainer;
	public GameObject				PuzzleContainer;
	public GameObject				StarContainer;
	public GameObject				MapPieceContainer;
	
	public BPText					Cash;
	public BPText					Cherries;
	public BPText					XP;
	public BPText					Puzzles;
	public BPText					Stars;
	public BPText					MapPieces;

    /// <summary>
    /// Item name counted as map pieces; while it is empty, no name matches.
    /// </summary>
    public string m_mapPieceItemName = "";
	
	protected int cash = 0;
	protected int cherries = 0;
	protected int xp = 0;
	protected int puzzles = 0;
	protected int stars = 0;
	protected int mapPieces = 0;

    /// <summary>
    /// Slot positions captured in Awake: the star container's original place and the puzzle
    /// container's original place. The first stays zero when there is no star container.
    /// </summary>
    private Vector3 m_vLastIconPosition;
    private Vector3 m_vSecondLastIconPosition;

	void Awake(){
		cash = cherries = xp = puzzles = stars = mapPieces = 0;
		Cash.SetText(cash.ToString());
		Cherries.SetText(cherries.ToString());
		// XP, Stars, their containers and the map-piece container are optional and null-checked,
		// while the cash, token and puzzle fields are used unchecked.
		if ( null != XP) {
			XP.SetText( xp.ToString());
		}
		Puzzles.SetText(puzzles.ToString());
		if (null != Stars) {
		    Stars.SetText(stars.ToString());
		}

        CashContainer.SetActive(true);
        CherryContainer.SetActive(true);
		if (null != XPContainer) {
			XPContainer.SetActive(true);
		}
        PuzzleContainer.SetActive(true);
        if (null != StarContainer) {
            StarContainer.SetActive( false );
            m_vLastIconPosition = StarContainer.transform.localPosition;
        }
        if (null != MapPieceContainer) {
            MapPieceContainer.SetActive(false);
            MapPieces.SetText(mapPieces.ToString());
        }

        m_vSecondLastIconPosition = PuzzleContainer.transform.localPosition;
	}

    public void ShowPuzzlePieces() {
        PuzzleContainer.SetActive(true);
        if (null != StarContainer) {
            PuzzleContainer.transform.localPosition = m_vSecondLastIconPosition;
            StarContainer.SetActive( false );
            StarContainer.transform.localPosition = m_vLastIconPosition;
        }
        if (null != MapPieceContainer) {
            MapPieceContainer.SetActive(false);
        }
    }

    /// <summary>
    /// Swaps slots: the star container takes the puzzle slot and the hidden puzzle container moves
    /// to the star slot; ShowPuzzlePieces undoes this.
    /// </summary>
    public void ShowStars() {
        PuzzleContainer.SetActive(false);
        if (null != StarContainer) {
            PuzzleContainer.transform.localPosition = m_vLastIconPosition;
            StarContainer.SetActive(true);
            StarContainer.transform.localPosition = m_vSecondLastIconPosition;
        }
        if (null != MapPieceContainer) {
            MapPieceContainer.SetActive(false);
        }
    }

    /// <summary>
    /// Puts map pieces into the puzzle slot and hides the other two containers.
    /// </summary>
    public void ShowMapPieces() {
        PuzzleContainer.SetActive(false);
        if (null != StarContainer) {
            StarContainer.SetActive(false);
        }
        if (null != MapPieceContainer) {
            MapPieceContainer.SetActive(true);
            MapPieceContainer.transform.localPosition = m_vSecondLastIconPosition;
        }
    }

    public void ReportReward(string itemName, int amount){
		
		// Zero or negative amounts change nothing.
		if(amount <= 0){
			return;
		}
		
		// Unmatched item names are ignored. Stars and map pieces update only their text, and their
		// containers stay as the Show methods left them.
		switch(itemName){
			case "cash":
				cash += amount;
				Cash.SetText(cash.ToString(), false, true);
                CashContainer.SetActive(true);
				break;
			case "tokens":
				cherries += amount;
				Cherries.SetText(cherries.ToString(), false, true);
                CherryContainer.SetActive(true);
				break;
			case "xp":
				xp += amount;
				if (null != XP) {
					XP.SetText(xp.ToString(), false, true);
				}
                if (null != XPContainer) {
                    XPContainer.SetActive(true);
                }
				break;
            case SpecialStageStupidHack:
                stars += amount;
                if (null != Stars) {
                    Stars.SetText(stars.ToString(), false, true);
                }
                break;
            default:
				if(ItemConstants.Puzzle.IsPuzzlePiece(itemName)){
					puzzles += amount;
					Puzzles.SetText(puzzles.ToString(), false, true);
                    PuzzleContainer.SetActive(true);
                } else if (!string.IsNullOrEmpty(m_mapPieceItemName) && itemName == m_mapPieceItemName) {
                    mapPieces += amount;
                    MapPieces.SetText(mapPieces.ToString(), false, true);
                }
				break;
		}
	}
}
