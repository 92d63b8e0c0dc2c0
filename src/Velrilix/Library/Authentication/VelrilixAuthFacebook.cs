/*
 * Supplies a Facebook access token and user ID through the shared auth-provider interface, using
 * the Facebook Unity SDK for setup and login. Initialize starts SDK setup, and its callback
 * records whether the SDK is ready and already has a session. The query methods require that, plus
 * the inherited m_bInitialized flag. GetAuthenticationToken and GetUserID answer at once from the
 * current SDK session. Otherwise they start a login with the read permissions and call themselves
 * again with auto-login off. Any path that cannot answer hands off to the base class, which
 * reports (false, empty string).
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Library.Authentication
{
    public class VelrilixAuthFacebook : VelrilixAuthProvider
    {
        /// <summary>
        /// Tracks setup and login progress; written by Initialize, the init callback,
        /// LoginToFacebook and the fallback branches of the query methods.
        /// </summary>
        protected FacebookProviderState providerState;
        protected enum FacebookProviderState
        {
            Uninitialized,
            Initialized,
            LoginStarted,
            LoginComplete,
            LoggedOut
        }

        /// <summary>
        /// Set when the init callback has run, whether or not the SDK actually initialized.
        /// </summary>
        bool m_bFacebookInitDone;
        public VelrilixAuthFacebook() { }

        /// <summary>
        /// Resets the state first so a failed init leaves it Uninitialized; when the SDK is already
        /// up the callback runs synchronously, so both branches settle the state the same way.
        /// </summary>
        public override void Initialize()
        {
            providerState = FacebookProviderState.Uninitialized;

            if (!FB.IsInitialized)
            {
                FB.Init(OnFacebookInitialized);
            }
            else
            {
                OnFacebookInitialized();
            }

            //Ensure init happens after ukencontroller's auto login,
            //allowing the provider state to settle.
            base.Initialize();
        }

        private void OnFacebookInitialized()
        {
            if (FB.IsInitialized)
            {
                providerState = FacebookProviderState.Initialized;
            }
            else
            {
                Debug.LogError("Facebook not init");
            }

            // A session the SDK already holds skips straight to LoginComplete.
            if (FB.IsInitialized && FB.IsLoggedIn)
            {
                providerState = FacebookProviderState.LoginComplete;
            }
            
            m_bFacebookInitDone = true;            
        }

        /// <summary>
        /// Means the init attempt finished, not that it succeeded; pair it with FB.IsInitialized
        /// for that.
        /// </summary>
        public bool IsFacebookReady()
        {
            return m_bFacebookInitDone;
        }

        public override void GetAuthenticationToken(Action<bool, string> onQueryComplete, bool allowAutoLogin = true)
        {
            bool responseSent = false;

            // Both checks run before bailing so each failed precondition is logged.
            if (!m_bInitialized)
            {
                Debug.LogError("Must init facebook auth module before getting token");
                responseSent = true;
            }

            if (!FB.IsInitialized)
            {
                Debug.LogError("facebook must be initialized before attempting to get a token");
                responseSent = true;
            }

            //Cleanup early bail clauses
            if (responseSent)
            {
                providerState = FacebookProviderState.Uninitialized;
                base.GetAuthenticationToken(onQueryComplete, true);
                return;
            }

            if (FB.IsLoggedIn)
            {
                if (onQueryComplete != null)
                {
                    onQueryComplete(true, AccessToken.CurrentAccessToken.TokenString);
                }
            }
            else if (allowAutoLogin)
            {
                // The retry ignores the login result and re-checks FB.IsLoggedIn; passing false
                // makes the second call either answer or fall to the logged-out branch, so one
                // call triggers at most one login.
                LoginToFacebook((success) => {
                    //Retry after login complete without allowing auto login
                    GetAuthenticationToken(onQueryComplete, false);
                });
            }
            else
            {
                Debug.LogError("Logged out of faceboook");
                providerState = FacebookProviderState.LoggedOut;
                base.GetAuthenticationToken(onQueryComplete, true);
            }
        }

        /// <summary>
        /// Same flow as GetAuthenticationToken, but answers with the SDK session's user ID.
        /// </summary>
        public override void GetUserID(Action<bool, string> onQueryComplete, bool allowAutoLogin = true)
        {
            if (!m_bInitialized || !FB.IsInitialized)
            {
                Debug.LogError("Facbook not init");
                providerState = FacebookProviderState.Uninitialized;
                base.GetUserID(onQueryComplete, true);
                return;
            }

            if (FB.IsLoggedIn)
            {
                if (onQueryComplete != null)
                {
                    onQueryComplete(true, AccessToken.CurrentAccessToken.UserId);
                }
            }
            else if (allowAutoLogin)
            {
                //Attempt login if neccesary, then retry after login complete
                LoginToFacebook((success) => {
                    //Retry after login complete without allowing auto login
                    GetUserID(onQueryComplete, false);
                });
            }
            else
            {
                providerState = FacebookProviderState.LoggedOut;
                base.GetUserID(onQueryComplete, true);
            }
        }

        /// <summary>
        /// Permissions requested by LoginToFacebook; override to ask for a different set.
        /// </summary>
        public virtual List<string> GetReadPermissions()
        {
            return new List<string> { "public_profile", "email", "user_friends" };
        }

        private void LoginToFacebook(Action<bool> onLoginComplete)
        {
            providerState = FacebookProviderState.LoginStarted;
            FB.LogInWithReadPermissions(GetReadPermissions(), (result) => OnFacebookLogin(result, onLoginComplete));
        }

        protected virtual void OnFacebookLogin(ILoginResult fbLoginResult, Action<bool> OnLoginComplete)
        {
            if (!string.IsNullOrEmpty(fbLoginResult.Error))
            {
                Debug.LogError(fbLoginResult.Error);
            }

            // True when the login was cancelled, or when no token came back together with an error
            // message; the retry lambdas in this class do not read this value.
            bool success = fbLoginResult.Cancelled ||
                (fbLoginResult.AccessToken == null && !string.IsNullOrEmpty(fbLoginResult.Error));

            if (OnLoginComplete != null)
            {
                OnLoginComplete(success);
            }
        }
    }
}
