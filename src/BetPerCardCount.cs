/*
 * Holds a reference to a bet text element and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Core;
using Velrilix.Library.Animation;

public class BetPerCardCount : MonoBehaviour
{
	public BPText text;
}
