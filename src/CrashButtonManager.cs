/*
 * Creates a global crash button from a Resources prefab. Every frame it re-parents the button to
 * the current scene canvas and moves it to the last sibling, so it draws above that canvas's other
 * children.
 */
using UnityEngine;
using Velrilix.Framework.Casual;
using Bingo.ReferenceData;

public class CrashButtonManager : MonoBehaviour
{
	private static string crashButtonGlobalPrefabPath = "Prefabs/LobbyView/crashButtonGlobal";
	private GameObject crashButtonGlobal;

	private void Start()
	{
		crashButtonGlobal = Instantiate (Resources.Load<GameObject>(crashButtonGlobalPrefabPath)) as GameObject;
		crashButtonGlobal.transform.SetParent (CasualSceneManager.GetCanvas().transform, false);
	}

	private void Update()
	{
		crashButtonGlobal.transform.SetParent (CasualSceneManager.GetCanvas().transform, false);
		crashButtonGlobal.transform.SetAsLastSibling ();
	}

}
