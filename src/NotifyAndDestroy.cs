using UnityEngine;

/// <summary>
/// Destroys a finished object or component (timers, particles, tooltips, old profile pictures);
/// one that is already gone is left alone.
/// </summary>
public static class NotifyAndDestroy
{
	public static void Object(GameObject gameObject)
	{
		if (gameObject != null)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public static void Behaviour(UnityEngine.Behaviour behaviour)
	{
		if (behaviour != null)
		{
			UnityEngine.Object.Destroy(behaviour);
		}
	}
}
