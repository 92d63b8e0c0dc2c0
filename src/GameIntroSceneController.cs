/*
 * Scene shown before a game starts: it records its scene state for the user controller, picks
 * background sprites from the lobby's current stage, and once loaded it transitions in and
 * advances the game flow to the next step.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameIntroSceneController : BaseSceneController {

    public static string sceneName = "GameIntroScene";

    public override void Initialize() {
        gameSceneID = UserController.GameSceneState.GameIntro;
        base.Initialize();
    }

    public override string GetBackgroundSpritePath() {
        if ( Game != null ) {
            return Game.lobbyController.currentStage.BackgroundSpritePath;
        }
        // Used when no Game exists, so there is no stage to read a background from.
        return "Sprites/Lobby/standardLobbyBG";
    }

    public override string LastBackgroundSprite { // This HAS to be a Hack... But Definitely Ship-able
        get {
            // One-shot flag: the first read after it is set returns the lobby background and
            // clears the flag, and later reads return the stage background. The getter never
            // returns the value stored by the setter.
            if ( Game.lobbyController.useLobbyBackground ) {
                Game.lobbyController.useLobbyBackground = false;
                return Game.lobbyController.LobbyBackground;
            }
            return Game.lobbyController.currentStage.BackgroundSpritePath;
        }
        set {
            base.LastBackgroundSprite = value;
        }
    }

    public override void OnSceneLoaded() {
        base.OnSceneLoaded();

        // The scene transitions in first, and only then is the game flow moved to its next step.
        TransitionIn(null, true);

        if ( Game != null ) {
            Game.gameFlowController.GoToNextStep();
        }
    }

    protected override void OnTransitionInFinalized() {
        base.OnTransitionInFinalized();
    }
}
