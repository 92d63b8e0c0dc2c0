using UnityEngine;

namespace Velrilix.Library.Animation
{
	public static class RotationHelper
	{
		/// <summary>
		/// A rotation of the given degrees about the z axis.
		/// </summary>
		public static Quaternion zRotation(float degrees)
		{
			return Quaternion.Euler(0f, 0f, degrees);
		}
	}
}
