using UnityEngine;

namespace Velrilix.Core
{
	/// <summary>
	/// Base of the framework's settings assets.
	/// </summary>
	public class VelrilixObject : ScriptableObject
	{
	}
}
