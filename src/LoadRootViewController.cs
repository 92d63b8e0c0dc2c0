/*
 * Boot view that waits a few frames after initialization, then logs in, loads game content and
 * moves the view stack to the configured scene, setting platform and analytics options on the way.
 */
using Velrilix.Core;
using Velrilix.Library.Animation;
using UnityEngine;

public class LoadRootViewController : StackableViewController
{
    public string key = string.Empty;

    public string scene;
    public GameObject spinner;

    private int loadingFrameDelay = 0;
    private bool controllerInitialized = false;
    private bool bingopopLoaded = false;

    public override void Initialize()
    {
        if (spinner != null)
        {
            spinner.SetActive(false);
        }

        // Resetting the counter here restarts the frame wait each time the controller is
        // initialized.
        loadingFrameDelay = 0;
        controllerInitialized = true;

        base.Initialize();
    }

    protected override void Update()
    {
        base.Update();

        // space out all Login calls from the config SetCurrentConfig call to give UG time to update and process its config changed event.
        if (controllerInitialized &&
            !bingopopLoaded)
        {
            loadingFrameDelay++;
            // The counter starts at Initialize, and LoadContent first runs on the sixth Update
            // because the counter must exceed 5.
            if (loadingFrameDelay > 5)
            {
                LoadContent();
            }
        }
    }

    private void LoadContent()
    {
        // The flag is set before the login call so that later frames don't start a second login
        // while this one is pending.
        bingopopLoaded = true;

        Game.Login(() =>
        {
            Game.LoadContent(null);
            OnLoginComplete();
        });

        if (spinner != null)
        {
            spinner.SetActive(true);
        }
    }

    private void OnLoginComplete()
    {
        InitializeApplication();
        // Moves to the scene set in the inspector, without animation and with no load callback.
        Game.viewStackController.TransitionTo(scene, false, null);
    }

    private void InitializeApplication()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            Application.runInBackground = true;
        }

        if (VelrilixSettings.BuildPlatformAmazon)
        {
            UniRate.Instance.marketType = UniRateMarketType.AmazonAppstore;
        }
        else
        {
            UniRate.Instance.marketType = UniRateMarketType.GooglePlay;
        }

        BingoPop.Get().analytics.LogAppOpen();
        BingoPop.LogFBEvent("fb_mobile_activate_app");
    }
}
