using System;

namespace Velrilix.Library.Localization {
	/// <summary>
	/// Delegate declarations used in the Localization namespace.
	/// </summary>
	public delegate void LoadCompletedFunc( bool bSucces, object Data );		
}
