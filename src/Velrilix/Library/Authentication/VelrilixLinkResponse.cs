/*
 * Plain data holder for a link reply's result and reason strings, with no checks.
 */
using UnityEngine;

namespace Velrilix.Library.Authentication {
    public class VelrilixLinkResponse
    {
        public string result;
        public string reason;

        public VelrilixLinkResponse()
        {

        }
    }
}
