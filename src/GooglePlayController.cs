/*
 * Handles sign-in to Google Play Games. InitializeGoogleGameServices works as follows. On Amazon
 * builds it reports false. Otherwise it activates the platform once per process and reports true
 * if a user is already signed in. If not, it authenticates the PlayGamesLocalUser, silently or
 * interactively, and passes the result to the completion callback. ResetGooglePlayAuthentication
 * wraps an interactive sign-in, blocks overlapping prompts, and after a success checks that IAP is
 * initialized before continuing or forcing a logout.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Velrilix.Core;

public class GooglePlayController : VelrilixController
{
   public static bool DebugGooglePlay = false;
   /// <summary>
   /// Static, so activation happens only once, however many controllers exist.
   /// </summary>
   static bool googleGameServiceInitialized;
   bool showingGoogleLogin;
   public override void Initialize()
   {
      base.Initialize();
   }

   public override bool LoadContent()
   {
      return base.LoadContent();
   }

   public void InitializeGoogleGameServices(bool silentLogin, Action<bool> completion = null)
   {
      if (VelrilixSettings.BuildPlatformAmazon)
      {
         if(completion != null)
         {
            completion(false);
         }
         return;
      }

      if (!googleGameServiceInitialized) 
      {
         PlayGamesPlatform.DebugLogEnabled = DebugGooglePlay;
         PlayGamesPlatform.Activate();
         googleGameServiceInitialized = true;
      }

      //if already authenticated, do nothing.
      if (Social.localUser != null && Social.localUser.authenticated == true)
      {
         if(completion != null)
         {
            completion(true);
         }
         return;
      }

      PlayGamesLocalUser playGamesUser = Social.localUser as PlayGamesLocalUser;
      if (playGamesUser == null)
      {
         Debug.LogError("Error no PlayGames User");
         if(completion != null)
         {
            completion(false);
         }
         return;
      }

      playGamesUser.Authenticate((bool success) => 
            {
               
               Debug.Log("Google Play Authentication Successful: " + success);

               if(completion != null)
               {
                  completion(success);
               }
            }, silentLogin);
   }
   
   public bool IsAuthenticatedWithGoogleGameService() {
      // Both the activation flag and an authenticated local user are required.
      return googleGameServiceInitialized && Social.localUser != null && Social.localUser.authenticated;
   }

   public void LogOutOfGoogleGameServices()
   {
      PlayGamesPlatform.Instance.SignOut();
   }
   
   public void ResetGooglePlayAuthentication(Action onAuthenticated)
   {
      // While a prompt is open, further calls return at once, and their onAuthenticated callbacks
      // are never called.
      if (showingGoogleLogin)
      {
         return;
      }
      showingGoogleLogin = true;
      // false requests an interactive, not silent, sign-in.
      InitializeGoogleGameServices(false, delegate(bool success)
      {
         showingGoogleLogin = false;
         if (success)
         {
            //Final check to force logout if needed.
            if (!BingoPop.Get().m_paymentProvider.IsIAPInitialized())
            {
               BingoPop.Get().updatesController.ShowForcedLogout("GooglePlayAuthentication",UpdatesController.userIdChangedMessage); //on IAP init failed it is likely user has been switch again.                  
            }
            else
            {
               onAuthenticated();
            }
         }
         else
         {
            // A failed sign-in still calls onAuthenticated, so the caller goes on without Google
            // Play.
            onAuthenticated();
         }
      });
   }

   public override void Update(float deltaTime)
   {
      base.Update(deltaTime);
   }
}
