/*
 * Holds the fields of a login reply: IsValid adds a non-empty refresh_token check to the base
 * checks, and GetServerTime turns the timestamp string into a number.
 */
using UnityEngine;
using System;

namespace Velrilix.Library.Authentication {
    public class VelrilixAuthLoginResponse : VelrilixAuthData
    {
        public string access_token;
        public string refresh_token;
        public string credential;
        public string timestamp;

        public VelrilixAuthLoginResponse()
        {

        }

        public override bool IsValid()
        {
            if (!base.IsValid())
            {
                return false;
            }

            // Only refresh_token is checked here, so a reply with an empty access_token can still
            // pass.
            if (String.IsNullOrEmpty(refresh_token))
            {
                return false;
            }

            return true;
        }

        public void DecodeJWT()
        {
            DecodeJWT(access_token);
        }

        /// <summary>
        /// Empty or unparsable text gives 0; for example "12345" yields 12345, while "12.5" logs an
        /// error and yields 0.
        /// </summary>
        public long GetServerTime()
        {
            if (String.IsNullOrEmpty(timestamp))
            {
                return 0;
            }

            long stime = 0;
            if (!Int64.TryParse(timestamp, out stime))
            {
                Debug.LogError("Can't parse");
                return 0;
            }

            return stime;
        }
    }
}
