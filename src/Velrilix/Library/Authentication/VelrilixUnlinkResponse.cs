/*
 * Plain data holder for an unlink reply: message text, numeric timestamp and integer status, with
 * no checks.
 */
using UnityEngine;


namespace Velrilix.Library.Authentication {
    public class VelrilixUnlinkResponse
    {
        public string message;
        public long timestamp;
        public int status;

        public VelrilixUnlinkResponse()
        {

        }
    }
}
