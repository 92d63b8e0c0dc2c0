using System.Collections;
using UnityEngine;

namespace Velrilix.Core
{
	/// <summary>
	/// Runs coroutines for code that is no MonoBehaviour, or whose object may be disabled, on a
	/// hidden object that lives across scene loads.
	/// </summary>
	public class VelrilixSubroutineController : MonoBehaviour
	{
		private static VelrilixSubroutineController s_runner;

		public static new Coroutine StartCoroutine(IEnumerator routine)
		{
			if (s_runner == null)
			{
				GameObject runnerObject = new GameObject("VelrilixSubroutineController");
				DontDestroyOnLoad(runnerObject);
				s_runner = runnerObject.AddComponent<VelrilixSubroutineController>();
			}

			return ((MonoBehaviour)s_runner).StartCoroutine(routine);
		}
	}
}
