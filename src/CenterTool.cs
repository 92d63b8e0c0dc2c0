/*
 * Runs in edit mode as well. It moves this object to the centre of the assigned sprite's bounds,
 * optionally shifted by half its own renderer size, then clears the reference so the move happens
 * once per assignment. CenterBasedOnPivot places a GameObject so that its sprite's bounds centre
 * lands on imageCenter.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CenterTool : MonoBehaviour
{
	public SpriteRenderer sprRenderer;

	public bool centerTopLeftPivot;

	void Update()
	{
		if ( sprRenderer != null )
		{
			transform.position = sprRenderer.bounds.center;

			if( centerTopLeftPivot )
			{
				// Shifts left by half the width and up by half the height, which needs a Renderer
				// on this object.
				transform.position += new Vector3( -GetComponent<Renderer>().bounds.size.x, GetComponent<Renderer>().bounds.size.y, 0 ) / 2;
			}

			sprRenderer = null;
		}
	}

	public static void CenterBasedOnPivot( GameObject GO, SpriteRenderer sprite, Transform imageCenter )
	{
		Vector3 newPos = GO.transform.position;
		// For example, imageCenter x 5, bounds centre x 3 and sprite position x 1 give a new x of
		// 3.
		newPos.x = imageCenter.position.x - ( sprite.bounds.center.x - sprite.transform.position.x );
		newPos.y = imageCenter.position.y + ( sprite.transform.position.y - sprite.bounds.center.y );
		GO.transform.position = newPos;
	}
}
