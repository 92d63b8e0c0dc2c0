using System;
using UnityEngine;

namespace Velrilix.Library.AssetBundles
{
	/// <summary>
	/// Per-pack state. Name plus version is the key for Unity's cache, and a version change forces
	/// a fresh download.
	/// </summary>
	public class AssetBundleData
	{
		// Used to determine if the asset bundle is cached locally.
		public string bundleName; 			// name of the bundle
		public int version; 				// Asset bundle version
		
		// Download policy
		public bool isGlobal;
		public bool isRecommended;
		public bool isShippedWithBuild;
		
		// tags collection.
		public string variant; 				// For caching, isUnique
		
		// Asset pack download status
		// Use this.. status is not updated in between requests. 
		public Status status;		
		
		// Data if the asset bundle is already in memory.	
		protected AssetBundle assetBundle; 	// If non-null, the asset bundle is in memory
		/// <summary>
		/// Written only while a download is in progress. It is not reset when the download
		/// finishes.
		/// </summary>
		public float downloadProgress;			// 0-1 normalized for UI
		
		
		private bool bIsLoaded;
		private float lastAccessTime; 			// Used to unload packs that are no longer shown
	
		public static string bundlePlatform = "android";
		/// <summary>
		/// Seconds of Time.time since the last access or assignment of the bundle.
		/// </summary>
		private static int ASSET_CACHE_EXPIRATION_TIME = 30;
		
		// Constructor
		public AssetBundleData(string BundleName, int Version, bool IsGlobal, bool IsRecommended, bool IsShippedWithBuild)
		{
			// Fields that we need for functionality
			bundleName = BundleName; 		
			version = Version;
			status = Status.NotInitialized;
			// Privates:
			assetBundle = null;	 // If non-null, the asset bundle is in memory
			bIsLoaded = false;
			lastAccessTime = 0;	 		// Used to unload packs that are no longer shown
			downloadProgress = 0;
			// independent from functionality
			isGlobal=IsGlobal;
			isRecommended = IsRecommended;
			isShippedWithBuild = IsShippedWithBuild;
		}
		
		public AssetBundle GetAssetBundle()
		{
			// Every read counts as a use and pushes expiry back, including the controller's own
			// checks.
			lastAccessTime = Time.time;
			return assetBundle;
		}
		
		public void SetAssetBundle(AssetBundle bundle)
		{
			if(bundle == null)
			{
				Debug.LogError("Error setting bundle to null for: " + bundleName);
			}
			
			assetBundle = bundle;
			
			lastAccessTime = Time.time;
		}
		
		public bool IsCached()
		{
			// The name is passed where Unity's cache expects the pack's URL.
			return Caching.IsVersionCached(bundleName,version);
		}
		
		public bool IsCacheExpired()
		{
			// Check cache expiration 
			if(Time.time - lastAccessTime > ASSET_CACHE_EXPIRATION_TIME)
			{
				return true;
			}
			return false;
		}
		
		public void UnloadBundle(bool unloadAll)
		{
			// Free up memory
			if(assetBundle != null)
			{
				// Leaves the reference in place, so later reads still return a bundle that has
				// been unloaded.
				assetBundle.Unload(unloadAll);
			}
		}
#region Asset URL Methods
		/// <summary>
		/// Gets the local download URL. Used to load from disk
		/// </summary>
		/// <returns>
		/// The local download URL.
		/// </returns>
		public string GetLocalDownloadURL()
		{
			string localURL = string.Empty;
			
			
			// Always the android folder, whatever bundlePlatform holds.
			string bundleServerPath = "android";
			
			localURL = System.IO.Path.Combine(Application.streamingAssetsPath + "/" + bundleServerPath, bundleName);
			return localURL;
		}
		
		/// <summary>
		/// Gets the remote download URL.
		/// </summary>
		/// <returns>
		/// The remote download URL.
		/// </returns>
		/// <param name='remoteURL'>
		/// Remote UR. Base URL for content..
		/// </param>
		public string GetRemoteDownloadURL(string remoteURL)
		{
			if(isShippedWithBuild)
			{
				return GetLocalDownloadURL();
			}
			else
			{
				// Example: base URL ending in "/", version 3 and platform android give base +
				// "3/android/" + name. The base needs a trailing slash.
				return remoteURL + version.ToString() + "/" + bundlePlatform + "/" + bundleName;
			}
		}
#endregion
		
		public enum Status : int
		{
			NotInitialized = 0,
			DownloadingFromServer = 1,
			Downloaded = 2,
			Error = 3,
			// The name the stage views use for a bundle with no known state.
			Unknown = NotInitialized
		} ;
	}
}
