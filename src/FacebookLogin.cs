/*
 * Button that connects Facebook when online and not yet linked, then runs the completion callback
 * and hides a dialog; when offline it shows an internet-required message instead.
 */
using System;
using UnityEngine;

public class FacebookLogin : ButtonDelegate
{
   public Action completion;

   public GameObject content;

   public DialogController dialogController;

   public override void OnClick()
   {
      if(BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
      {
         // When already Facebook-authenticated, the click does nothing and no dialog is hidden.
         if (BingoPop.Get().authenticator.authenticationStatus != Authenticator.AuthenticationStatus.FacebookAuthenticated)
         {
            BingoPop.Get().authenticator.ConnectFacebook(delegate (bool success)
            {
               // Runs whether or not the connection succeeded; success is not checked.
               if(completion != null)
               {
                  completion();
               }

               if (content != null)
               {
                  // A child DialogController under content is hidden in preference to
                  // dialogController.
                  DialogController childDialogController = content.GetComponentInChildren<DialogController>();
                  if (childDialogController != null)
                  {
                     childDialogController.Hide(0);
                     return;
                  }
               }

               dialogController.Hide(0);
            });
         }
      }
      else
      {
         OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
      }
   }
}
