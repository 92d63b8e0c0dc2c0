/*
 * Inspects the headers of every successful web response for update notices and shows the matching
 * dialogs. HandleRequest, registered in Initialize as an after-response handler, builds a
 * ForcedUpdate from each response and keeps it in update, letting a forced or maintenance notice
 * replace one of another type. The Show methods check the stored notice by type and call
 * UpdateAvailable, which opens either a maintenance window or a version-update window listing the
 * notice's features. Forced logouts open a window that leads to the logout screen; with no canvas
 * yet, the request is queued and retried on each Update.
 */
using System;
using Velrilix.Core;
using Velrilix.Framework.Casual;
using Velrilix.Library.Web;

public class UpdatesController : VelrilixController
{
    public ForcedUpdate update;

    /// <summary>
    /// Canned messages callers can pass to ShowForcedLogout; contentUpdateMessage is its default.
    /// </summary>
    public static string mutexViolationMessage =
        "You have signed in on another device. Please sign in again if you wish to continue playing on this device.";

    public static string inventoryBlockedMessage =
        "There was a problem getting your save data, please ensure you are online and try again.";

    public static string oldInventoryMessage =
        "We need to collect your most recent save data.";

    public static string contentUpdateMessage =
        "We've found some new content for you!\n\nMay we take a moment to grab it for you now?";

    public static string userIdChangedMessage =
        "Great to see you again!\n\nWe need to take a moment to retrieve your progress.";

    /// <summary>
    /// Minimum seconds between two suggested-update prompts.
    /// </summary>
    public static float showSuggestedUpdateInterval = 1800f; //30min

    private const string Icon = "Sprites/Dialogs/Modals/updateAvailable";
    private const string MaintenanceIcon = "Sprites/Dialogs/Modals/maintenanceIcon";

    /// <summary>
    /// At most one queued logout message; a second one arriving while the first waits is dropped.
    /// </summary>
    private ForcedLogoutRequest pendingLogoutRequest;

    /// <summary>
    /// Set whenever UpdateAvailable opens a dialog and cleared only when a non-forced version
    /// window hides; maintenance and forced windows leave it set.
    /// </summary>
    public bool showingDialog
    {
        get;
        protected set;
    }

    private void ShowForcedLogoutMessage(string message)
    {
        // Without a canvas no window can be built, so the message is parked and Update retries it
        // every frame.
        if (CasualSceneManager.GetCanvas() == null)
        {
            if (pendingLogoutRequest == null)
                pendingLogoutRequest = new ForcedLogoutRequest(message);
            return;
        }

        // The pending request is cleared only after Show succeeds; if window setup throws, the
        // error is logged and the request stays queued for the next Update.
        try
        {
            var view = (WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab)) as GenericWindowView;
            view.Setup(message, Icon, false, "BP#OK", null, null, null);

            view.localizedMessage = false;
            view.showCloseButton = DialogController.ConditionalBool.False;
            view.SetConfirmButtonCallback(() =>
            {
                GoToSplashScreen();
            });
            view.SetTitle("BP#New Login Found");
            view.SetAlwaysOnTop();
            view.Show();

            pendingLogoutRequest = null;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }

    public override void Initialize()
    {
        update = null;
        // Every web response now passes through HandleRequest; update starts null, so no dialog
        // shows until a response carries a notice.
        VelrilixWebController.Get().AddAfterResponseHandler(HandleRequest);
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        if (pendingLogoutRequest != null)
            ShowForcedLogoutMessage(pendingLogoutRequest.Message);
    }

    public bool IsForcedMaintenanceMode()
    {
        if (update != null)
            return update.IsUpdateAvailable() && update.updateType == "maintenance";
        return false;
    }

    public bool AreForceUpdatesAvailable()
    {
        if (update != null)
            return update.IsUpdateAvailable() && update.updateType == "forced";
        return false;
    }

    /// <summary>
    /// Starts one interval in the past so the first suggested update can show at once: at time 5
    /// the check is 5 &lt; -1800 + 1800 = 0, which is false.
    /// </summary>
    public float lastShownSuggestedUpdateTime = -showSuggestedUpdateInterval;
    public bool AreSuggestedUpdatesAvailable()
    {
        // Within 1800 seconds of the last shown prompt this reports nothing, even if a suggested
        // notice is stored.
        if (UnityEngine.Time.time < (this.lastShownSuggestedUpdateTime + UpdatesController.showSuggestedUpdateInterval))
        {
            return false;
        }

        if (update != null)
            return update.IsUpdateAvailable() && update.updateType == "suggested";
        return false;
    }

