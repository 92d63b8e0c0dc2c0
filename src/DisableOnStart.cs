/*
 * Deactivates its own GameObject when Start runs, which happens after Awake and OnEnable.
 */
using UnityEngine;

public class DisableOnStart : MonoBehaviour
{
	private void Start()
	{
		base.gameObject.SetActive(value: false);
	}
}
