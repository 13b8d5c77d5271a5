/*
 * Opens one LiteDB database on a file and hands out typed views of its named collections, either
 * as key sets or as key-value maps, all sharing that open database. Disposing closes the database,
 * and any failure while closing comes back as a LiteDBDisposeException that keeps the cause
 * inside.
 */
using System;
using LiteDB;
using LiteDB.Utils;

namespace Get.Common.Cache
{
    /// <summary>
    /// A LiteDB database kept in the file at path, whose collections are opened by name.
    /// </summary>
    public class DataBase : IDisposable
    {
        private readonly LiteDatabase _database;

        public DataBase(string path)
        {
            _database = new LiteDatabase(path);
        }

        public LiteDatabaseCollection<TKey, TValue> CreateNewCollection<TKey, TValue>(string name)
        {
            // Each call builds a new wrapper, but the same name reaches the same stored
            // collection, so two wrappers over one name see each other's documents.
            return new LiteDatabaseCollection<TKey, TValue>(_database.GetCollection(name));
        }

        public LiteDatabaseCollection<TKey> CreateNewCollection<TKey>(string name)
        {
            return new LiteDatabaseCollection<TKey>(_database.GetCollection(name));
        }

        public void Dispose()
        {
            try
            {
                _database.Dispose();
            }
            catch (Exception exception)
            {
                throw new LiteDBDisposeException("Failed to release the database.", exception);
            }
        }
    }
}
