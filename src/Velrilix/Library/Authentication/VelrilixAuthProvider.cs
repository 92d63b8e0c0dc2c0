/*
 * Default auth provider: both queries report (false, empty string) to the callback and skip a null
 * callback. Subclasses override them and call these base versions as their failure answer.
 */
using UnityEngine;
using System;

namespace Velrilix.Library.Authentication
{
    public class VelrilixAuthProvider : Velrilix.Core.VelrilixController
    {

        public VelrilixAuthProvider() { }

        public virtual void GetAuthenticationToken(Action<bool, string> onQueryComplete, bool allowAutoLogin = true)
        {
            //Unimplemented, clients are not authorized by default
            if (onQueryComplete != null)
            {
                onQueryComplete(false, string.Empty);
            }
        }

        public virtual void GetUserID(Action<bool, string> onQueryComplete, bool allowAutoLogin = true)
        {
            //Unimplemented, clients are not authorized by default
            if (onQueryComplete != null)
            {
                onQueryComplete(false, string.Empty);
            }
        }


    }
}
