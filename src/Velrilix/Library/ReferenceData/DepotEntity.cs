using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Velrilix.Library.ReferenceData
{
    /// <summary>
    /// What the store needs of a depot, whatever its document type.
    /// </summary>
    public interface IDepotEntity
    {
        bool IsValid();
        void Load(JArray documents, VersionPlatform platform, Version currentVersion);
        JArray Save();
    }

    /// <summary>
    /// The documents of one depot, by reference. A depot is valid once data for it has been read,
    /// even an empty list. Documents not enabled for the platform and version are left out, so Get
    /// returns null for them.
    /// </summary>
    public class DepotEntity<T> : IDepotEntity where T : BaseEntityDocument
    {
        private static readonly JsonSerializer s_serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace
        });

        private List<T> m_documents;
        private Dictionary<string, T> m_byReference = new Dictionary<string, T>();

        /// <summary>
        /// The owner registers the depot under its name; the depot itself needs nothing of it.
        /// </summary>
        public DepotEntity(StoreModel owner)
        {
        }

        public bool IsValid()
        {
            return m_documents != null;
        }

        public T Get(string reference)
        {
            T document;
            if (reference != null && m_byReference.TryGetValue(reference, out document))
                return document;
            return null;
        }

        public List<T> GetDocuments()
        {
            return m_documents == null ? new List<T>() : new List<T>(m_documents);
        }

        public void Load(JArray documents, VersionPlatform platform, Version currentVersion)
        {
            List<T> loaded = new List<T>();
            Dictionary<string, T> byReference = new Dictionary<string, T>();
            foreach (JToken token in documents)
            {
                T document = token.ToObject<T>(s_serializer);
                document.PostProcessData();
                if (!document.IsEnabled(platform, currentVersion))
                    continue;
                if (document.reference == null || byReference.ContainsKey(document.reference))
                {
                    UnityEngine.Debug.LogWarning("DepotEntity<" + typeof(T).Name + ">: document without a unique reference skipped: " + document.reference);
                    continue;
                }
                loaded.Add(document);
                byReference.Add(document.reference, document);
            }
            m_documents = loaded;
            m_byReference = byReference;
        }

        public JArray Save()
        {
            return JArray.FromObject(GetDocuments(), s_serializer);
        }
    }
}
