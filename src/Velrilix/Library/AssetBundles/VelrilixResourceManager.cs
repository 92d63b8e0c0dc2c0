using Velrilix.Library;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

namespace Velrilix.Library.AssetBundles
{
    /// <summary>
    /// Velrilix resource manager. Intention is to be the single point of access for loading resources both as part of a bundle or from the Resources folder.
    /// </summary>
    public class VelrilixResourceManager
    {
        #region vars
        /// <summary>
        /// Controller that resolves asset paths to bundles and performs the actual bundle loads.
        /// </summary>
        private AssetBundleController m_assetController;
        /// <summary>
        /// Names of bundles with a LoadBundle call in flight. A name is added when the load starts
        /// and removed when it completes, before queued requests are served.
        /// </summary>
        private List<string> activeLoadList = new List<string>();
        /// <summary>
        /// Requests that arrive while their bundle is in activeLoadList, keyed by bundle name. They
        /// are served and cleared when that bundle finishes loading.
        /// </summary>
        private Dictionary<string, List<QueuedResource>> queuedBundleLoads = new Dictionary<string, List< QueuedResource> >();
        #endregion //vars

        #region class
        public class QueuedResource
        {
            public string assetPath;
            /// <summary>
            /// Always holds an Action&lt;bool, UnityEngine.Object&gt;. TriggerQueuedLoads casts it
            /// back to that type, so storing any other delegate type throws there.
            /// </summary>
            public object callback;
            public Type resourceType;
        }
        #endregion //class

        #region init
        public VelrilixResourceManager(AssetBundleController assetController)
        {
            m_assetController = assetController;
        }
        #endregion //init

        #region loadCallbacks
        /// <summary>
        /// Loads the cached bundle and does the assetBundle load asset call when complete.
        /// </summary>
        private void LoadCachedBundle(AssetBundleData bundleData, string assetName, Type resourceType, Action<bool, UnityEngine.Object> onComplete)
        {
            // The success flag from LoadBundle is not consulted; the asset lookup runs on the
            // returned bundle whenever one is returned.
            m_assetController.LoadBundle(bundleData, (success, assetBundle) => {
                //Remove it from the active load list
                activeLoadList.Remove(bundleData.bundleName);
                // The bundle name is removed from the active list first. Any request made after
                // this point starts a new load instead of joining the queue.
                UnityEngine.Object resource = assetBundle != null ? assetBundle.LoadAsset(assetName, resourceType) : null;
                // Queued requests for this bundle are answered before the request that started the
                // load.
                TriggerQueuedLoads(bundleData.bundleName);
                onComplete(resource != null, resource);
            });
        }
        #endregion loadCallbacks

        #region Loaders
        /// <summary>
        /// Loads the sprite.
        /// </summary>
        public void LoadSprite(string resourceName, Action<bool, Sprite> onLoadComplete, bool outOfDateAcceptable = false)
        {
            // Each typed loader narrows the untyped result with "as", so a result of another type
            // reaches the caller as null.
            Load(resourceName, (success, resource) => onLoadComplete(success, resource as Sprite), typeof(Sprite), outOfDateAcceptable);
        }

        /// <summary>
        /// Loads a texture
        /// </summary>
        public void LoadTexture2D(string resourceName, Action<bool, Texture2D> onLoadComplete, bool outOfDateAcceptable = false)
        {
            Load(resourceName, (success, resource) => onLoadComplete(success, resource as Texture2D), typeof(Texture2D), outOfDateAcceptable);
        }

        /// <summary>
        /// Loads an audio clip
        /// </summary>
        public void LoadAudioClip(string resourceName, Action<bool, AudioClip> onLoadComplete, bool outOfDateAcceptable = false)
        {
            Load(resourceName, (success, resource) => onLoadComplete(success, resource as AudioClip), typeof(AudioClip), outOfDateAcceptable);
        }

        /// <summary>
        /// Loads the audio clip a localization key stands for: the key's translation in the current
        /// language is the clip's path. A key with no translation fails.
        /// </summary>
        public void LoadLocalizedAudioClip(string localizationKey, Action<bool, AudioClip> onLoadComplete, bool outOfDateAcceptable = false)
        {
            Velrilix.Framework.Casual.Localizations localization = Velrilix.Framework.Casual.Localizations.Get();
            string clipPath = (localization != null) ? localization.GetTextTranslation(localizationKey) : string.Empty;
            if (String.IsNullOrEmpty(clipPath))
            {
                onLoadComplete(false, null);
                return;
            }
            LoadAudioClip(clipPath, onLoadComplete, outOfDateAcceptable);
        }

