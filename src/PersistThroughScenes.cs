using UnityEngine;

/// <summary>
/// Keeps its game object (an object pool, the image cache) when a new scene loads.
/// </summary>
public class PersistThroughScenes : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
