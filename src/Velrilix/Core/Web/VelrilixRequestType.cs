/*
 * Request methods passed to the Velrilix web controller; GET is the default value.
 */
using UnityEngine;

namespace Velrilix.Core.Web
{
	public enum VelrilixRequestType
	{
		GET,
		POST
	}
}
