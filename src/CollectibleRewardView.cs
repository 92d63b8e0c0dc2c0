/*
 * Holds an animation chain; assigning stolen marks the view stolen and reparents it to its
 * grandparent when one exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;

public class CollectibleRewardView : MonoBehaviour
{
	public VelrilixAnimChain chain;

	private bool _stolen;

	public bool stolen
	{
		get { return _stolen; }
		set
		{
			if (transform.parent != null && transform.parent.parent != null)
			{
				transform.SetParent(transform.parent.parent);
			}

			_stolen = true;
		}
	}
}
