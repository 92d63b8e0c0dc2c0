/*
 * Integer label type that adds nothing to LabelInt.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotalReceivedGiftsLabel : LabelInt {

	public TotalReceivedGiftsLabel() {
	}
}
