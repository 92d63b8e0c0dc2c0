using System;

namespace Velrilix.Library.Analog
{
	/// <summary>
	/// The clock events are stamped with; the game gives its server-corrected time.
	/// </summary>
	public class AnalogTime
	{
		public virtual DateTime GetDateTime()
		{
			return DateTime.UtcNow;
		}
	}
}
