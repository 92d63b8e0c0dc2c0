/*
 * Turns a server response of reference/url records into a lookup from share-image reference to
 * URL, and answers URL lookups from whichever store is active. ValidateResponse accepts only a
 * dictionary holding a "data" key. ProcessJSON reads that key as a list of records and fills a
 * fresh store, and GenerateEmptyData supplies an empty one. UrlForReference reads the active store
 * each time it is called.
 */
using System.Collections.Generic;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;

namespace Bingo.Deprecated
{
    [System.Obsolete]
    public class NDFacebookShareImagesStore : NetworkDataStore
    {
        public Dictionary<string, string> facebookShareImages = new Dictionary<string, string>();
    }
    
    // Returned data object from the server.
    [System.Obsolete]
    public class NDFacebookShareImages : BPNetworkData
    {
        public override string GetDataName()
        {
            return "nd_facebook_share_images";
        }

        protected override bool ValidateResponse(ref object response)
        {
            Dictionary<string, object> responseDict = response as Dictionary<string, object>;
            if (responseDict == null)
            {
                return false;
            }

            if (!responseDict.ContainsKey("data"))
            {
                return false;
            }

            return true;
        }

        protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
        {
            NDFacebookShareImagesStore newStore;
            newDataStore = newStore = new NDFacebookShareImagesStore();

            Dictionary<string, object> responseDict = response as Dictionary<string, object>;
            // Reads "data" without checking that it is present; it is the same key that
            // ValidateResponse requires.
            List<object> dataList = responseDict["data"] as List<object>;
            foreach (Dictionary<string, object> shareImage in dataList)
            {
                // Records that lack either key, or hold null for one, are skipped instead of
                // failing the whole response.
                if(shareImage.ContainsKeyAndValueNotNull("reference") 
                    && shareImage.ContainsKeyAndValueNotNull("url"))
                {
                    newStore.facebookShareImages.Add(shareImage["reference"].ToString(), shareImage["url"].ToString());
                }
            }

            return true;
        }

        protected override NetworkDataStore GenerateEmptyData()
        {
            return new NDFacebookShareImagesStore();
        }

        /// <summary>
        /// Returns null when there is no active store or the reference is unknown, e.g.
        /// UrlForReference("x") gives null when no "x" record arrived, so callers must handle a
        /// missing URL.
        /// </summary>
        public string UrlForReference( string reference )
        {
            if (GetActiveData() != null && ((NDFacebookShareImagesStore)GetActiveData()).facebookShareImages.ContainsKey(reference))
            {
                return ((NDFacebookShareImagesStore)GetActiveData()).facebookShareImages[reference];
            }

            return null;
        }
    }
}
