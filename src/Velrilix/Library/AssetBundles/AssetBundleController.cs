using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Velrilix.Core.Extensions;

namespace Velrilix.Library.AssetBundles
{
	/// <summary>
	/// Tracks every content pack by name, downloads at most one at a time through
	/// assetBundleDownloader, and keeps a lowercase asset-path-to-pack map filled as each download
	/// finishes. Update does nothing until bReadyToLoadPackages is set.
	/// </summary>
	public class AssetBundleController : Velrilix.Core.VelrilixController 
	{
		private Dictionary<string, AssetBundleData>  assetBundles; // Registry of all known Asset bundles
		private Dictionary<string, string> assetToBundleMap; // Registry used to find the asset bundle specified for a given asset name

		private Queue<AssetBundleData> queuedAssetBundleDownloads; // queue of all Asset bundles requested for an automated download
		private Dictionary<string, AssetBundleLoader>queuedForLoad; // which asset bundles are pending loading from disk

		private WWW assetBundleDownloader = null; // Current asset bundle being downloaded (should only be 0-1 at any one time!)
		private AssetBundleData currentDownload = null;

		public int totalRequestedPackages = 0;
		public bool bReadyToLoadPackages = false;
		
		public VelrilixResourceManager resourceManager; // creates and deletes assets.
		
		private string m_remoteURL = null;
		private string m_localSimulationPath = null;	
		private bool m_bEnableLocalSimulation = false;
		
		private  Velrilix.Framework.Casual.AssetBundles.RemoteBundles m_remoteBundleData = null;
		
		public AssetBundleController(string remoteURL, Velrilix.Framework.Casual.AssetBundles.RemoteBundles remoteBundleData, string localSimulationPath = "", bool enableLocalSimulation  = false) : base ()
		{
			m_remoteURL = remoteURL;
			
			m_localSimulationPath = localSimulationPath; 
			m_bEnableLocalSimulation = enableLocalSimulation;
			
			m_remoteBundleData = remoteBundleData;
		}
		
		public override void Initialize()
		{
			resourceManager = new VelrilixResourceManager(this);
			
			assetBundles 			= new Dictionary<string, AssetBundleData>();
			assetToBundleMap 		= new Dictionary<string, string>();

			queuedAssetBundleDownloads 	= new Queue<AssetBundleData>();
			queuedForLoad 				= new Dictionary<string, AssetBundleLoader>();

			base.Initialize();
		}
		
		public override bool LoadContent()
		{
			// Passing true marks every manifest entry as not coming from a remote query; that flag
			// is accepted by ProcessManifestEntry but not used there.
			RefreshAssetBundles(true); 
			return base.LoadContent();
		}
		
		/// <summary>
		/// Unload all currently loaded asset bundles
		/// Should only be done if forced to unload assets. eg recovering from playing a game with all other apps closed.
		/// </summary>
		public void UnloadAssetBundles()
		{
			foreach( AssetBundleData assetBundle in assetBundles.Values)
			{
				// Unloading with true also destroys objects already instantiated from the pack, so
				// anything still shown from it loses its assets.
				assetBundle.UnloadBundle(true);
			}
		}
		
		public void RefreshAssetBundles(bool isDefaultData)
		{
			Dictionary<string, Velrilix.Framework.Casual.RDRemoteBundle> assetBundles = m_remoteBundleData.GetAssetBundles();
			
			foreach(string assetBundleName in assetBundles.Keys ){
					ProcessManifestEntry(
					assetBundleName,
					assetBundles[assetBundleName].bundleVersion,
					assetBundles[assetBundleName].isGlobal,
					assetBundles[assetBundleName].isRecommended,
					assetBundles[assetBundleName].isShippedWithBuild,
					!isDefaultData
					);
			}
		}
		
		public override void Cleanup()
		{
			UnloadAssetBundles();
			base.Cleanup();
		}
		
#region Manifest Process Methods
		
		/// <summary>
		/// Adds the asset bundle to the registry
		/// </summary>
		/// <param name='bundleData'>
		/// Bundle data.
		/// </param>
		void AddAssetBundle(AssetBundleData bundleData)
		{
			if(bundleData == null) { Debug.LogWarning("AssetBundleController: Error, null bundle data sent to AssetBundleController"); return; }
			if(!assetBundles.ContainsKey(bundleData.bundleName))
			{
				assetBundles.Add(bundleData.bundleName, bundleData);
			}
			else
			{
				Debug.LogWarning("AssetBundleController: Warning duplicate assetbundle not added to registry");
			}
		}

