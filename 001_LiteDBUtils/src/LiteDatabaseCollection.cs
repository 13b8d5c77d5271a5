/*
 * Stores keys, and in the map view also values, as LiteDB documents. The global BsonMapper
 * serializes each key into the document's _id, so a key has at most one document, and a value sits
 * in that document's Value field.
 */
using LiteDB;

namespace Get.Common.Cache
{
    /// <summary>
    /// A set of keys stored as documents of a LiteDB collection.
    /// </summary>
    public class LiteDatabaseCollection<TKey>
    {
        protected readonly ILiteCollection<BsonDocument> Collection;

        internal LiteDatabaseCollection(ILiteCollection<BsonDocument> collection)
        {
            Collection = collection;
        }

        public bool Contains(TKey key)
        {
            return Collection.FindById(ToBson(key)) != null;
        }

        public bool Remove(TKey key)
        {
            return Collection.Delete(ToBson(key));
        }

        public void AddOrUpdate(TKey key)
        {
            // Upsert replaces the whole document, so a key that the map view stored with a Value
            // loses that Value here.
            Collection.Upsert(new BsonDocument { ["_id"] = ToBson(key) });
        }

        public int RemoveAll()
        {
            return Collection.DeleteAll();
        }

        protected static BsonValue ToBson<T>(T value)
        {
            return BsonMapper.Global.Serialize(value);
        }
    }

    /// <summary>
    /// A map from keys to values stored as documents of a LiteDB collection.
    /// </summary>
    public class LiteDatabaseCollection<TKey, TValue> : LiteDatabaseCollection<TKey>
    {
        internal LiteDatabaseCollection(ILiteCollection<BsonDocument> collection) : base(collection)
        {
        }

        public void AddOrUpdate(TKey key, TValue value)
        {
            Collection.Upsert(new BsonDocument { ["_id"] = ToBson(key), ["Value"] = ToBson(value) });
        }

        public TValue GetById(TKey key)
        {
            // A key with no document makes FindById return null, and indexing it then throws
            // instead of giving a default value.
            return BsonMapper.Global.Deserialize<TValue>(Collection.FindById(ToBson(key))["Value"]);
        }
    }
}
