using System.IO;

namespace Velrilix.Library.ReferenceData
{
    /// <summary>
    /// A store whose model is of type T.
    /// </summary>
    public class DataStore<T> : BaseDataStore where T : StoreModel, new()
    {
        public T Data { get; private set; }

        public DataStore()
        {
            Data = new T();
        }

        public override StoreModel GetStoreModel()
        {
            return Data;
        }

        protected override StoreModel CreateStoreModel()
        {
            return new T();
        }

        /// <summary>
        /// Writes the valid depots in the form the providers read.
        /// </summary>
        public void SaveData(string path)
        {
            File.WriteAllText(path, Data.Save().ToString());
        }
    }
}
