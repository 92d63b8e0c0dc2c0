/*
 * Logs a GameObject's name, then the name of each ancestor from its parent up to the root. An
 * object with no parent logs only its own name.
 */
using UnityEngine;

using Velrilix.Core;

public class Debugging : VelrilixController
{
	public static void LogObjectBranch( GameObject go )
	{
		Debug.Log( "Branch for: " + go.name );

		if ( go.transform.parent == null )
		{
			return;
		}

		go = go.transform.parent.gameObject;
		while ( go != null )
		{
			Debug.Log( go.name );
			if ( go.transform.parent == null )
			{
				break;
			}

			go = go.transform.parent.gameObject;
		}
	}
}
