using System.Collections.Generic;

namespace BPUtil
{
	/// <summary>
	/// List helpers as extension methods.
	/// </summary>
	public static class ListExtensions
	{
		public static void Shuffle<T>(this List<T> list)
		{
			ListHelper.Shuffle(list);
		}
	}
}
