/*
 * Destroys the GameObject this component is on when DoDestroyObject is called. Unity completes the
 * destruction at the end of the frame.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour 
{
	public void DoDestroyObject()
	{
		Destroy(gameObject);
	}
}
