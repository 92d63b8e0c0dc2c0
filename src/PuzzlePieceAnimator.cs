/*
 * Flies puzzle pieces from a source piece through a handle point to a target along Bezier paths,
 * building on PathAnimator. AnimatePieces jiggles the source piece, caps the number of flights at
 * 20 and starts staggered flights on timers. Each flight plays a swoosh on launch and a landing
 * sound on arrival. When more than one flight runs, a timer set to one flight's duration plays a
 * starburst, with the fuller sound if merged pieces now reach the next puzzle level. Timers are
 * tracked so OnDestroy can cancel them, and the sound path lists are loaded once and shared
 * statically.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Velrilix.Library.Audio;
using Velrilix.Library.Animation;


public class PuzzlePieceAnimator : PathAnimator
{
	public const float PuzzlePieceFlyDuration = 1.15f;
    
	public GameObject puzzlePiece;
	public GameObject handle;
	public GameObject target;
	public StarburstHelper starburst;	

	private Stage stage;
	private string itemKey;

	private static string postcardAddSoundPath = "Audio/Menu/postcardAdd";
	private static string postcardAddFullSoundPath = "Audio/Menu/postcardAddFull";
	private Vector3 basePuzzlePieceScale;

	private static List<string> swooshSoundPaths;
	private static List<string> postcardLandSoundPaths;
	public Vector2 randomRange;

	private static float PuzzleJiggleDuration = 0.8f;

	private bool HidePuzzlePieceAfterJiggle;

	private List<BPTimer> timers = new List<BPTimer>();


	private void Start() 
	{
		// The base scale is captured once so each AnimatePieces call can reset the piece after an
		// earlier jiggle.
		this.basePuzzlePieceScale = this.puzzlePiece.transform.localScale;

		durationOfEachAnimation = PuzzlePieceFlyDuration;
		UpdateItemKey(BingoPop.Get().lobbyController.currentStage);

		if (swooshSoundPaths == null)
		{
			swooshSoundPaths = BingoPop.Get().Resources.GetAssetPathsMatching("Audio/Menu/swoosh");

		}

		if (postcardLandSoundPaths == null)
		{
			postcardLandSoundPaths = BingoPop.Get().Resources.GetAssetPathsMatching("Audio/Menu/postcardLand");

		}
	}

	private void OnDestroy()
	{
		foreach (BPTimer timer in this.timers)
		{
			if (timer !=null)
			{
				timer.Cancel();
			}
		}
	}

	private void UpdateItemKey(Stage stage)
	{
		this.stage = stage;
		itemKey = stage.UnmergedPuzzleName();
	}

	public override void StartAnimations(Action onFinish)
	{
		// The stagger shrinks as the count grows, so all launches begin within 0.55 s. With 10
		// pieces they start 0.055 s apart, the last at 0.495 s.
		durationBetweenStartOfAnimations = 0.55f / numberOfAnimations;

		for (int i = 0; i < numberOfAnimations; i++)
		{
			// Each flight gets its own random offset. The handle receives half of it, so paths
			// spread most near the target.
			Vector3 randomVariance = new Vector3(
				UnityEngine.Random.Range(-randomRange.x, randomRange.x),
				UnityEngine.Random.Range(-randomRange.y, randomRange.y),
				-0.3f
				);

			BPTimer swooshTimer = BPTimerController.ScheduleTimer (durationBetweenStartOfAnimations * i, () => {
				List<Vector3> points = new List<Vector3>{
					puzzlePiece.transform.localPosition,
					handle.transform.localPosition + randomVariance / 2f,
					target.transform.localPosition + randomVariance
				};

				BingoPop.Get().audioManager.PlayRandomSound(swooshSoundPaths, SoundCategory.SFX, null);

				StartAnimationBezier(points, delegate() {
					BingoPop.Get().audioManager.PlayRandomSound(postcardLandSoundPaths, SoundCategory.SFX, null);
				});
			});

			this.timers.Add(swooshTimer);
		}

		// With a single flight, onFinish is never scheduled, so no starburst or fanfare plays.
		if (numberOfAnimations > 1)
		{
			BPTimer onFinishTimer = BPTimerController.ScheduleTimer(durationOfEachAnimation, onFinish);

			this.timers.Add(onFinishTimer);
		}
	}

	private bool HasMergedEnoughToRedeemPostcard( Stage stageData )
	{
		string mergedPuzzleName = stageData.MergedPuzzleName();
		int totalPuzzleSets = BingoPop.Get().Inventory.QuantityOfItem( mergedPuzzleName );
		
		string completedPuzzleName = stageData.CompletedPuzzleName();
		int totalPuzzlesCompleted = BingoPop.Get().Inventory.QuantityOfItem( completedPuzzleName );
		
		// A stage with no puzzles, or with every puzzle completed, is never redeemable. Otherwise
		// the merged count is compared with the cumulative piece total for the next level.
		if ( stageData.GetTotalPuzzleCount() == 0 )
		{
			return false;
		}
		
		if (totalPuzzlesCompleted >= stageData.GetTotalPuzzleCount())
		{
			return false;
		}
		
		int nextPuzzleLevel = totalPuzzlesCompleted + 1;
		int totalPiecesRequired = stageData.GetTotalPieceCountForPuzzle(nextPuzzleLevel);
		
		if (totalPuzzleSets >= totalPiecesRequired)
		{
			return true;
		}
		
		return false;
	}

	private void PlaySturburstAnimation()
	{
		//Is Complete? Then bigger fanfare!
		if (this.HasMergedEnoughToRedeemPostcard(this.stage))
		{
			BingoPop.Get().audioManager.PlaySound(postcardAddFullSoundPath, SoundCategory.SFX, null);
		}
		else
		{
			BingoPop.Get().audioManager.PlaySound(postcardAddSoundPath, SoundCategory.SFX, null);
		}
		
		starburst.play();
		starburst.gameObject.transform.SetParent(this.transform, false);
		starburst.gameObject.transform.position = target.transform.position;
	}

	protected override GameObject PrepareObject()
	{
		GameObject trailingPiece = Instantiate(puzzlePiece);
		trailingPiece.GetComponent<Image>().enabled = true;
		trailingPiece.transform.SetParent(puzzlePiece.transform.parent, false);
		// Each trailing copy is enabled, scaled to 0.72 and placed at the source piece's local
		// position under the same parent.
		trailingPiece.transform.localScale = new Vector3(0.72f, 0.72f, 0.72f);
		trailingPiece.transform.localPosition = puzzlePiece.transform.localPosition;

		return trailingPiece;
	}

	[ContextMenu("Test Pieces")]
	private void TestMethod()
	{
		this.AnimatePieces(10, true);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(this.puzzlePiece.transform.position, 10);
		Gizmos.DrawSphere(this.handle.transform.position, 10);
		Gizmos.DrawSphere(this.target.transform.position, 10);
	}

	public void AnimatePieces(int totalPieces, bool finalAdd)
	{
		if (totalPieces > 0)
		{
			this.puzzlePiece.transform.localScale = this.basePuzzlePieceScale;

			if (finalAdd)
			{
				this.HidePuzzlePieceAfterJiggle = true;
			} else
			{
				this.HidePuzzlePieceAfterJiggle = false;
			}

			VelrilixAnim.Get().PopAndJiggle(this.puzzlePiece, PuzzleJiggleDuration, this.JiggleComplete);

			// For example, 35 pieces produce 20 flights.
			numberOfAnimations = Mathf.Min(20, totalPieces);

			this.StartAnimations(delegate() {
				PlaySturburstAnimation();
			});
		}
	}

	private void JiggleComplete()
	{
		if (this.HidePuzzlePieceAfterJiggle)
		{
			// The flag is cleared so a later jiggle from a non-final add leaves the piece visible.
			this.HidePuzzlePieceAfterJiggle = false;
			this.puzzlePiece.SetActive(false);
		}
	}
}
