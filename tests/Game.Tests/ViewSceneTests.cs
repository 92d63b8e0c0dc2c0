using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A scene change through the view stack: the scene is loaded through the engine stand-in, its
// controller registers when its objects start, the outgoing controller transitions out and the
// incoming one is initialized, told its scene loaded, and transitions in.
[Collection("Start")]
public class ViewSceneTests
{
    // A scene's root script as a scene would hold it, noting the calls the scene manager makes.
    private class RecordingSceneController : StackableViewController
    {
        public static List<string> Calls = new List<string>();

        public override void Initialize()
        {
            base.Initialize();
            Calls.Add(name + ".Initialize");
        }

        public override void OnSceneLoaded()
        {
            Calls.Add(name + ".OnSceneLoaded");
        }

        public override void TransitionOut(System.Action completion, bool animated)
        {
            Calls.Add(name + ".TransitionOut");
            base.TransitionOut(completion, animated);
        }

        public override void TransitionIn(System.Action completion, bool animated)
        {
            Calls.Add(name + ".TransitionIn");
            base.TransitionIn(completion, animated);
        }
    }

    [Fact]
    public void TransitionToLoadsTheSceneAndHandsOverToTheControllerThatRegistersInIt()
    {
        EngineLoop.Reset();
        RecordingSceneController.Calls.Clear();
        ViewStackController stack = new ViewStackController();

        RecordingSceneController first = new GameObject("LobbyView").AddComponent<RecordingSceneController>();
        EngineLoop.RunFrame();
        Assert.Same(first, stack.m_ActiveSceneController);

        // The load completes in the next frame, as in Unity; the outgoing controller is kept.
        stack.TransitionTo("GameIntroScene", false);
        EngineLoop.RunFrame();
        Assert.Equal("GameIntroScene", SceneManager.GetActiveScene().name);
        Assert.Same(first, stack.m_ActiveSceneController);

        // The new scene's objects, as the scene would hold them.
        RecordingSceneController second = new GameObject("GameIntroScene").AddComponent<RecordingSceneController>();
        EngineLoop.RunFrame();

        Assert.Same(second, stack.m_ActiveSceneController);
        Assert.True(first == null);
        Assert.True(second.gameObject.activeSelf);
        Assert.Equal(new[] { "LobbyView.Initialize", "LobbyView.OnSceneLoaded", "LobbyView.TransitionOut",
            "GameIntroScene.Initialize", "GameIntroScene.OnSceneLoaded", "GameIntroScene.TransitionIn" }, RecordingSceneController.Calls);
    }

    [Fact]
    public void TransitionToTheSceneAlreadyOnItsWayIsSkipped()
    {
        EngineLoop.Reset();
        ViewStackController stack = new ViewStackController();
        stack.TransitionTo("LobbyView", false);

        bool? loaded = null;
        stack.TransitionTo("LobbyView", false, success => loaded = success);

        Assert.False(loaded);
    }
}
