using System;

namespace Velrilix.Library.Audio
{
	/// <summary>
	/// One sound of a sound event: the resource path of its clip, or, when localized, the
	/// translation key of that path.
	/// </summary>
	[Serializable]
	public class VelrilixSound
	{
		public string audioPath;
		public bool localized;
	}
}
