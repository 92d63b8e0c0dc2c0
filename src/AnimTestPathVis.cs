/*
 * Moves its object along TranslatePathBezier using the first three points of the referenced
 * AnimTestPathObject, then runs the same points in reverse. Completion callbacks alternate the two
 * directions forever.
 */
using UnityEngine;
using Velrilix.Library.Animation;

public class AnimTestPathVis : MonoBehaviour
{
	bool started = false;
	public VelrilixAnimEaseType t;
	Vector3 startPos;

	public AnimTestPathObject b;

	void OnEnable()
	{
		if(!started)
		{
			startPos = transform.localPosition;
			// Reads the points' localPosition, whereas the gizmos draw world positions. b.TestPath
			// must hold at least three entries.
			VelrilixAnim.Get().TranslatePathBezier(this.gameObject, b.TestPath[0].transform.localPosition, b.TestPath[1].transform.localPosition, b.TestPath[2].transform.localPosition, 2f, this.launchDown, 0, t);
			started = true;
		}
	}

	void launchDown()
	{
		VelrilixAnim.Get().TranslatePathBezier(gameObject, b.TestPath[2].transform.localPosition, b.TestPath[1].transform.localPosition, b.TestPath[0].transform.localPosition, 2f, launchUp, 0, t);
	}

	void launchUp()
	{
		VelrilixAnim.Get().TranslatePathBezier(gameObject, b.TestPath[0].transform.localPosition, b.TestPath[1].transform.localPosition, b.TestPath[2].transform.localPosition, 2f, launchDown, 0, t);
	}
}
