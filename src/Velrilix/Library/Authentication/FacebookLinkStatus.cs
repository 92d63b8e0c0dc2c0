/*
 * Result of linking a Facebook account: linked, failed with an error, or refused because the
 * account is already linked.
 */
using Velrilix.Core;
using Velrilix.Framework.Casual;
using UnityEngine;
using Facebook.Unity;

namespace Velrilix.Library.Authentication 
{
	public enum FacebookLinkStatus
	{
		Linked,
		NotLinked_Error,
		NotLinked_AccountAlreadyLinked
	}
}
