// Stand-in for the Cloud Firestore server behind Plugin.CloudFirestore: a local document store, one JSON file per
// collection path under its folder (Activities.json, Activities/<id>/Stats.json, ...), objects mapped by their public
// readable and writable properties ([Ignored] left out), listeners called when the data they watch change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Plugin.CloudFirestore.Attributes;

namespace Plugin.CloudFirestore
{
    /// <summary>
    /// Stands in for both the server and the device cache. Every read that is not a failing Server
    /// read sees the latest committed data. A write finishes as soon as its JSON file is written,
    /// whereas Firestore's write tasks wait for the server to acknowledge them.
    /// </summary>
    public sealed class LocalFirestore : IFirestore
    {
        /// <summary>
        /// Values become plain JSON under their C# property names. A DateTime is therefore stored
        /// as an ISO text string, not as a Firestore timestamp, and ordering such values relies on
        /// Compare spotting the date format.
        /// </summary>
        static readonly JsonSerializer Mapper = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None
        });

        readonly string folder;
        readonly Dictionary<string, Dictionary<string, JObject>> collections = new Dictionary<string, Dictionary<string, JObject>>();
        readonly List<Listener> listeners = new List<Listener>();
        bool networkEnabled = true;

        public LocalFirestore(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// Nothing here reads these settings, whereas Firestore applies settings such as cache
        /// persistence.
        /// </summary>
        public FirestoreSettings FirestoreSettings { get; set; } = new FirestoreSettings();

        public ICollectionReference Collection(string path)
        {
            return new Query(this, path.Trim('/'), new List<KeyValuePair<string, JToken>>(), new List<string>());
        }

        public IWriteBatch Batch()
        {
            return new WriteBatch(this);
        }

        public Task EnableNetworkAsync()
        {
            networkEnabled = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only reads with Source.Server check this flag, and writes and listeners carry on as
        /// before. In Firestore, a disabled network also holds writes back from the server and
        /// stops listeners from receiving remote changes.
        /// </summary>
        public Task DisableNetworkAsync()
        {
            networkEnabled = false;
            return Task.CompletedTask;
        }

        // Mapping

        static JToken ToToken(object value)
        {
            var writer = new StringWriter(CultureInfo.InvariantCulture);
            Mapper.Serialize(writer, value);
            return Parse(writer.ToString());
        }

        static JObject ToFields(object data)
        {
            return ToToken(data) as JObject ?? throw new ArgumentException("Only objects can be stored as documents.");
        }

        static JToken Parse(string json)
        {
            return JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });
        }

        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.GetSetMethod() != null)
                    .GroupBy(p => p.Name)
                    .Select(g => g.OrderByDescending(p => Depth(p.DeclaringType)).First())
                    .Cast<MemberInfo>()
                    .ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.PropertyName = member.Name;
                property.Ignored = Attribute.IsDefined(member, typeof(IgnoredAttribute), true);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            static int Depth(Type type)
            {
                var depth = 0;
                for (; type != null; type = type.BaseType)
                    depth++;
                return depth;
            }
        }

        // Storage

        Dictionary<string, JObject> Docs(string path)
        {
            if (!collections.TryGetValue(path, out var docs))
            {
                docs = new Dictionary<string, JObject>();
                var file = FileOf(path);
                if (File.Exists(file))
                {
                    foreach (var doc in (JObject)Parse(File.ReadAllText(file)))
                        docs[doc.Key] = (JObject)doc.Value;
                }
                collections[path] = docs;
            }
            return docs;
        }

        string FileOf(string path)
        {
            return Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar) + ".json");
        }

        void Save(string path)
        {
            var file = FileOf(path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var all = new JObject();
            foreach (var doc in Docs(path))
                all[doc.Key] = doc.Value;
            File.WriteAllText(file + ".tmp", all.ToString(Formatting.Indented));
            File.Move(file + ".tmp", file, true);
        }

        void CheckSource(Source source)
        {
            // Source.Cache is served from the same store as Default. So it never fails for a
            // document absent from the local cache, as a Firestore cache read does.
            if (source == Source.Server && (!networkEnabled || Stubs.Host.Offline))
                throw new InvalidOperationException("Failed to get from the server: the client is offline.");
        }

        static Task Run(Action action)
        {
            try
            {
                action();
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        static Task<T> Run<T>(Func<T> func)
        {
            try
            {
                return Task.FromResult(func());
            }
            catch (Exception e)
            {
                return Task.FromException<T>(e);
            }
        }

        // Writes

        enum Kind
        {
            Set,
            Merge,
            Update,
            Delete
        }

        sealed class Write
        {
            public string Path;
            public string Id;
            public Kind Kind;
            public JObject Data;
            public List<KeyValuePair<string, object>> Changes = new List<KeyValuePair<string, object>>();

            public Write(IDocumentReference document, Kind kind)
            {
                var doc = (DocumentReference)document;
                Path = doc.Path;
                Id = doc.Id;
                Kind = kind;
            }

            public static Write Set(IDocumentReference document, object data)
            {
                return new Write(document, Kind.Set) { Data = ToFields(data) };
            }

            public static Write Merge(IDocumentReference document, object data, string[] fields)
            {
                var write = new Write(document, Kind.Merge);
                var all = ToFields(data);
                foreach (var field in fields)
                {
                    if (all.TryGetValue(field, out var value))
                        write.Changes.Add(new KeyValuePair<string, object>(field, value));
                }
                return write;
            }

            public static Write Update(IDocumentReference document, object data)
            {
                var write = new Write(document, Kind.Update);
                foreach (var field in ToFields(data))
                    write.Changes.Add(new KeyValuePair<string, object>(field.Key, field.Value));
                return write;
            }

            public static Write Update(IDocumentReference document, string field, object value)
            {
                var write = new Write(document, Kind.Update);
                write.Changes.Add(new KeyValuePair<string, object>(field, value is FieldValue ? value : ToToken(value)));
                return write;
            }

            public void Apply(Dictionary<string, JObject> docs)
            {
                if (Kind == Kind.Delete)
                {
                    docs.Remove(Id);
                    return;
                }
                if (Kind == Kind.Set)
                {
                    docs[Id] = (JObject)Data.DeepClone();
                    return;
                }
                if (!docs.TryGetValue(Id, out var doc))
                {
                    doc = new JObject();
                    docs[Id] = doc;
                }
                foreach (var change in Changes)
                {
                    if (change.Value is FieldValue op)
                    {
                        var array = doc[change.Key] as JArray ?? new JArray();
                        foreach (var element in op.Elements.Select(ToToken))
                        {
                            var present = array.Where(e => JToken.DeepEquals(e, element)).ToList();
                            if (op.Union && present.Count == 0)
                                array.Add(element);
                            else if (!op.Union)
                                present.ForEach(e => e.Remove());
                        }
                        doc[change.Key] = array;
                    }
                    else
                    {
                        // A field name containing dots is stored as one top-level key here.
                        // Firestore's update treats dots as a path into nested maps.
                        doc[change.Key] = ((JToken)change.Value).DeepClone();
                    }
                }
            }
        }

        void Commit(IList<Write> writes)
        {
            var changed = new HashSet<string>();
            lock (collections)
            {
                var exists = new Dictionary<string, bool>();
                foreach (var write in writes)
                {
                    var key = write.Path + "/" + write.Id;
                    if (!exists.TryGetValue(key, out var present))
                        present = Docs(write.Path).ContainsKey(write.Id);
                    if (write.Kind == Kind.Update && !present)
                        throw new InvalidOperationException("NOT_FOUND: no document to update: " + key);
                    exists[key] = write.Kind != Kind.Delete;
                }
                foreach (var write in writes)
                {
                    write.Apply(Docs(write.Path));
                    changed.Add(write.Path);
                }
                foreach (var path in changed)
                    Save(path);
            }
            Notify(changed);
        }

        sealed class WriteBatch : IWriteBatch
        {
            readonly LocalFirestore store;
            readonly List<Write> writes = new List<Write>();

            public WriteBatch(LocalFirestore store)
            {
                this.store = store;
            }

            public IWriteBatch Set(IDocumentReference document, object data)
            {
                writes.Add(Write.Set(document, data));
                return this;
            }

            public IWriteBatch Update(IDocumentReference document, object data)
            {
                writes.Add(Write.Update(document, data));
                return this;
            }

            public IWriteBatch Update(IDocumentReference document, string field, object value)
            {
                writes.Add(Write.Update(document, field, value));
                return this;
            }

            public IWriteBatch Delete(IDocumentReference document)
            {
                writes.Add(new Write(document, Kind.Delete));
                return this;
            }

            public Task CommitAsync()
            {
                return Run(() => store.Commit(writes.ToList()));
            }
        }

        // Reads

        DocumentSnapshot Read(string path, string id, Source source)
        {
            CheckSource(source);
            lock (collections)
            {
                Docs(path).TryGetValue(id, out var data);
                return new DocumentSnapshot(id, (JObject)data?.DeepClone());
            }
        }

        QuerySnapshot Read(Query query, Source source)
        {
            CheckSource(source);
            lock (collections)
            {
                var hits = Docs(query.Path)
                    .Where(d => query.Filters.All(f => d.Value.TryGetValue(f.Key, out var v) && JToken.DeepEquals(v, f.Value)))
                    .Where(d => query.Orders.All(o => d.Value.ContainsKey(o)))
                    .ToList();
                hits.Sort((a, b) =>
                {
                    foreach (var field in query.Orders)
                    {
                        var order = Compare(a.Value[field], b.Value[field]);
                        if (order != 0)
                            return order;
                    }
                    return string.CompareOrdinal(a.Key, b.Key);
                });
                return new QuerySnapshot(hits.Select(d => new DocumentSnapshot(d.Key, (JObject)d.Value.DeepClone())).ToList());
            }
        }

        static int Compare(JToken a, JToken b)
        {
            if (a.Type == JTokenType.String && b.Type == JTokenType.String)
            {
                string x = (string)a, y = (string)b;
                if (IsDate(x, out var dx) && IsDate(y, out var dy))
                    return dx.CompareTo(dy);
                return string.CompareOrdinal(x, y);
            }
            if (a is JValue va && b is JValue vb)
            {
                try
                {
                    return va.CompareTo(vb);
                }
                catch (Exception)
                {
                    // values of different kinds: ordered by kind below
                }
            }
            return a.Type.CompareTo(b.Type);
        }

        static bool IsDate(string text, out DateTimeOffset date)
        {
            return DateTimeOffset.TryParseExact(text, "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal, out date);
        }

        sealed class DocumentSnapshot : IDocumentSnapshot
        {
            readonly JObject data;

            public DocumentSnapshot(string id, JObject data)
            {
                Id = id;
                this.data = data;
            }

            public string Id { get; }

            public bool Exists => data != null;

            public IDictionary<string, object> Data => data?.ToObject<Dictionary<string, object>>();

            public T ToObject<T>()
            {
                return data == null ? default : data.ToObject<T>(Mapper);
            }

            public string Key => Id + (data?.ToString(Formatting.None) ?? "-");
        }

        sealed class QuerySnapshot : IQuerySnapshot
        {
            readonly List<DocumentSnapshot> documents;

            public QuerySnapshot(List<DocumentSnapshot> documents)
            {
                this.documents = documents;
            }

            public IEnumerable<IDocumentSnapshot> Documents => documents;

            public bool IsEmpty => documents.Count == 0;

            public IEnumerable<T> ToObjects<T>()
            {
                return documents.Select(d => d.ToObject<T>()).ToList();
            }

            public string Key => string.Join("\n", documents.Select(d => d.Key));
        }

        // References

        sealed class Query : ICollectionReference
        {
            readonly LocalFirestore store;
            public readonly string Path;
            public readonly List<KeyValuePair<string, JToken>> Filters;
            public readonly List<string> Orders;

            public Query(LocalFirestore store, string path, List<KeyValuePair<string, JToken>> filters, List<string> orders)
            {
                this.store = store;
                Path = path;
                Filters = filters;
                Orders = orders;
            }

            public IDocumentReference Document(string id)
            {
                return new DocumentReference(store, Path, id);
            }

            public IQuery WhereEqualsTo(string field, object value)
            {
                var filters = Filters.Append(new KeyValuePair<string, JToken>(field, ToToken(value))).ToList();
                return new Query(store, Path, filters, Orders);
            }

            public IQuery OrderBy(string field)
            {
                return new Query(store, Path, Filters, Orders.Append(field).ToList());
            }

            public Task<IQuerySnapshot> GetAsync(Source source = Source.Default)
            {
                return Run<IQuerySnapshot>(() => store.Read(this, source));
            }

            public IListenerRegistration AddSnapshotListener(QuerySnapshotHandler listener)
            {
                return store.Listen(Path, () =>
                {
                    var snapshot = store.Read(this, Source.Default);
                    // The error argument is always null here; a Firestore listener can instead be
                    // handed an error.
                    return (snapshot.Key, () => listener(snapshot, null));
                });
            }
        }

        sealed class DocumentReference : IDocumentReference
        {
            readonly LocalFirestore store;
            public readonly string Path;
            public readonly string Id;

            public DocumentReference(LocalFirestore store, string path, string id)
            {
                this.store = store;
                Path = path;
                Id = id;
            }

            public ICollectionReference Collection(string path)
            {
                var full = Path + "/" + Id + "/" + path.Trim('/');
                return new Query(store, full, new List<KeyValuePair<string, JToken>>(), new List<string>());
            }

            public Task SetAsync(object data)
            {
                return Run(() => store.Commit(new[] { Write.Set(this, data) }));
            }

            public Task SetAsync(object data, string[] fields)
            {
                return Run(() => store.Commit(new[] { Write.Merge(this, data, fields) }));
            }

            public Task UpdateAsync(object data)
            {
                return Run(() => store.Commit(new[] { Write.Update(this, data) }));
            }

            public Task UpdateAsync(string field, object value)
            {
                return Run(() => store.Commit(new[] { Write.Update(this, field, value) }));
            }

            public Task DeleteAsync()
            {
                return Run(() => store.Commit(new[] { new Write(this, Kind.Delete) }));
            }

            public Task<IDocumentSnapshot> GetAsync(Source source = Source.Default)
            {
                return Run<IDocumentSnapshot>(() => store.Read(Path, Id, source));
            }

            public IListenerRegistration AddSnapshotListener(DocumentSnapshotHandler listener)
            {
                return store.Listen(Path, () =>
                {
                    var snapshot = store.Read(Path, Id, Source.Default);
                    // As with queries, a document listener never receives an error here.
                    return (snapshot.Key, () => listener(snapshot, null));
                });
            }
        }

        // Listeners: each is called once when added and then whenever what it watches changes, on the
        // synchronization context it was added on (the main thread in the app).

        sealed class Listener : IListenerRegistration
        {
            public LocalFirestore Store;
            public string Path;
            public Func<(string Key, Action Deliver)> Take;
            public SynchronizationContext Context;
            public string Last;
            public bool Removed;

            public void Remove()
            {
                Removed = true;
                lock (Store.listeners)
                    Store.listeners.Remove(this);
            }
        }

        IListenerRegistration Listen(string path, Func<(string, Action)> take)
        {
            var listener = new Listener { Store = this, Path = path, Take = take, Context = SynchronizationContext.Current };
            lock (listeners)
                listeners.Add(listener);
            Fire(listener, true);
            return listener;
        }

        void Notify(HashSet<string> changed)
        {
            List<Listener> due;
            lock (listeners)
                due = listeners.Where(l => changed.Contains(l.Path)).ToList();
            foreach (var listener in due)
                Fire(listener, false);
        }

        static void Fire(Listener listener, bool first)
        {
            var (key, deliver) = listener.Take();
            lock (listener)
            {
                if (!first && key == listener.Last)
                    return;
                listener.Last = key;
            }
            if (listener.Context != null)
            {
                listener.Context.Post(_ =>
                {
                    if (!listener.Removed)
                        deliver();
                }, null);
            }
            else
            {
                deliver();
            }
        }
    }
}
