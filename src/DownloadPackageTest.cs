/*
 * Test component for moving asset bundles. On Start it reads a bundle from streaming assets and
 * posts it as a form upload. Separately, LoadManifest begins a chain that Update drives by polling
 * three WWW requests: it fetches the server manifest, then the local manifest, then queued
 * bundles. A bundle whose local and server hashes match loads from streaming assets; any other
 * bundle loads from cache or download. Each asset in a loaded bundle gets a cloned button that
 * plays that asset as an audio clip.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DownloadPackageTest : MonoBehaviour
{
	public Image img;

	public AudioSource audioSrc;

	public RectTransform container;

	public GameObject cloneButton;

	/// <summary>
	/// Bundle names waiting to load; StartNext dequeues from it, so the queue must not be empty
	/// when StartNext is called.
	/// </summary>
	private Queue<string> bundleQueue = new Queue<string>();

	private string currentBundle;

	/// <summary>
	/// Maps each asset name to the URL of the bundle that held it; Add throws if two bundles
	/// contain the same asset name.
	/// </summary>
	private Dictionary<string, string> assetToBundleMap = new Dictionary<string, string>();

	/// <summary>
	/// A null request field means no request of that kind is in progress; Update polls only
	/// non-null requests.
	/// </summary>
	private WWW cachingWww;

	private WWW streamingWww;

	private WWW manifestWww;

	/// <summary>
	/// Tells OnManifestLoaded whether the finished manifest request belongs to the server or to the
	/// local copy.
	/// </summary>
	private bool serverManifestLoaded;

	private AssetBundleManifest serverManifest;

	private AssetBundleManifest localManifest;

	/// <summary>
	/// Prefix combined with "BuiltBundles" or a bundle name to form the remote request URLs.
	/// </summary>
	private string baseUrl = "localhost:3000/asset_bundles/4/android/";

	private byte[] tempData;

	private void Start()
	{
		try
		{
			// A missing file or any other exception here is logged and skipped, so the component
			// still starts.
			byte[] data = File.ReadAllBytes(Application.streamingAssetsPath + "/stage15");
			Velrilix.Core.VelrilixSubroutineController.StartCoroutine(UploadBundle(data, "testBundle", 4));
		}
		catch (System.Exception ex)
		{
			Debug.Log(ex.Message);
		}
	}

	private void Update()
	{
		if (manifestWww != null && manifestWww.isDone)
		{
			if (!string.IsNullOrEmpty(manifestWww.error))
			{
				Debug.Log(manifestWww.error);
				manifestWww = null;
			}
			else
			{
				// This call either replaces manifestWww with the local request or clears it, so
				// the same finished request is never handled twice.
				OnManifestLoaded();
			}
		}
		if (streamingWww != null)
		{
			// Errors are checked before isDone; a failed local load falls back to a download
			// through OnLocalBundleLoaded.
			if (!string.IsNullOrEmpty(streamingWww.error))
			{
				Debug.Log(streamingWww.error);
				streamingWww = null;
				OnLocalBundleLoaded(success: false);
			}
			else if (streamingWww.isDone)
			{
				OnLocalBundleLoaded(success: true);
			}
		}
		if (cachingWww == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty(cachingWww.error))
		{
			Debug.Log(cachingWww.error);
			cachingWww = null;
		}
		else if (cachingWww.isDone)
		{
			OnBundleLoaded(cachingWww.assetBundle, cachingWww.url);
		}
	}

	public void LoadManifest()
	{
		manifestWww = new WWW(baseUrl + "BuiltBundles");
	}

	public void TestLoadFromBundle(Button button)
	{
		string assetName = button.GetComponentInChildren<Text>().text;
		// The button label is the lookup key; a label with no mapping throws KeyNotFoundException.
		string bundleUrl = assetToBundleMap[assetName];
		Debug.Log(bundleUrl);
		Velrilix.Core.VelrilixSubroutineController.StartCoroutine(LoadBundle(bundleUrl, assetName));
	}

	public IEnumerator LoadBundle(string url, string assetName)
	{
		WWW request = WWW.LoadFromCacheOrDownload(url, 2);
		yield return request;
		AssetBundle bundle = request.assetBundle;
		audioSrc.clip = bundle.LoadAsset<AudioClip>(assetName);
		audioSrc.Play();
		// Unloading with false keeps the clip already loaded from the bundle playable.
		bundle.Unload(unloadAllLoadedObjects: false);
	}

	private void StartNext()
	{
		currentBundle = bundleQueue.Dequeue();
		// Both manifests must already be loaded; the queue is filled only after the local manifest
		// arrives.
		Hash128 localHash = localManifest.GetAssetBundleHash(currentBundle);
		Hash128 serverHash = serverManifest.GetAssetBundleHash(currentBundle);
		Debug.Log(localHash + " == " + serverHash);
		if (localHash.Equals(serverHash))
		{
			string localPath = "file://" + Application.streamingAssetsPath + "/" + currentBundle;
			Debug.Log("next - " + localPath);
			streamingWww = new WWW(localPath);
		}
		else
		{
			string remoteUrl = baseUrl + currentBundle;
			Debug.Log("next - " + remoteUrl);
			// Keying the cache on the server hash forces a fresh download whenever the server's
			// copy changes.
			cachingWww = WWW.LoadFromCacheOrDownload(remoteUrl, serverHash);
		}
	}

	private void OnManifestLoaded()
	{
		if (!serverManifestLoaded)
		{
			serverManifest = manifestWww.assetBundle.LoadAsset<AssetBundleManifest>("assetbundlemanifest");
			// Unload(false) keeps the extracted manifest object usable after the bundle is
			// released.
			manifestWww.assetBundle.Unload(unloadAllLoadedObjects: false);
			serverManifestLoaded = true;
			// Starts the second manifest request; when Update sees it finish, the else branch
			// handles it.
			manifestWww = new WWW("file://" + Application.streamingAssetsPath + "/BuiltBundles");
			string[] serverBundles = serverManifest.GetAllAssetBundles();
			foreach (string text in serverBundles)
			{
				Debug.Log("SERVER: " + text);
			}
		}
		else
		{
			localManifest = manifestWww.assetBundle.LoadAsset<AssetBundleManifest>("assetbundlemanifest");
			manifestWww.assetBundle.Unload(unloadAllLoadedObjects: false);
			manifestWww = null;
			string[] localBundles = localManifest.GetAllAssetBundles();
			foreach (string text in localBundles)
			{
				Debug.Log("LOCAL: " + text);
			}
			bundleQueue.Enqueue("caller_default.fr");
			StartNext();
		}
	}

	private void OnLocalBundleLoaded(bool success)
	{
		if (success)
		{
			OnBundleLoaded(streamingWww.assetBundle, streamingWww.url);
			streamingWww = null;
			return;
		}
		// The fallback downloads the same bundle using the server hash as the cache key.
		Hash128 assetBundleHash = serverManifest.GetAssetBundleHash(currentBundle);
		Debug.Log(currentBundle + " - " + assetBundleHash.ToString());
		cachingWww = WWW.LoadFromCacheOrDownload(baseUrl + currentBundle, assetBundleHash);
	}

	private void OnBundleLoaded(AssetBundle assetBundle, string sourcePath)
	{
		string[] allAssetNames = assetBundle.GetAllAssetNames();
		foreach (string text in allAssetNames)
		{
			// Only the asset names are read here; LoadBundle fetches the bundle again from
			// sourcePath when a button is tapped.
			assetToBundleMap.Add(text, sourcePath);
			GameObject button = Object.Instantiate(cloneButton);
			button.transform.SetParent(container);
			button.GetComponentInChildren<Text>().text = text;
			// button is declared inside the loop, so each listener captures its own button.
			button.GetComponent<Button>().onClick.AddListener(delegate
			{
				TestLoadFromBundle(button.GetComponent<Button>());
			});
		}
		assetBundle.Unload(unloadAllLoadedObjects: false);
		// This must happen before StartNext, which may assign a new cachingWww that this line
		// would otherwise clear.
		cachingWww = null;
		if (bundleQueue.Count > 0)
		{
			StartNext();
		}
		else
		{
			// After the last bundle the template button is destroyed.
			Object.Destroy(cloneButton);
		}
	}

	private IEnumerator UploadBundle(byte[] data, string fileName, int version)
	{
		// Builds a form with the file name, the platform, version 4 and the raw bundle bytes, and
		// takes the form's own headers.
		WWWForm form = new WWWForm();
		form.AddField("file_name", fileName);
		form.AddField("platform", "android");
		form.AddField("version", version);
		form.AddBinaryData("asset_bundle", data);
		byte[] dataPayload = form.data;
		Dictionary<string, string> headers = form.headers;
		// The Authorization header comes from an environment variable, not from the code.
		headers["Authorization"] = System.Environment.GetEnvironmentVariable("BUNDLE_UPLOAD_TOKEN");
		WWW www = new WWW("https://dev-tunnel.example/upload_bundle", dataPayload, headers);
		// Yields once per frame until the request finishes or reports an error.
		while (!www.isDone && string.IsNullOrEmpty(www.error))
		{
			yield return null;
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error);
		}
		else
		{
			Debug.Log("upload finished!");
		}
	}
}
