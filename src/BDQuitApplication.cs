/*
 * On click, logs an app-quit analytics event and then quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDQuitApplication : ButtonDelegate
{
  public override void OnClick()
  {
    BingoPop.Get().analytics.SendLegacyLog("application", "app_quit");
    Application.Quit();
  }
}