    /// <summary>
    /// Any type other than "maintenance" takes the version-update path, and only "suggested" gets a
    /// Skip button.
    /// </summary>
    private void UpdateAvailable(Object sender, object key, ForcedUpdate update, ForcedUpdate old)
    {
        if (update != null)
        {
            showingDialog = true;

            if (update.updateType == "maintenance")
            {
                string msg = "BP#We'll be right back!\nBingo Pop is taking a short break for Maintenance and game improvements. Stay tuned!";
                // The heading is localized here while feature lines are appended as received; the
                // windows set localizedMessage to false to show the assembled text as is.
                msg = LM.Text(msg) + "\n";
                foreach (string feature in update.features)
                {
                    msg += "- " + feature + "\n";
                }

                ShowMaintenanceMode(msg);
            }
            else
            {
                string msg = LM.Text("BP#There is a new version of Bingo Pop available!\nUpdate now to get all the latest features:") + "\n";
                foreach (string feature in update.features)
                {
                    msg += "- " + feature + "\n";
                }

                string skipText = null;
                if (update.updateType == "suggested")
                {
                    skipText = "BP#Skip";
                }

                ShowVersionUpdateMessage(msg, skipText, update);
            }
        }
    }

    public void ShowForcedLogout(string source, string message = null)
    {
        BingoPop.Get().analytics.SendLegacyLog(LogNames.ForcedLogout, source);

        if (message == null)
        {
            message = UpdatesController.contentUpdateMessage;
        }

        ShowForcedLogoutMessage(message);
    }

    public void ShowMaintenence()
    {
        if (IsForcedMaintenanceMode())
        {
            UpdateAvailable(null, null, this.update, null);
        }
    }

    public void ShowForcedUpdates()
    {
        if (this.AreForceUpdatesAvailable())
        {
            UpdateAvailable(null, null, this.update, null);
        }
    }

    public void ShowSuggestedUpdates()
    {
        if (this.AreSuggestedUpdatesAvailable())
        {
            // Stamped before showing, so the next prompt waits a full interval whether or not the
            // player skips.
            this.lastShownSuggestedUpdateTime = UnityEngine.Time.time;
            UpdateAvailable(null, null, this.update, null);
        }
    }

    public void HandleRequest(VelrilixRequest request)
    {
        // Failed responses are ignored so their headers cannot replace a stored notice.
        if (!String.IsNullOrEmpty(request.Error))
        {
            return;
        }

        ForcedUpdate newUpdate = new ForcedUpdate(request.ResponseHeaders);

        if (!newUpdate.IsUpdateAvailable())
        {
            return;
        }

        // A stored notice is replaced only when none exists or the new one is forced or
        // maintenance and differs in type: a stored "suggested" gives way to "forced", a stored
        // "forced" never gives way to "suggested", and a repeat of the same type keeps the first.
        if (update == null ||
            (update.updateType != "forced" && newUpdate.updateType == "forced") ||
            (update.updateType != "maintenance" && newUpdate.updateType == "maintenance"))
        {
            this.update = newUpdate;
        }
    }

    public static GenericWindowView ShowVersionUpdateMessage(string message, string skipText, ForcedUpdate update)
    {
        var window = (WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab)) as GenericWindowView;
        window.Setup(message, Icon, false, "BP#Update", null, skipText, null);

        window.localizedMessage = false;

        // Forced updates get no close button and keep showingDialog set; other types reset it when
        // the window hides.
        if (update.updateType == "forced")
        {
            window.showCloseButton = DialogController.ConditionalBool.False;
        }
        else
        {
            window.SetOnHidden(() =>
            {
                BingoPop.Get().updatesController.showingDialog = false;
            });
        }

        // Confirm always runs OpenUpdate; reject, the Skip button, just closes the window.
        window.SetConfirmButtonCallback(update.OpenUpdate);
        window.SetAutoCloseOnReject(true);

        window.SetTitle("BP#Update Available");
        window.GetComponentInParent<WindowView> ().overlayColor = new UnityEngine.Color (255f, 255f, 255f, 255f);
        
        window.SetAlwaysOnTop();
        window.Show();

        return window;
    }

    public static GenericWindowView ShowMaintenanceMode(string message)
    {
        var window = (WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab)) as GenericWindowView;
        window.Setup(message, MaintenanceIcon, false, "BP#Ok", null, null, null);

        window.localizedMessage = false;
        window.showCloseButton = DialogController.ConditionalBool.False;
        window.SetTitle("BP#Offline for Maintenance");
        window.Show();

        return window;
    }

    /// <summary>
    /// Exits any running game flow before switching to the logout screen.
    /// </summary>
    private static void GoToSplashScreen()
    {
        if (BingoPop.Get().gameFlowController.CurrentGameFlowExists())
        {
            BingoPop.Get().gameFlowController.ExitFlow();
        }
        BingoPop.Get().GoToLogoutScreen();
    }

    /// <summary>
    /// Holds the message of a logout that arrived before a canvas existed, until Update can show
    /// it.
    /// </summary>
    public class ForcedLogoutRequest
    {
        public string Message;

        public ForcedLogoutRequest(string message)
        {
            Message = message;
        }
    }

}
