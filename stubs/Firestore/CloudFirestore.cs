// Stand-in for Plugin.CloudFirestore (a document database server): the types and members the code calls,
// served by a local document store (LocalFirestore) kept in the app's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.CloudFirestore
{
    public enum Source
    {
        Default,
        Server,
        Cache
    }

    public delegate void DocumentSnapshotHandler(IDocumentSnapshot snapshot, Exception error);

    public delegate void QuerySnapshotHandler(IQuerySnapshot snapshot, Exception error);

    public class FirestoreSettings
    {
        public bool IsPersistenceEnabled { get; set; } = true;
    }

    public interface ICloudFirestore
    {
        IFirestore Instance { get; }
    }

    public interface IFirestore
    {
        FirestoreSettings FirestoreSettings { get; set; }
        ICollectionReference Collection(string path);
        IWriteBatch Batch();
        Task EnableNetworkAsync();
        Task DisableNetworkAsync();
    }

    public interface IQuery
    {
        IQuery WhereEqualsTo(string field, object value);
        IQuery OrderBy(string field);
        Task<IQuerySnapshot> GetAsync(Source source = Source.Default);
        IListenerRegistration AddSnapshotListener(QuerySnapshotHandler listener);
    }

    public interface ICollectionReference : IQuery
    {
        IDocumentReference Document(string id);
    }

    public interface IDocumentReference
    {
        ICollectionReference Collection(string path);
        Task SetAsync(object data);
        Task SetAsync(object data, string[] fields);
        Task UpdateAsync(object data);
        Task UpdateAsync(string field, object value);
        Task DeleteAsync();
        Task<IDocumentSnapshot> GetAsync(Source source = Source.Default);
        IListenerRegistration AddSnapshotListener(DocumentSnapshotHandler listener);
    }

    public interface IDocumentSnapshot
    {
        string Id { get; }
        bool Exists { get; }
        IDictionary<string, object> Data { get; }
        T ToObject<T>();
    }

    public interface IQuerySnapshot
    {
        IEnumerable<IDocumentSnapshot> Documents { get; }
        bool IsEmpty { get; }
        IEnumerable<T> ToObjects<T>();
    }

    public interface IWriteBatch
    {
        IWriteBatch Set(IDocumentReference document, object data);
        IWriteBatch Update(IDocumentReference document, object data);
        IWriteBatch Update(IDocumentReference document, string field, object value);
        IWriteBatch Delete(IDocumentReference document);
        Task CommitAsync();
    }

    public interface IListenerRegistration
    {
        void Remove();
    }

    /// <summary>Array operations applied to a stored field by UpdateAsync / IWriteBatch.Update.</summary>
    public sealed class FieldValue
    {
        internal readonly bool Union;
        internal readonly object[] Elements;

        FieldValue(bool union, object[] elements)
        {
            Union = union;
            Elements = elements;
        }

        /// <summary>
        /// Only array union and remove exist in this stub; Firestore's FieldValue also offers
        /// delete, server timestamp and increment.
        /// </summary>
        public static FieldValue ArrayUnion(params object[] elements)
        {
            return new FieldValue(true, elements);
        }

        public static FieldValue ArrayRemove(params object[] elements)
        {
            return new FieldValue(false, elements);
        }
    }

    public sealed class CrossCloudFirestore : ICloudFirestore
    {
        static readonly Dictionary<string, LocalFirestore> stores = new Dictionary<string, LocalFirestore>();

        public static ICloudFirestore Current { get; } = new CrossCloudFirestore();

        /// <summary>The store over the current data folder (a new one if the folder setting changed).</summary>
        public IFirestore Instance
        {
            get
            {
                var folder = Path.Combine(Stubs.Host.DataFolder, "firestore");
                lock (stores)
                {
                    if (!stores.TryGetValue(folder, out var store))
                    {
                        store = new LocalFirestore(folder);
                        stores[folder] = store;
                    }
                    return store;
                }
            }
        }
    }
}
