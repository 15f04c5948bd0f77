using System;
using System.Linq;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using Newtonsoft.Json;
using Plugin.CloudFirestore;
using Plugin.CloudFirestore.Attributes;
using TorvoVik.Utils;
using TorvoVik.UI.Alert;

namespace TorvoVik.Data.Model;

/// <summary>
/// Each instance maps to the document BaseCollectionKey/UniqueId. Subclasses must set
/// BaseCollectionKey before any store call.
/// </summary>
public abstract class DXModel
{
    // Constants
    protected const string ModifiedKey = "Modified";
    
    // Member variables
    
    /// The UniqueId exists for all DXModels. This allows all DXModel classes to be distinctly identifiable.
    public string UniqueId { get; set; }
    
    /// The Created and Modified properties exist across all DXModels to provide auditing information
    /// about individual DXModel instances.
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset Modified { get; set; }
    public DateTimeOffset? Deleted { get; set; } // null indicates still exists
    
    // Properties
    
    /// Base collection key determines the collection name of the base collection
    /// in Google Cloud Firestore. Collection keys are primarily used for operations.
    [Ignored]
    [JsonIgnore]
    public string BaseCollectionKey { get; protected set; }
    
    /// Object name is the name used when presenting the user with the object name
    /// in the user interface. By default, ObjectName is set to the UniqueId. Generally
    /// users should be presented with names that have more significant meaning.
    [Ignored]
    [JsonIgnore]
    public virtual string ObjectName => UniqueId;

    // Constructors
    public DXModel()
    {
        // Every new instance gets a fresh id, with Created and Modified set to the same moment.
        UniqueId = DXData.Guid();
        var now = DXUtils.Now();
        Created = now;
        Modified = now;
    }

    // Network Status
    private static Source GetSource()
    {
        // if no connection use Cache, never Server
        return DXData.HasConnection() ? Source.Server : Source.Cache;
    }

    // CLOUD FIRESTORE /////////////////////////////////////////////////////////
    
    /// <summary>
    /// Collection reference for the given collection key
    /// </summary>
    public static ICollectionReference GetCollection(string collectionKey)
    {
        return DXData.GetFirestore().Collection(collectionKey);
    }

    protected IDocumentReference GetDocument()
    {
        return GetDocument(BaseCollectionKey, UniqueId);
    }
    
    protected static IDocumentReference GetDocument(string collectionKey, string uniqueId)
    {
        return GetCollection(collectionKey).Document(uniqueId);
    }

    protected ICollectionReference GetSubCollection(string subCollectionKey)
    {
        return GetDocument().Collection(subCollectionKey);
    }

    /// <summary>
    /// Path collectionKey/uniqueId/BaseCollectionKey/UniqueId, i.e. this model stored under another
    /// model's document.
    /// </summary>
    protected IDocumentReference GetSubDocument(string collectionKey, string uniqueId)
    {
        return GetDocument(collectionKey, uniqueId)
                        .Collection(BaseCollectionKey)
                        .Document(UniqueId);
    }

    // LISTEN //////////////////////////////////////////////////////////////////

    /// <summary>
    /// Add listener to a single document in the cloud from a DXModel instance
    /// </summary>
    public IListenerRegistration Listen(DocumentSnapshotHandler listener)
    {
        return GetDocument().AddSnapshotListener(listener);
    }

    /// <summary>
    /// Add listener to all objects in a collection where the [Model]Id field matches the UniqueId
    /// </summary>
    public IListenerRegistration ListenCollection(string collectionKey, QuerySnapshotHandler listener)
    {
        // The field name comes from the runtime class name, e.g. class "Team" queries "TeamId";
        // renaming a subclass changes the query.
        var idField = GetType().Name + "Id";
        return GetCollection(collectionKey).WhereEqualsTo(idField, UniqueId).AddSnapshotListener(listener);
    }

    /// <summary>
    /// Add Listener to all objects in a sub collection of this DXModel's document
    /// </summary>
    public IListenerRegistration ListenSubCollection(string subCollectionKey, QuerySnapshotHandler listener)
    {
        return GetSubCollection(subCollectionKey).AddSnapshotListener(listener);
    }

    // CREATE //////////////////////////////////////////////////////////////////
    
    /// <summary>
    /// Create record of this DXModel instance in the cloud
    /// </summary>
    public virtual async Task Create()
    {
        // Offline, a Firestore write is queued in the local cache and its task completes only once
        // the server confirms it. For that reason every offline branch here does not await.
        var doc = GetDocument();
        if (DXData.HasConnection())
        {
            await doc.SetAsync(this);
        }
        else
        {
            doc.SetAsync(this);
        }
    }

    // Create element in array in DXModel
    protected async Task CreateElement(string field, object value)
    {
        var doc = GetDocument();
        // ArrayUnion adds the value only if no equal element is already present.
        var fieldValue = FieldValue.ArrayUnion(new[] { value });
        if (DXData.HasConnection())
        {
            await doc.UpdateAsync(field, fieldValue);
        }
        else
        {
            doc.UpdateAsync(field, fieldValue);
        }
    }

    /// <summary>
    /// Create record of this DXModel instance in the cloud using write batch
    /// </summary>
    public virtual void Create(IWriteBatch batch)
    {
        // Only queued in the batch; the caller commits it. Modified is not touched.
        batch.Set(GetDocument(), this);
    }

    // READ ////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Read one object with uniqueId from collection
    /// </summary>
    protected static async Task<T> Read<T>(string collectionKey, string uniqueId)
    {
        var document = GetDocument(collectionKey, uniqueId);
        var snapshot = await document.GetAsync(GetSource());
        return snapshot.ToObject<T>();
    }

