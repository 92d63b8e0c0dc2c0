// The engine's part of starting the game, and no more: builds the first scene (StartUp) as Unity
// would load it, with its serialized fields set before Awake, then runs frames of the engine
// stand-in's player loop. The game's log goes to the console.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int maxFrames = args.Length > 0 ? int.Parse(args[0]) : 900;

        SceneManager.sceneLoaded += (loaded, mode) => Console.WriteLine("Host: frame " + Time.frameCount + ": scene " + loaded.name + " loaded");

        GameObject adjustObject = new GameObject("Adjust");
        BPAdjust adjust = adjustObject.AddComponent<BPAdjust>();

        // An inactive object gets Awake only when activated, so the fields are in place first.
        GameObject gameObject = new GameObject("BingoPop");
        gameObject.SetActive(false);
        BingoPop game = gameObject.AddComponent<BingoPop>();
        game.m_adjust = adjust;
        game.m_bDebugStartup = true;
        gameObject.SetActive(true);

        GameObject rootObject = new GameObject("LoadRootViewController");
        rootObject.SetActive(false);
        LoadRootViewController root = rootObject.AddComponent<LoadRootViewController>();
        root.scene = "SplashScreenView";
        rootObject.SetActive(true);

        bool reached = EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == root.scene, maxFrames);
        // A few more frames, so the new scene's first updates show in the log.
        EngineLoop.RunFrames(30);

        Console.WriteLine(reached
            ? "Host: reached " + root.scene + ", user " + game.GetUserID()
            : "Host: " + root.scene + " not reached in " + maxFrames + " frames");
        EngineLoop.Quit();
        return reached ? 0 : 1;
    }
}
