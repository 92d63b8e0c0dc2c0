/*
 * Window state for the postcard screen. Start sets the postcard view up for the lobby's current
 * stage, loads its textures and shows the active merged piece count without animating. Each
 * transition in logs an open event before the base transition runs.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

public class PostcardWindowState : WindowState
{
	public PostcardView postcardView;

	public const float AddPiecesAnimationDuration = 0.55f;

	protected override void Start()
	{
        base.Start();
        Stage stage = BingoPop.Get().lobbyController.currentStage;
        postcardView.Setup(stage);
		postcardView.UpdatePuzzleTextures();

		int mergedPuzzle = BingoPop.Get().Inventory.ActiveMergedPostcardPieces(stage);
		postcardView.SetPieces(mergedPuzzle, false);
	}

    public override void TransitionViewsIn(bool animated, Action<WindowState> configureWindowStateBlock = null)
    {
		PostcardLogger logger = new PostcardLogger(BingoPop.Get().lobbyController.currentStage);
		logger.LogOpen();

        base.TransitionViewsIn(animated);
    }

    public override void TransitionViewsOut(Action completion)
    {
        base.TransitionViewsOut(completion);
    }
}