    /// <summary>
    /// Read object from collection where field matches value
    /// </summary>
    protected static async Task<T> Read<T>(string collectionKey, string field, object value)
    {
        var objects = await ReadList<T>(collectionKey, field, value);
        // Returns default(T) when nothing matches; which match comes first is not ordered.
        return objects.FirstOrDefault();
    }
    
    /// <summary>
    /// Read list of objects from collection where field matches value
    /// </summary>
    protected static async Task<IEnumerable<T>> ReadList<T>(string collectionKey, string field, object value)
    {
        var collection = GetCollection(collectionKey);
        var query = collection.WhereEqualsTo(field, value);
        var snapshot = await query.GetAsync(GetSource());
        return snapshot.ToObjects<T>();
    }

    /// <summary>
    /// Read all children objects of current object e.g., UserId == thisUserId
    /// </summary>
    public async Task<List<T>> ReadChildren<T>(string collectionKey, string field, string orderBy = null)
    {
        var collection = GetCollection(collectionKey);
        var query = collection.WhereEqualsTo(field, UniqueId);
        if (!string.IsNullOrEmpty(orderBy))
        {
            query = query.OrderBy(orderBy);
        }
        var snapshot = await query.GetAsync(GetSource());
        var objects = snapshot.ToObjects<T>();
        return objects.ToList();
    }

    /// <summary>
    /// Read all sub children of current object (.Collection.Document)
    /// </summary>
    public async Task<List<T>> ReadSubChildren<T>(string subCollectionKey, string field, string orderBy = null)
    {
        // Unlike ReadChildren, any failure shows a network alert and returns null instead of a
        // list, so callers must check for null.
        try
        {
            var subCollection = GetDocument().Collection(subCollectionKey);
            var query = subCollection.WhereEqualsTo(field, UniqueId);
            if (!string.IsNullOrEmpty(orderBy))
            {
                query = query.OrderBy(orderBy);
            }
            var snapshot = await query.GetAsync(GetSource());
            var objects = snapshot.ToObjects<T>();
            return objects.ToList();
        }
        catch
        {
            DXAlert.ShowError("net.err", "net.err.idle");
            return null;
        }
    }

    // UPDATE //////////////////////////////////////////////////////////////////

    /// <summary>
    /// Update of entire object using self-serialization
    /// </summary>
    public virtual async Task Update()
    {
        // Update Modified field on local and database upon update
        Modified = DXUtils.Now();
        var doc = GetDocument();
        if (DXData.HasConnection())
        {
            await doc.SetAsync(this);
        }
        else
        {
            doc.SetAsync(this);
        }
    }

    /// <summary>
    /// Update a single field within object with current instance value
    /// </summary>
    public virtual async Task Update(string field)
    {
        // Offline, the call is not awaited, following the same rule as Create.
        var fields = new List<string> { field };
        if (DXData.HasConnection())
        {
            await Update(fields);
        }
        else
        {
            Update(fields);
        }
    }

    /// <summary>
    /// Update the listed fields within object with current instance values, along with Modified
    /// </summary>
    public virtual async Task Update(List<string> fields)
    {
        // Update Modified field on local and database upon update
        Modified = DXUtils.Now();
        // Appends to the caller's list, so the list passed in gains ModifiedKey.
        fields.Add(ModifiedKey);
        var fieldArray = fields.ToArray();
        var doc = GetDocument();
        if (DXData.HasConnection())
        {
            // Writing with a field list merges only those fields and leaves the rest of the
            // document alone.
            await doc.SetAsync(this, fieldArray);
        }
        else
        {
            doc.SetAsync(this, fieldArray);
        }
    }
    
    // Update element in array in DXModel: the stored old value is replaced by the new one
    protected async Task UpdateElement(string field, object oldValue, object value)
    {
        // Remove then union: every element equal to oldValue is removed, and the new value goes to
        // the end of the array.
        if (DXData.HasConnection())
        {
            await DeleteElement(field, oldValue);
            await CreateElement(field, value);
        }
        else
        {
            DeleteElement(field, oldValue);
            CreateElement(field, value);
        }
    }

    /// <summary> Update this DXModel object using write batch </summary>
    public virtual void Update(IWriteBatch batch)
    {
        // Modified is set locally before queuing. The single-field overload below leaves Modified
        // unchanged.
        Modified = DXUtils.Now();
        batch.Update(GetDocument(), this);
    }

    /// <summary> Update batch with specific field with value </summary>
    public void Update(IWriteBatch batch, string field, object value)
    {
        batch.Update(GetDocument(), field, value);
    }

    // DELETE //////////////////////////////////////////////////////////////////

    /// <summary> Delete the document of this DXModel instance </summary>
    public virtual async Task Delete(bool remove = false)
    {
        // Deleting a Firestore document does not delete its subcollections.
        var doc = GetDocument();
        if (DXData.HasConnection())
        {
            await doc.DeleteAsync();
        }
        else
        {
            doc.DeleteAsync();
        }
    }

    /// <summary> Delete child document </summary>
    protected async Task Delete(IDocumentReference subdoc)
    {
        if (DXData.HasConnection())
        {
            await subdoc.DeleteAsync();
        }
        else
        {
            subdoc.DeleteAsync();
        }
    }

    // Delete element in array in DXModel
    protected async Task DeleteElement(string field, object value)
    {
        var doc = GetDocument();
        var fieldValue = FieldValue.ArrayRemove(new[] { value });
        if (DXData.HasConnection())
        {
            await doc.UpdateAsync(field, fieldValue);
        }
        else
        {
            doc.UpdateAsync(field, fieldValue);
        }
    }

    /// <summary> Delete object using batch </summary>
    public void Delete(IWriteBatch batch)
    {
        batch.Delete(GetDocument());
    }
}