		public void ProcessManifestEntry(string bundleName, int bundleVersion, bool isGlobal, bool isRecommended, bool isShippedWithBuild, bool isFromRemoteQuery)
		{
			AssetBundleData data = new AssetBundleData(bundleName, bundleVersion, isGlobal, isRecommended,isShippedWithBuild);	
			ProcessAssetData(data);	
		}
		
		/// <summary>
		/// Did the pack change?
		/// </summary>
		/// <returns>
		/// The asset data.
		/// </returns>
		/// <param name='serverAssetData'>
		/// Server asset data.
		/// </param>
		private void ProcessAssetData(AssetBundleData serverAssetData)
		{	
			bool queueForDownload = false;
			
			// Global, recommended and shipped packs are always queued; DownloadAssetBundle returns
			// early for packs already marked Downloaded.
			queueForDownload = serverAssetData.isGlobal || serverAssetData.isRecommended || serverAssetData.isShippedWithBuild;
			
			
			if(assetBundles.ContainsKey(serverAssetData.bundleName))
			{
				// A newer server version replaces the stored entry after the old entry's pack is
				// unloaded. Shipped is cleared so the URL points at the server
				// rather than the app copy, and the reset status stops DownloadAssetBundle from
				// skipping it.
				if(assetBundles[serverAssetData.bundleName].version < serverAssetData.version)
				{
					assetBundles[serverAssetData.bundleName].UnloadBundle(false);
					assetBundles[serverAssetData.bundleName]= serverAssetData;
					assetBundles[serverAssetData.bundleName].isShippedWithBuild = false;
					assetBundles[serverAssetData.bundleName].status = AssetBundleData.Status.NotInitialized;
					queueForDownload = true;
				}
				else
				{
					// Same or older version: keep the existing entry so its status and loaded
					// bundle carry over to the download check below.
					serverAssetData=assetBundles[serverAssetData.bundleName];
				}
			}
			else
			{
				AddAssetBundle(serverAssetData);
			}
			
			if(queueForDownload)
			{
				DownloadAssetBundle(serverAssetData.bundleName);
			}
		}
		
		/// <summary>
		/// Are the required fields filled in?
		/// </summary>
		/// <returns>
		/// The valid asset definition.
		/// </returns>
		/// <param name='assetBundleData'>
		/// Asset bundle data.
		/// </param>
		private bool IsValidAssetDefinition( Dictionary<string, object> assetBundleData )
		{
			if( !assetBundleData.ContainsKeyAndValueNotNull("name")){ Debug.LogWarning("JSON Asset bundle missing name"); return false; }
			if( !assetBundleData.ContainsKeyAndValueNotNull("bundle_version")){ Debug.LogWarning("JSON Asset bundle missing bundle_version"); return false; }
			if( !assetBundleData.ContainsKeyAndValueNotNull("global")){ Debug.LogWarning("JSON Asset bundle missing global"); return false; }
			if( !assetBundleData.ContainsKeyAndValueNotNull("recommended")){ Debug.LogWarning("JSON Asset bundle missing recommended"); return false; }
			return true;
		}
#endregion
		
#region Download Methods
		public void DownloadAssetBundle(string bundleName)
		{
			// An unknown name is registered as version 0 with no policy flags, so it is fetched
			// from the remote URL under the "0" folder.
			if(!assetBundles.ContainsKey(bundleName))				
			{
				// Create bundle
				AddAssetBundle(new AssetBundleData(
					bundleName, //BundleName
					0, // Version
					false, // IsGlobal
					false, // IsRecommended
					false )); // IsShippedWithBuild
			}
			
			AssetBundleData bundle = assetBundles[bundleName];
			// Already downloaded, or being downloaded
			if(bundle.status == AssetBundleData.Status.Downloaded || bundle.status == AssetBundleData.Status.DownloadingFromServer)
			{
				return;
			}
			
			// Queue.Contains compares references; this works because every path enqueues the
			// single instance held in assetBundles.
			if(!queuedAssetBundleDownloads.Contains(bundle))
			{
				Debug.Log("Queuing " + bundleName + " for download.");
				queuedAssetBundleDownloads.Enqueue(bundle);
				// Counts only new enqueues and is never decreased here, so it keeps growing across
				// refreshes.
				totalRequestedPackages++;
			}
			else
			{
				Debug.Log("Skipping bundle {" + bundle.bundleName + "}, it's already in the queue");
			}
		}
		
