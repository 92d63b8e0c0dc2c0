/*
 * Names the two request methods, GET and POST, that a caller can pick.
 */
namespace Velrilix.Core
{
	public enum VelrilixRequestType
	{
		GET,
		POST
	}
}