        /// <summary>
        /// Loads the game object.
        /// </summary>
        public void LoadGameObject(string resourceName, Action<bool, GameObject> onLoadComplete, bool outOfDateAcceptable = false)
        {
            Load(resourceName, (success, resource) => onLoadComplete(success, resource as GameObject), typeof(GameObject), outOfDateAcceptable);
        }
        #endregion //loaders

        #region pathConversion

        /// <summary>
        /// Converts the legacy path. This is a temporary hack to allow us to load theme assets from new source
        /// </summary>
        /// <returns>The legacy path.</returns>
        [Obsolete]
        private string ConvertLegacyPath(string inputPath, string extension)
        {
            // Null or empty paths pass through unchanged, with no extension added.
            if (String.IsNullOrEmpty(inputPath))
            {
                return inputPath;
            }
            string newPath = String.Empty;
            

            //Special case for the stage bubbles
            if (inputPath.Contains("/stageBubble"))
            {
                // 8 is the length of "/Themes/". For example, "Sprites/Themes/Farm/stageBubble"
                // gives "Farm/stageBubble", which becomes ".../StageBubbles/FarmBubble.png" for a
                // Sprite.
                string themeModified = inputPath.Substring(inputPath.IndexOf("/Themes/") + 8);
                newPath = "Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + themeModified.Replace("/stageBubble", String.Empty) + "Bubble";
            }
            else
            {
                //There is a concern here that this will cause the resource manager to search forever if the bundle is missing.
                //We will need to test this to determine whether it is a concern or not. 
                if (inputPath.Contains("Assets/Bundles/Auto") || inputPath.Contains("Assets/Resources")) //Note: IE: Harvest icon is special
                {
                    // Paths that already point into the bundle or Resources folders are returned
                    // as they are, without an extension.
                    return inputPath;
                }

                //Case for sprites
                if(inputPath.Contains("Sprites"))
                {
                    // For example, "Sprites/Icons/star" with a Sprite request becomes
                    // "Assets/Bundles/Auto/Sprites/Icons/star.png".
                    newPath = inputPath.Replace("Sprites", "Assets/Bundles/Auto/Sprites");
                }               
                //Case for audio
                else if(inputPath.Contains("Audio"))
                {
                    newPath = inputPath.Replace("Audio", "Assets/Bundles/Auto/Audio");
                } 
            }
            // When the path contains neither "Sprites" nor "Audio", newPath stays empty and only
            // the dot and extension are returned. GameObject and Texture2D requests get an empty
            // extension, which leaves a trailing dot.
            return newPath + "." + extension;
        }
        #endregion //pathConversion

        #region privateLoads
        /// <summary>
        /// The first request for a bundle starts the load and marks it active. Later requests for
        /// the same bundle wait in the queue until that load completes.
        /// </summary>
        private void LoadFromBundle(string bundleResourceName, AssetBundleData bundleData, Action<bool, UnityEngine.Object> onLoadComplete, Type resourceType)
        {
            if (activeLoadList.Contains(bundleData.bundleName))
            {
                QueuedResource request = new QueuedResource
                {
                    assetPath = bundleResourceName,
                    callback = onLoadComplete,
                    resourceType = resourceType,
                };

                if (!queuedBundleLoads.ContainsKey(bundleData.bundleName))
                {
                    queuedBundleLoads.Add(bundleData.bundleName, new List<QueuedResource>());
                }
                queuedBundleLoads[bundleData.bundleName].Add(request);
            }

            else
            {
                if (debugVelrilixResource)
                {
                    Debug.LogWarning( bundleResourceName.RemoveFileExtension() + " loading from cache. . .");
                }
                activeLoadList.Add(bundleData.bundleName);
                LoadCachedBundle(bundleData, bundleResourceName, resourceType, onLoadComplete);
            }
        }

        /// <summary>
        /// Synchronous fallback. onLoadComplete runs before this method returns.
        /// </summary>
        private void LoadFromResources(string resourceName, Action<bool, UnityEngine.Object> onLoadComplete, Type resourceType)
        {
            string resourcesPath = resourceName.RemoveFileExtension();
            // Handles a name that is empty once its extension is removed. Only this early exit
            // uses "?.", so a null callback passes here but throws further down.
            if (String.IsNullOrEmpty(resourcesPath))
            {
                onLoadComplete?.Invoke(false, null);
                return;
            }

            //This removes the Assets/Resources/ prefix from the path otherwise it is not able to find the asset
            if (resourcesPath.Contains("Resources/"))
            {
                // Resources.Load takes paths relative to a Resources folder and without an
                // extension. 10 is the length of "Resources/", so "Assets/Resources/UI/icon"
                // becomes "UI/icon".
                resourcesPath = resourcesPath.Substring(resourcesPath.IndexOf("Resources/") + 10);
            }

            if(debugVelrilixResource)
            {
                Debug.LogWarning(resourcesPath + " trying to load from resources. . .");
            }         
            UnityEngine.Object resource = Resources.Load(resourcesPath, resourceType);
            onLoadComplete(resource != null, resource);
        }
        #endregion //privateLoads

