/*
 * Loads an asset bundle from a fixed local file when the scene starts, logs every asset it holds,
 * and shows the bundle's first Sprite on the assigned SpriteRenderer.
 */
using UnityEngine;

public class BundleLoadTest : MonoBehaviour {

	public SpriteRenderer spriteRenderer;

	void Start () {
		StartCoroutine(LoadBundle());
	}

	private System.Collections.IEnumerator LoadBundle () {
		WWW www = new WWW("file://localhost/Users/devuser/Development/GameProject/BuiltBundles.and/Resources/Sprites/Stages/Themes/stage2/backgroundGame.jpg.and.unity3d");
		yield return www;

		// Any load error ends the coroutine quietly and leaves the renderer unchanged.
		if (!string.IsNullOrEmpty(www.error))
			yield break;

		AssetBundle bundle = www.assetBundle;

		Debug.Log ("loaded bundle " + bundle);
		Object[] allOfThem = bundle.LoadAllAssets();
		foreach(Object obj in allOfThem)
		{
			Debug.Log ("loaded asset " + obj.name + " of type " + obj.GetType());
		}
		this.spriteRenderer.sprite = bundle.LoadAllAssets(typeof(Sprite))[0] as Sprite;
	}
}