		// returns total downloads pending, including current download
		public int GetTotalPackageDownloads()
		{
			int downloads = queuedAssetBundleDownloads.Count;
			if(assetBundleDownloader != null){downloads++;}
			return downloads;
		}
		
		public bool IsBundleDownloaded(AssetBundleData data)
		{ 
			return IsBundleDownloaded(data.bundleName);
		}
		
		public bool IsBundleDownloaded(string bundleName)
		{
			if(!assetBundles.ContainsKey(bundleName) || assetBundles[bundleName].status != AssetBundleData.Status.Downloaded)
			{
				return false; 
			}
			return true;	
		}
		
		
		public bool IsBundleCached(string bundleName)
		{
			if(!assetBundles.ContainsKey(bundleName))
			{
				return false;
			}
			
			return assetBundles[bundleName].IsCached();
		}
		
		public string GetDownloadURL(AssetBundleData bundle)
		{
			return bundle.GetRemoteDownloadURL(m_remoteURL);
		}
#endregion

#region Loading Methods
		
		/// <summary>
		/// Starts a load operation on a downloaded asset bundle. 
		/// Returns the asset bundle in the callback
		/// </summary>
		/// <param name='bundleData'>
		/// Bundle data to load
		/// </param>
		/// <param name='onComplete'>
		/// Action to call when loading is complete.
		/// </param>
		public void LoadBundle(AssetBundleData bundleData, Action<bool, AssetBundle> onComplete)
		{			
			// Only a pack this controller finished downloading can be loaded; anything else fails
			// at once through the callback.
			if( bundleData.status != AssetBundleData.Status.Downloaded)
			{
				Debug.LogError("Asset bundle has not been downloaded yet! BundleName: " + bundleData.bundleName);
				if(onComplete != null){onComplete(false,null);}
				return;
			}
			
			AssetBundle bundle = bundleData.GetAssetBundle();
			// If this is set, the bundle is already loaded. 
			// Note that the bundle is only unloaded after a period of non-access.
			if(bundle == null)
			{
				Debug.LogWarning("The requested asset bundle is not loaded in memory: Loading it now (" + bundleData.bundleName + ")");
				AssetBundleLoader.AssetDefinition def = new AssetBundleLoader.AssetDefinition();
				def.callback = onComplete;
				
				// We shouldn't be loading the same thing twice at the same time:
				// If we're already loading this bundle, just add to the queue
				string bundleName = bundleData.bundleName;
				// Several callers asking for the same pack while it loads share one WWW; every
				// callback fires when it completes.
				if(queuedForLoad.ContainsKey(bundleName))
				{
					queuedForLoad[bundleName].assetRequests.Add(def);
				}
				else
				{
					string downloadURL = GetDownloadURL(bundleData);
					// Uses the same URL and version as the download, so Unity serves the pack from
					// its cache instead of the network.
					WWW loader = WWW.LoadFromCacheOrDownload(downloadURL,bundleData.version);
				
					AssetBundleLoader loadData = new AssetBundleLoader();
					loadData.assetRequests = new List<AssetBundleLoader.AssetDefinition>();
					loadData.assetRequests.Add(def);
					loadData.loader = loader;
					loadData.bundleRequested = bundleData.bundleName; 
					queuedForLoad.Add(bundleData.bundleName, loadData);	
				}
				return; 
			}
			else
			{
				if(onComplete != null){onComplete(bundle != null, bundle);}
			}
			
			return;
		}
		
		
		private void ProcessLoadingQueue()
		{
			// The loop walks a copy of the keys, so finished entries are removed before their
			// callbacks run.
			foreach(string bundleName in new List<string>(queuedForLoad.Keys))
			{
				AssetBundleLoader loader = queuedForLoad[bundleName];
				// if in process... skip
				if( !loader.loader.isDone && string.IsNullOrEmpty(loader.loader.error))
				{ 
					continue; 
				}
				
				// Remove this finished loader before its callbacks run
				queuedForLoad.Remove(bundleName);
				
				// Get the bundle definition
				AssetBundleData bundleData = GetBundle(loader.bundleRequested);
				// Another load may already have set the bundle; in that case the existing one is
				// handed to the callbacks.
				if(bundleData.GetAssetBundle() == null)
				{
					if(!string.IsNullOrEmpty(loader.loader.error))
					{
						Debug.LogWarning("Error loading asset bundle: "+loader.loader.url);
						foreach(AssetBundleLoader.AssetDefinition def in loader.assetRequests)
						{
							if(def.callback != null)
							{
								def.callback(false,null);
							}
						}
						// A failed load is still removed from the queue, so the next LoadBundle
						// starts a fresh attempt.
						continue;
					}
					// For now let's assume it found a cached version of the bundle
					bundleData.SetAssetBundle( loader.loader.assetBundle );
				}
				
				AssetBundle assetBundle = bundleData.GetAssetBundle();
				if(assetBundle != null) 
				{
					foreach(AssetBundleLoader.AssetDefinition def in loader.assetRequests)
					{
						if(def.callback != null)
						{
							def.callback(assetBundle != null, assetBundle);
						}
					}
				}
				else
				{
					foreach(AssetBundleLoader.AssetDefinition def in loader.assetRequests)
					{
						if(def.callback != null)
						{
							def.callback(false, null);
						}
					}
				}
			}
		}
		
