/*
 * Test bench for the animation calls. Pick CurrentAnimTest, then run "Animate" from the
 * component's context menu to play that test on animatable. The component creates its own
 * VelrilixAnim in Start and advances it every frame in Update. The test methods, however, go
 * through VelrilixAnim.Get() rather than this field.
 */
using UnityEngine;
using Velrilix.Library.Animation;
using System.Collections.Generic;

public class AnimTestScene : MonoBehaviour
{

	public enum animtests
	{
		ScaleTest,
		RotationTest,
		RotateTo,
		TranslateTo,
		TranslateFrom,
		AnchoredTranslatePath,
		TranslatePath,
		Translate,
		AnchoredTranslate,
		TranslatePAthBezier
	}

	public animtests CurrentAnimTest = animtests.ScaleTest;
	private VelrilixAnim m_velrilixAnim;

	public GameObject animatable;
	// Use this for initialization
	void Start()
	{
		// Must exist before Update ticks it; Unity runs Start before the first Update.
		m_velrilixAnim = new VelrilixAnim();
		m_velrilixAnim.Initialize();
	}
	
	// Update is called once per frame
	void Update()
	{
		m_velrilixAnim.Update(Time.deltaTime);
	}

	[ContextMenu("Animate")]
	void animateObject()
	{
		switch(CurrentAnimTest)
		{
		case animtests.ScaleTest:
			{
				ScaleTest();
				break;
			}
		case animtests.RotationTest:
			{
				RotateTest();
				break;
			}
		case animtests.RotateTo:
			{
				RotateToTest();
				break;
			}
		case animtests.TranslateTo:
			{
				TranslateToTest();
				break;
			}
		case animtests.TranslateFrom:
			{
				TranslateFromTest();
				break;
			}
		case animtests.AnchoredTranslatePath:
			{
					
				break;
			}
		case animtests.TranslatePath:
			{
				TranslatePathTest();
				break;
			}
		case animtests.Translate:
			{
					
				break;
			}
		case animtests.AnchoredTranslate:
			{
					
				break;
			}
		case animtests.TranslatePAthBezier:
			{
				TranslatePathBezierTest();
				break;
			}
		}
	}

	void ScaleTest()
	{
		// Scales from (1,1,1) to (2,2,2) over one second.
		VelrilixAnim.Get().Scale(animatable, Vector3.one, Vector3.one * 2, 1);
	}

	void RotateTest()
	{
		VelrilixAnim.Get().Rotate(animatable, Vector3.forward * 45, 1);
	}

	void RotateToTest()
	{
		VelrilixAnim.Get().RotateTo(animatable, Vector3.forward * 45, 1);
	}

	void TranslateToTest()
	{
		VelrilixAnim.Get().TranslateTo(animatable, Vector3.one * 100, 1);
	}

	void TranslateFromTest()
	{
		VelrilixAnim.Get().TranslateFrom(animatable, Vector3.one * 100, 1);
	}

	void TranslatePathTest()
	{
		// Three points forming an L from the current local position: 100 units up, then 100 units
		// right.
		List<Vector3> path = new List<Vector3>();
		path.Add(animatable.transform.localPosition);
		path.Add(animatable.transform.localPosition + Vector3.up * 100);
		path.Add(animatable.transform.localPosition + Vector3.up * 100 + Vector3.right * 100);

		VelrilixAnim.Get().TranslatePath(animatable, path, 1);
	}

	void TranslatePathBezierTest()
	{
		List<Vector3> path = new List<Vector3>();
		path.Add(animatable.transform.localPosition);
		path.Add(animatable.transform.localPosition + Vector3.up * 100);
		path.Add(animatable.transform.localPosition + Vector3.up * 100 + Vector3.right * 100);
		// Uses the same three points, passed as separate arguments rather than as a list.
		VelrilixAnim.Get().TranslatePathBezier(animatable, path[0], path[1], path[2], 1);
	}
}
