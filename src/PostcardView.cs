/*
 * Drives one postcard puzzle display from a stage's data and the player's inventory. Setup loads
 * the artwork and stores a callback. UpdatePuzzleTextures ties the revealer's mask to the
 * inventory item's activation time. SetPieces passes a piece count on to the PostcardRevealer.
 * RefreshPuzzleBevel then swaps the bevel for completion particles once every piece shows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Velrilix.Core;
using Bingo.ReferenceData;

public class PostcardView : MonoBehaviour
{
	public PostcardRevealer puzzle;
	public Image puzzleBevel;
	public Image puzzleBackground;
	public GameObject[] onPostcardCompleteParticleSystems;

	private Stage stageData;
	public Action m_OnPiecesAdded;

	public void Setup(Stage stage, Action onPiecesAdded = null)
	{
		stageData = stage;

		// A stage whose reference contains "scratcher", in any letter case, uses one fixed puzzle
		// sprite instead of the stage's own.
		if (stage.stageRef.ToLower().Contains("scratcher"))
		{
			BingoPop.Get().Resources.LoadSprite("Sprites/Scratchers/scratcher-puzzle", (bool success, Sprite sprite) =>
			{
				this.puzzle.puzzleRenderer.sprite = sprite;
			});
		}
		else
		{
			BingoPop.Get().Resources.LoadSprite(stage.PostcardSpritePath, (bool success, Sprite sprite) =>
			{
				this.puzzle.puzzleRenderer.sprite = sprite;
			});
		}

		RefreshPuzzleBevel();

		m_OnPiecesAdded = onPiecesAdded;
	}

	public void UpdatePuzzleTextures()
	{
		var item = BingoPop.Get().Inventory.GetItem<UserInventoryItem>(stageData.MergedPuzzleName());
		int ActivatedAt;

		if (item == null)
			return;

		// Set up Postcards Mask (new postcards done with activated dates)
		ActivatedAt = Convert.ToInt32(item.ActivatedAt());

		// An item that was never activated is activated now and its time read again, so the seed
		// passed below is a set activation time.
		if (ActivatedAt == Convert.ToInt32(ItemConstants.DateUnset))
		{
			BingoPop.Get().Inventory.ActivateItem(item);
			ActivatedAt = Convert.ToInt32(item.ActivatedAt());
		}

		// The revealer's seed records which activation its current mask was built for, so the mask
		// and the bevel are reloaded only when that changes.
		if (puzzle.seed != ActivatedAt)
		{
			var pieceCount = this.stageData.CurrentPostcardPieceCount();
			puzzle.SetMask(ActivatedAt, pieceCount);

			// Bevel
			var path = string.Format("Sprites/Postcards/postcardBevel{0}", pieceCount);
			// Example: a count of 12 loads "Sprites/Postcards/postcardBevel12".
			puzzleBevel.sprite = Resources.Load<Sprite>(path);
			RefreshPuzzleBevel();
		}
	}

	public Vector3 PostcardSize()
	{
		Rect rect = puzzleBackground.GetRectTransform().rect;
		return new Vector3(rect.width, rect.height, 0.0f);
	}

	public void SetPieces(int pieces, bool animated = false)
	{
		int completedCount = BingoPop.Get().Inventory.QuantityOfItem(stageData.CompletedPuzzleName());

		// Once every puzzle is completed on a stage with repeat tier -1, the full piece count is
		// shown whatever count was passed in.
		if (completedCount >= stageData.GetTotalPuzzleCount() && stageData.puzzleRepeatTier == -1)
		{
			puzzle.UpdatePiecesCount(stageData.CurrentPostcardPieceCount(), animated);
		}
		else
		{                               // mid-viable-repeat or mid-non-repeat
			puzzle.UpdatePiecesCount(pieces, animated);
		}

		RefreshPuzzleBevel();
		// Toggles the mask once more and forces a canvas update after the new count is applied.
		puzzle.FlipMask();
	}

	void SetCompletionParticlesActive(bool setActive)
	{
		if (onPostcardCompleteParticleSystems != null)
		{
			foreach (var particle in onPostcardCompleteParticleSystems)
			{
				particle.SetActive(setActive);
			}
		}
	}

	void RefreshPuzzleBevel()
	{
		if (puzzle.pieces == this.stageData.CurrentPostcardPieceCount())
		{
			// The particles turn on only while the bevel is still active, that is on the change to
			// complete, not on every later refresh.
			if (puzzleBevel.gameObject.activeSelf)
			{
				SetCompletionParticlesActive(true);
				puzzleBevel.gameObject.SetActive(false);
			}
		}
		else
		{
			puzzleBevel.gameObject.SetActive(true);
			SetCompletionParticlesActive(false);
		}
	}

	// Let pieceOutsideController know when it can start working
	public void UpdatePieces()
	{
		if (m_OnPiecesAdded != null)
		{
			m_OnPiecesAdded();
		}
	}
}