        #region asynLoad
        /// <summary>
        /// Looks the path up as given first, then under its legacy-converted form. If neither is in
        /// a bundle, it falls back to built-in Resources.
        /// </summary>
        private void Load(string resourceName, Action<bool, UnityEngine.Object> onLoadComplete, Type resourceType, bool outOfDateAcceptable = false)
        {
            AssetBundleData bundleData = null;
            string bundleResourceName = String.Empty;
                
            bundleResourceName = resourceName;
            bundleData = m_assetController.GetBundleFromPath(bundleResourceName);

            //Legacy Support: If not found try to find it with the old path extensions.
            if (bundleData == null)
            {
                bundleResourceName = ConvertLegacyPath(resourceName, GetExtensionFromType(resourceType));
                bundleData = m_assetController.GetBundleFromPath(bundleResourceName);
            }

            if (bundleData != null)
            {
                LoadFromBundle(bundleResourceName, bundleData, onLoadComplete, resourceType);
            }
            else
            {
                if (debugVelrilixResource)
                {
                    Debug.LogWarning("Bundle Data is null for: " + bundleResourceName);
                }
                // The fallback uses the original resourceName, not the converted legacy path.
                LoadFromResources(resourceName, onLoadComplete, resourceType);
            }
        }

        /// <summary>
        /// Exists the specified resourceName.
        /// </summary>
        /// <typeparam name="T">The type of asset</typeparam>
        /// <param name="resourceName">Resource name.</param>
        public bool Exists<T>(string resourceName) where T : UnityEngine.Object
        {
            //Check if it is part of a bundle already, if so, exists is true. 
            AssetBundleData bundleData = m_assetController.GetBundleFromPath(resourceName);
            // Being listed in a bundle counts as existing, even if the bundle has not been
            // downloaded or loaded.
            if (bundleData != null)
            {
                return true;
            }

            //Otherwise it could still be on the device, download or not
            string formattedResourceName = resourceName.RemoveFileExtension();
            //This removes the Assets/Resources/ prefix from the path otherwise it is not able to find the asset
            if (formattedResourceName.Contains("Resources/"))
            {
                formattedResourceName = formattedResourceName.Substring(formattedResourceName.IndexOf("Resources/") + 10);
            }
            //Try to load it from resources directly. 
            T asset = Resources.Load<T>(formattedResourceName);
            // The asset is unloaded again right away, so this check does not keep it in memory.
            if (asset != null)
            {
                //Unload it immediately and return that it exists because it is on the device. 
                Resources.UnloadAsset(asset);
                return true;
            }
            return false;
        }

        public List<string> GetAssetPathsMatching(string partialPath)
        {
            //Should be fine right now just assuming that we have to have it by bundle to need it.
            return m_assetController.GetAssetPathsMatching(partialPath);
        }

        /// <summary>
        /// Runs every queued callback for the bundle, with success true only when the asset was
        /// found. The list is cleared afterwards, but its dictionary entry is kept.
        /// </summary>
        private void TriggerQueuedLoads(string bundleName)
        {
            if (!queuedBundleLoads.ContainsKey(bundleName))
            {
                return;
            }

            foreach(QueuedResource info in queuedBundleLoads[bundleName])
            {
                AssetBundleData cachedBundle = m_assetController.GetBundle(bundleName);
                UnityEngine.Object result = null;

                if (cachedBundle.GetAssetBundle() == null)
                {
                    Debug.LogWarning("Error, bundle was not loaded correctly [" + bundleName + "]");
                }
                else
                {
                    // The asset is looked up by the path and type recorded when the request was
                    // queued.
                    result = m_assetController.GetBundle(bundleName).GetAssetBundle().LoadAsset(info.assetPath, info.resourceType);
                }
                ((Action<bool, UnityEngine.Object>)info.callback).Invoke(result != null, result);
            }

            queuedBundleLoads[bundleName].Clear();
        }

        //temporary solution
        private string GetExtensionFromType(Type t)
        {
            if(t == typeof(AudioClip))
            {
                return "mp3";
            }
            else if (t == typeof(Sprite))
            {
                return "png";
            }
            return string.Empty;
        }
        #endregion

        #region debugVals
        /// <summary>
        /// Static, so this flag turns logging on or off for every instance at once.
        /// </summary>
        public static bool debugVelrilixResource = false;
        #endregion //debugVals
    }
}
