/*
 * Keeps one named data set that is loaded from local storage and refreshed from a server. Callers
 * call Configure and then Initialize, which marks the object ready, and set the endpoint with
 * ConfigureURL before calling QueryServer. LoadContent fills the active store from the encrypted
 * save file, else from the bundled defaults, else from the subclass's empty data. A server reply
 * goes from OnQueryComplete into LoadData, the same path local text takes: the text is parsed,
 * validated and processed by the subclass into a NetworkDataStore, committed as active data, and
 * then saved. m_ActiveData is the single state every reader sees.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Velrilix.Core;
using Velrilix.Core.Web;
using Velrilix.Library.Web;

namespace Velrilix.Library.NetworkData
{
    [Obsolete]
    public abstract class NetworkDataObject
    {
        /// <summary>
        /// Shared, writable sentinel for a store with no version yet; NetworkDataStore.versionStamp
        /// starts at this value, -1.
        /// </summary>
        public static int VersionStamp_Unset = -1;
        /// <summary>
        /// Static, so it turns the verbose Debug.Log traces of every instance on or off at once;
        /// warnings are logged regardless.
        /// </summary>
        public static bool DebugNetworkData = true;

        /// <summary>
        /// Set at the end of LoadContent once some store has been committed; it stays false if
        /// GenerateEmptyData throws there.
        /// </summary>
        protected bool m_bDataLoaded = false;
        /// <summary>
        /// True from the moment QueryServer hands the request to the web controller until
        /// OnQueryComplete runs, whether the request succeeded or failed.
        /// </summary>
        private bool m_bQueryInProgress = false;
        private bool m_bIsCritical = false;
        private string m_queryURL = null;
        private VelrilixRequestType m_requestType = VelrilixRequestType.GET;
        /// <summary>
        /// Initialize will not mark the object ready until Configure has set this.
        /// </summary>
        private bool m_bIsConfigured = false;
        private bool m_bIsInitialized = false;
        /// <summary>
        /// Optional suffix for the save file names; null or empty gives files named by
        /// GetDataName() alone.
        /// </summary>
        protected string m_userIDTag = null;

        /// <summary>
        /// Replaced only by CommitNewData with a non-null store, so a failed load keeps the
        /// previous data; it is null until the first commit.
        /// </summary>
        private NetworkDataStore m_ActiveData = null;

        public abstract string GetDataName();
        /// <summary>
        /// Both hooks take the parsed JSON by ref, so a subclass may swap the object before the
        /// next step sees it; ProcessJSON's store is committed only when it returns true.
        /// </summary>
        protected abstract bool ValidateResponse(ref object response);
        protected abstract bool ProcessJSON(ref object response, out NetworkDataStore newDataStore);

        protected NetworkDataObject()
        {

        }

        /// <summary>
        /// Configure this NetworkDataObject
        /// Explicitly breaking this out of a constructor to allow for Data Components to work correctly
        /// </summary>
        /// <param name="bIsCritical"></param>
        /// <param name="requestType"></param>
        public void Configure(bool bIsCritical, VelrilixRequestType requestType)
        {
            m_bIsCritical = bIsCritical;
            m_requestType = requestType;
            m_bIsConfigured = true;
        }

        /// <summary>
        /// Not checked here; QueryServer rejects a null or empty URL when it is called.
        /// </summary>
        public void ConfigureURL(string URL)
        {
            m_queryURL = URL;
        }

        public bool IsCritical()
        {
            return m_bIsCritical;
        }

        /// <summary>
        /// Get the raw latest data available from this data class
        /// </summary>
        public NetworkDataStore GetActiveData()
        {
            return m_ActiveData;
        }

        /// <summary>
        /// The doubled braces are literal braces for string.Format, so a stamp of 42 gives
        /// {"version_stamp":42}. A store must already be committed, because GetActiveData() is
        /// dereferenced.
        /// </summary>
        public string GetVersionStampParameter()
        {
            string versionStampParameter = string.Format("{{\"version_stamp\":{0}}}", GetActiveData().versionStamp);
            return versionStampParameter;
        }

        /// <summary>
        /// Subclasses may add conditions; the base only requires a successful Initialize.
        /// </summary>
        public virtual bool ReadyForQueries()
        {
            return m_bIsInitialized;
        }

        public bool IsQueryActive()
        {
            return m_bQueryInProgress;
        }

        /// <summary>
        /// Without a prior Configure this only logs and returns, which leaves ReadyForQueries
        /// false, so every QueryServer call stops early.
        /// </summary>
        public virtual void Initialize()
        {
            if(!m_bIsConfigured)
            {
                Debug.LogWarning("Error: NetworkDataObject initialized before being configured.");
                return;
            }

            m_bIsInitialized = true;
        }

        /// <summary>
        /// Null means no extra parameters; any keys returned are sent alongside version_stamp.
        /// </summary>
        protected virtual Dictionary<string, object> GetExtraQueryParams()
        {
            return null;
        }

        //called by subclass (or component) to add to a server query
        public bool QueryServer(Action<NetworkDataObject, bool> onComplete = null)
        {
            // Returns false here without invoking onComplete, whereas the bad-URL case below does
            // invoke it.
            if(!ReadyForQueries())
            {
                Debug.LogWarning("Query on " + this + " halted, not ready for queries yet.");
                return false;
            }

            if(m_queryURL == null || m_queryURL.Length <= 0)
            {
                Debug.LogWarning("NetworkData::QueryServer - Error, bad URL: " + m_queryURL + " for " + GetDataName());
                if(onComplete != null)
                {
                    onComplete(this, false);
                }
                return false;
            }
            Dictionary<string, object> queryParams = new Dictionary<string, object>();

            // The active store's stamp is sent with every query, so active data must already
            // exist, for example after LoadContent.
            queryParams.Add("version_stamp", GetActiveData().versionStamp);

            Dictionary<string, object> extraParams = GetExtraQueryParams();

            if(extraParams != null)
            {
                foreach(string key in extraParams.Keys)
                {
                    // Dictionary.Add throws on a repeated key, so the extra parameters must not
                    // contain "version_stamp".
                    queryParams.Add(key, extraParams[key]);
                }
            }

            // Set before Send so that IsQueryActive reports true until the reply arrives;
            // OnQueryComplete clears it in both branches.
            m_bQueryInProgress = true;

            VelrilixWebController.Get().Send(m_queryURL, m_requestType, queryParams,
                (bool success, VelrilixRequest request) => { OnQueryComplete(request, success, onComplete); }, null, true);

            return true;
        }

        /// <summary>
        /// Called when the server returns a response to our query
        /// </summary>
        /// <param name="success">Was the query a success</param>
        /// <param name="request">The data returned from the server</param>
        protected virtual bool OnQueryComplete(VelrilixRequest request, bool success, Action<NetworkDataObject, bool> onQueryCompleted)
        {
            // A transport success still ends as false unless the body text loads through LoadData.
            // An empty body gives false either way, with a different warning when request.m_Path
            // differs from m_queryURL.
            if (success == true)
            {
                m_bQueryInProgress = false;

                //Process our JSON here
                if (DebugNetworkData )
                {
                    Debug.Log("NetworkData(" + GetDataName() + ")::QueryServer: request successful " + request.Text);
                }

                if (!string.IsNullOrEmpty(request.Text))
                {
                    success = LoadData(request.Text);
                }
                else if (request.m_Path != m_queryURL)
                {
                    Debug.LogWarning("NetworkData::QueryServer: (request.Path != m_queryURL)");
                    success = false;
                }
                else
                {
                    Debug.LogWarning("NetworkData::QueryServer: JSON Response was null");
                    success = false;
                }
            }
            else
            {
                m_bQueryInProgress = false;
                Debug.LogWarning("NetworkData(" + GetDataName() + ")::QueryServer: request failed " + request.Error + " url " + request.m_Url);
                success = false;
            }

            // Exceptions thrown by the caller's callback are logged, not rethrown, so they do not
            // escape into the web request's completion lambda and the success value is still
            // returned.
            if (onQueryCompleted != null)
            {
                
                try
                {
                    onQueryCompleted(this, success);
                }
                catch(Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return success;
        }

        /// <summary>
        /// Attempts to load the data. In order of preference: Read from file, read from the defaults
        /// loaded in from the resource path, generate empty data
        /// </summary>
        public virtual void LoadContent()
        {
            // For example, a missing or unreadable save file gives null, so the defaults are
            // tried. If the defaults are missing too, LoadData warns about empty input and
            // GenerateEmptyData supplies the store. Saved text that loads through LoadData is also
            // written back to the save file.
            string jsonString = null;

            //First attempt to read any saved data
            if (DebugNetworkData)
            {
                Debug.Log("NetworkData::" + GetDataName() + " Reading saved data");
            }

            jsonString = ReadSavedData();

            bool bSuccess = !String.IsNullOrEmpty(jsonString) && LoadData(jsonString);

            if (bSuccess == false)
            {
                if (DebugNetworkData)
                {
                    Debug.Log("NetworkData::" + GetDataName() + " Reading defaults");
                }

                //Attempt to read the defaults file
                jsonString = ReadDefaults();
                // ReadDefaults may return null; LoadData then only warns and returns false, which
                // moves on to empty data.
                bSuccess = LoadData(jsonString);
            }

            if (bSuccess == false)
            {
                if (DebugNetworkData)
                {
                    Debug.Log("NetworkData::" + GetDataName() + " Generating empty data");
                }

                //Nothing works, we need to generate blank data
                CommitNewData(GenerateEmptyData());
            }

            // Reached only if GenerateEmptyData did not throw. The base version always throws, so
            // subclasses must override it for this last fallback.
            m_bDataLoaded = true;
        }

        /// <summary>
        /// Resource path under a Resources folder; for example, NetworkData/Foo.bp2 when
        /// GetDataName() returns Foo.
        /// </summary>
        public string DefaultsPath()
        {
            return "NetworkData/" + GetDataName() + ".bp2";
        }

        //Resource path: Assets/Resources/NetworkData/fileName
        private string ReadDefaults()
        {
            string fileToLoad = DefaultsPath();

            // Resources.Load returns null when no such TextAsset exists, and that becomes a null
            // return.
            TextAsset fileData = Resources.Load<TextAsset>(fileToLoad);

            if (fileData != null)
            {
                return fileData.text;
            }

            return null;
        }

        private string ReadSavedData()
        {
            // Any exception from building the path or decrypting the file is logged as a warning
            // and turned into null, so LoadContent falls back to the defaults instead of failing.
            try
            {
                string filePathToRead = FilePath();
                return FileEncryption.LoadEncrypted(filePathToRead);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }

            return null;
        }

        protected virtual NetworkDataStore GenerateEmptyData()
        {
            // Throws by default so that a subclass missing the override fails visibly in
            // LoadContent's last fallback.
            throw new ArgumentException("Subclass must override GenerateEmptyData and return the correct data type: " + this);
        }

        /// <summary>
        /// Attempt to store data, does batch validation check before committing the data
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public bool LoadData(string jsonString)
        {
            // Null or empty text returns false before parsing, so nothing is committed or saved.
            if (string.IsNullOrEmpty(jsonString))
            {
                Debug.LogWarning("Empty jsonString provided to: " + GetDataName());
                return false;
            }

            object jsonResponse = JSONHelper.ParseLegacy(jsonString);
            if (ValidateResponse(ref jsonResponse) == false)
            {
                Debug.LogWarning("Invalid json data provided to: " + GetDataName());
                return false;
            }

            NetworkDataStore newDataStore = null;
            // A true result with a null store still saves the text, but CommitNewData keeps the
            // previous store.
            if (ProcessJSON(ref jsonResponse, out newDataStore) == true)
            {
                CommitNewData(newDataStore);
                // The original text is saved rather than the processed store, so the next
                // LoadContent replays the same validation and processing.
                SaveToFile(jsonString);
                return true;
            }
            else
            {
                Debug.LogWarning("New json data was not processed correctly for " + GetDataName());
            }

            return false;
        }

        /// <summary>
        /// Commit our new data to be active
        /// </summary>
        /// <param name="newDataStore">New data store to replace our current data</param>
        private void CommitNewData(NetworkDataStore newDataStore)
        {
            // A null store is ignored and the current store is kept.
            if (newDataStore != null)
            {
                m_ActiveData = newDataStore;
            }
        }

        /// <summary>
        /// Empty hook; nothing in this class calls it.
        /// </summary>
        public virtual void ProcessDataUpdate()
        {
            
        }
        /// <summary>
        /// Save our new data into our save file
        /// </summary>
        /// <param name="json"></param>
        private void SaveToFile(string json)
        {
            string filePathToSave = FilePath();

            // Writes to the same path ReadSavedData reads, so this copy is what LoadContent tries
            // first.
            FileEncryption.SaveEncrypted(filePathToSave, json);

            // Uses the same user tag as FilePath, so the .bp file removed is the one whose name
            // matches this save file.
            string filePathBinary = FilePathBinary(m_userIDTag);

            if (VelrilixFile.Exists(filePathBinary))
            {
                if (DebugNetworkData)
                {
                    Debug.Log("NetworkData: Deleting " + filePathBinary);
                }

                VelrilixFile.Delete(filePathBinary);
            }
        }

        /// <summary>
        /// Gets the path to the file where our data is read from/written to
        /// </summary>
        /// <returns></returns>
        public string FilePath()
        {
            // Example: GetDataName() Foo with tag u7 gives the private persistent path, then
            // /Foo_u7, then FileEncryption.FILE_EXTENSION; with no tag the _u7 part is dropped.
            if (string.IsNullOrEmpty(m_userIDTag) == false)
            {
                return FileEncryption.PrivatePersistentPath() + "/" + GetDataName() + "_" + m_userIDTag + FileEncryption.FILE_EXTENSION;
            }
            else
            {
                return FileEncryption.PrivatePersistentPath() + "/" + GetDataName()  + FileEncryption.FILE_EXTENSION;
            }
        }

        /// <summary>
        /// Same naming as FilePath, but with a fixed .bp extension.
        /// </summary>
        private string FilePathBinary(string tag)
        {
            if (string.IsNullOrEmpty(tag) == false)
            {
                return FileEncryption.PrivatePersistentPath() + "/" + GetDataName() + "_" + tag + ".bp";
            }
            else
            {
                return FileEncryption.PrivatePersistentPath() + "/" + GetDataName() + ".bp";
            }
        }
    }
}
