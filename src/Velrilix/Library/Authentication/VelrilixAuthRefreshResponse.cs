/*
 * Holds a token refresh reply, which counts as valid only when the base checks pass and
 * access_token is non-empty.
 */
using UnityEngine;

namespace Velrilix.Library.Authentication {
    public class VelrilixAuthRefreshResponse : VelrilixAuthData
    {
        public string access_token;

        public VelrilixAuthRefreshResponse()
        {

        }

        public override bool IsValid()
        {
            if (!base.IsValid())
            {
                return false;
            }

            if (string.IsNullOrEmpty(access_token))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes access_token to the DecodeJWT overload that takes a string.
        /// </summary>
        public void DecodeJWT()
        {
            DecodeJWT(access_token);
        }
    }
}
