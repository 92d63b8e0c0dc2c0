// Stands in for the Adjust SDK for Unity (com.adjust.sdk.Adjust): the component starts in the environment it is
// given and tracks no attribution. The game's AdjustEnvironment enum lives in its own scripts (src/), which this
// assembly cannot see, so the environment is held as an enum value of the caller's type.
using System;
using UnityEngine;

namespace com.adjust.sdk
{
	public class Adjust : MonoBehaviour
	{
		public Enum environment;

		protected virtual void Awake()
		{
			Debug.Log("Adjust: started in the " + environment + " environment; no attribution is tracked");
		}
	}
}
