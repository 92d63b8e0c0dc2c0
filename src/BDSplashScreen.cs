/*
 * A splash screen button that plays the leave animation and sends the player to the lobby, plus a
 * static helper that shows an internet-required notice. loadingScene is cleared on Start and on
 * every OnEnable, so the Leave animation fires only on the first click per enable, while GoToLobby
 * runs on every click.
 */
using Velrilix.Core;
using UnityEngine;

public class BDSplashScreen : ButtonDelegate
{
    public Animator animator;
    private bool loadingScene;

    /// --------------------------------------------------------------------------------------
    /// <summary>
    /// Use this for initialization
    /// </summary>
    /// --------------------------------------------------------------------------------------
    private void Start()
    {
        // Sets the animator to the normal playback rate of 1.
        this.animator.speed = 1.0f;
        this.loadingScene = false;
    }
    
    private void OnDestroy()
    {
    }

    private void OnEnable()
    {   
        this.loadingScene = false;
    }

    /// --------------------------------------------------------------------------------------
    /// <summary>
    /// Called when button delegate is clicked.
    /// </summary>
    /// --------------------------------------------------------------------------------------
    public override void OnClick()
    {
        if (!this.loadingScene)
        {
            this.animator.SetBool("Leave", true);
            this.loadingScene = true;
        }

        // Runs even when loadingScene is already true, so each repeated click calls GoToLobby
        // again.
        BingoPop.Get().splashScreenController.GoToLobby(true);
    }

    /// --------------------------------------------------------------------------------------
    /// <summary>
    /// Show a internet connectivity required, but action can't be canceled.
    /// </summary>
    /// --------------------------------------------------------------------------------------
    public static GenericWindowView ShowInternetReqOnce()
    {
        var window = (GenericWindowView)WindowController.InstantiateWindowController(
            GenericWindowView.windowViewGenericPrefab);

        // Uses the generic window prefab with a no-connection icon and a single OK label; the
        // window closes itself on confirm.
        window.Setup(
            "BP#We're sorry, but you must have an internet connection just this once. Sorry for the inconvenience.",
            "Sprites/Icons/iconNoConnection"
            , false, "BP#Ok");
        window.SetAutoCloseOnConfirm(true);
        window.Show();

        return window;
    }
}