		// Contains data about which asset bundle is being loaded, and what assets are requested by the call
		private struct AssetBundleLoader
		{
			public struct AssetDefinition
			{
				public string assetName;
				public Action<bool, AssetBundle> callback;
			}
			public WWW loader;
			public List<AssetDefinition>assetRequests;
			public string bundleRequested;
		}
#endregion
		
		/// <summary>
		/// Processes and starts any in queue asset bundles
		/// </summary>
		private void ProcessDownloadQueue()
		{	
			// Start another download if possible
			if(assetBundleDownloader == null)
			{
				StartNextDownload();
			}
			// Check if we've finished downloading
			else if(assetBundleDownloader.isDone || !string.IsNullOrEmpty(assetBundleDownloader.error))
			{
				AssetBundleData retryDownload = null; 
				
				// Check if the download succeded or failed
				if(String.IsNullOrEmpty( assetBundleDownloader.error) && assetBundleDownloader.assetBundle != null){
					currentDownload.status = AssetBundleData.Status.Downloaded;
					// Unload the bundle afterwards.. we're just downloading it, we're not loading it at this point
					if(currentDownload.GetAssetBundle() == null)			// We're already using this info
					{
						currentDownload.SetAssetBundle(assetBundleDownloader.assetBundle);
						
						// Map the contained asset paths to this bundle for lookup. used to load whats in the bundle that we're using.
		               	string[] assetPaths = currentDownload.GetAssetBundle().GetAllAssetNames();	
						foreach(string assetPath in assetPaths)
						{
							string lowerPath = assetPath.ToLower();
							if( assetToBundleMap.ContainsKey(lowerPath) && assetToBundleMap[lowerPath] != currentDownload.bundleName)
							{
								Debug.LogError("Error duplicate (" + lowerPath + ") found in asset packs: Existing: " + assetToBundleMap[lowerPath] + " NewSource: " + currentDownload.bundleName);
							}
							assetToBundleMap[lowerPath] = currentDownload.bundleName;
						}

		
						// This is critical, all packs have independent references to textures of a given name.
		               	assetBundleDownloader.assetBundle.Unload(false);
					}
					else
					{
						Debug.LogError("Error bundle already loaded [" + currentDownload.bundleName + " @ "+assetBundleDownloader.url + "]: " + assetBundleDownloader.error);
						
					}
				}
				else
				{
					Debug.LogError("Error downloading bundle [" + currentDownload.bundleName + " @ "+assetBundleDownloader.url + "]: " + assetBundleDownloader.error);
					// This is a terrible error state
					currentDownload.status = AssetBundleData.Status.Error;
					// A shipped pack that fails from any other URL gets one more attempt from the
					// app's StreamingAssets copy. Comparing with the local URL stops a failing
					// local copy from retrying forever.
					if(currentDownload.isShippedWithBuild && assetBundleDownloader.url != currentDownload.GetLocalDownloadURL())
					{
						retryDownload = currentDownload;
					}
					
				}

				
				// These must be cleared before StartDownload, which refuses to start while a
				// download is active.
				assetBundleDownloader = null;
				currentDownload = null;
				
				if(retryDownload != null)
				{
					Debug.Log("Trying to load local asset copy of: [" + retryDownload.bundleName + " @ "+retryDownload.GetLocalDownloadURL() + "]");
					StartDownload(retryDownload.GetLocalDownloadURL(), retryDownload);
				}
			}
			// Update Download Progress if still downloading
			else
			{
			 	currentDownload.downloadProgress = assetBundleDownloader.progress;
			}
		}
		
