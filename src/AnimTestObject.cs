/*
 * Moves its object up 200 units and back forever. Each TranslateTo completion callback starts the
 * opposite leg with the chosen ease type t.
 */
using UnityEngine;
using Velrilix.Library.Animation;

public class AnimTestObject : MonoBehaviour
{
	/// <summary>
	/// Keeps a re-enable from starting a second loop and from recapturing startPos mid-flight.
	/// </summary>
	bool started = false;
	public VelrilixAnimEaseType t;
	Vector3 startPos;

	void OnEnable()
	{
		if(!started)
		{
			startPos = transform.localPosition;
			VelrilixAnim.Get().TranslateTo(this.gameObject, startPos + new Vector3(0, 200, 0), 2f, this.launchDown, 0, t);
			started = true;
		}
	}

	void launchDown()
	{
		VelrilixAnim.Get().TranslateTo(gameObject, startPos, 2f, launchUp, 0, t);
	}

	void launchUp()
	{
		VelrilixAnim.Get().TranslateTo(gameObject, startPos + new Vector3(0, 200, 0), 2f, launchDown, 0, t);
	}
}
