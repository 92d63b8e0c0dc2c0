/*
 * Reads the shipped reference data from a Unity text resource and hands its whole text back before
 * Load returns; depots and test groups are ignored, leaving StoreModel.Load to pick the depots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Library.ReferenceData.DataProviders
{
    /// <summary>
    /// Reads the reference data shipped with the game: a text resource holding every depot.
    /// </summary>
    public class ResourceProvider : DataProvider
    {
        private string m_resourcePath;

        public ResourceProvider(string resourcePath)
        {
            m_resourcePath = resourcePath;
        }

        public override void Load(List<string> depots, Dictionary<string, string> testGroups, Action<bool, string> onComplete)
        {
            TextAsset asset = Resources.Load<TextAsset>(m_resourcePath);
            if (asset == null)
            {
                Debug.LogError("ResourceProvider: resource not found: " + m_resourcePath);
                // False short-circuits BaseDataStore, so the null text is never parsed.
                onComplete(false, null);
                return;
            }
            onComplete(true, asset.text);
        }
    }
}