		/// <summary>
		/// Starts the next download from the queue
		/// </summary>
		private void StartNextDownload()
		{
			if(assetBundleDownloader != null)
			{
				Debug.LogWarning("ERROR, New download started before last one was complete!");
				return;
			}
			
			// Start a new Download if possible
			if(queuedAssetBundleDownloads.Count > 0)
			{
				 AssetBundleData	data = queuedAssetBundleDownloads.Dequeue();
				string downloadURL = GetDownloadURL(data); 
				StartDownload(downloadURL, data);
			}
		}
		
		/// <summary>
		/// Actually starts the WWW download
		/// If an asset is already being downloaded, it displays a warning
		/// If the loadFromCache... fails, well, much sorrow, at that point.
		/// </summary>
		/// <param name='assetDownloadURL'>
		/// Asset downloadURL.
		/// </param>
		/// <param name='downloadObject'>
		/// Download object.
		/// </param>
		private void StartDownload(string assetDownloadURL, AssetBundleData downloadObject)
		{
			if(assetBundleDownloader != null)
			{
				Debug.LogWarning("ERROR, New download started before last one was complete!");
				return;
			}
			
			
		 	currentDownload = downloadObject;
			assetBundleDownloader = WWW.LoadFromCacheOrDownload(assetDownloadURL,currentDownload.version);

			
			currentDownload.status = AssetBundleData.Status.DownloadingFromServer;
		}
		

		// quick and naive
		public float GetTotalDownloadProgress(int startCount)
		{
			if(queuedAssetBundleDownloads.Count <=0 && currentDownload ==  null)
			{
				return 1.0f;
			}
			
			// Each queued pack counts as 1 and the current one by its fraction. Example:
			// startCount 4, 2 queued, current at 0.5 gives 1 - 2.5/4 = 0.375. startCount 0 with
			// work pending divides by zero.
			float totalProgress = queuedAssetBundleDownloads.Count;
			if(currentDownload != null)
			{
				totalProgress += currentDownload.downloadProgress;
			}
			
			return 1.0f - ((float)totalProgress / startCount) ;
		}
		
				
		public bool IsDownloadInProgress()
		{
			return queuedAssetBundleDownloads.Count > 0 || assetBundleDownloader != null;
		}
		
		public AssetBundleData GetBundle(string bundleName)
		{
			if(!assetBundles.ContainsKey(bundleName))
			{
				AddAssetBundle(new AssetBundleData(
					bundleName, //BundleName
					0, // Version
					false, // IsGlobal
					false, // IsRecommended
					false )); // IsShippedWithBuild
			}
			
			return assetBundles[bundleName];
		}
	
		public AssetBundleData GetBundleFromPath(string assetPath)
		{
			if(string.IsNullOrEmpty(assetPath))
			{
				return null;
			}
			assetPath = assetPath.ToLower();
			if(assetToBundleMap.ContainsKey(assetPath))
			{
				// GetBundle creates an entry for a missing name, but names in the map always come
				// from registered packs.
				return GetBundle(assetToBundleMap[assetPath]);
			}
			return null;
		}	
		
		
		public List<string> GetAssetPathsMatching(string partialPath)
		{
			List<string>result = new List<string>();
			
			foreach(string assetPath in assetToBundleMap.Keys)
			{
				// Matching is case-sensitive against lowercase keys, so partialPath must be
				// lowercase to match.
				if(assetPath.Contains(partialPath))
				{
					result.Add(assetPath);
				}
			}
			return result;
		}
		
		
		/// <summary>
		/// Unloads the asset bundles that are not in use
		/// </summary>
		private void ExpireLoadedBundles()
		{
			foreach( AssetBundleData assetBundle in assetBundles.Values)
			{
				// Global packs stay in memory. Other packs drop their file data after 30 seconds
				// without GetAssetBundle, but the reference is kept, so LoadBundle still treats
				// them as loaded.
				if(!assetBundle.isGlobal && assetBundle.IsCacheExpired() == true )
				{
					assetBundle.UnloadBundle(false);
				}
			}
		}
	
		/// <summary>
		/// Process any queued up tasks
		/// Accept loading of assets, after a download has taken place, 
		/// or periodically check and unload bundles that aren't being used anymore
		/// </summary>
		/// <param name='deltaTime'>
		/// Delta time.
		/// </param>
		public override void Update(float deltaTime)
		{	
			if(bReadyToLoadPackages)
			{
				// Loads are handled before downloads, so a download that finishes this frame is
				// mapped and unloaded only after this frame's load checks.
				ProcessLoadingQueue();
				ProcessDownloadQueue();
				ExpireLoadedBundles();
			}
			
			base.Update(deltaTime);
		}
	}
}
