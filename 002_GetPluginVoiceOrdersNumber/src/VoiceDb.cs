/*
 * Persists two records in a database file in the plugin's data storage directory: orders already
 * announced, with their kitchen item count, and orders that were deleted. The instance constructor
 * opens the file and assigns the static collections. Every static method therefore needs a VoiceDb
 * to have been constructed first. The plugin does this at startup and disposes it with its
 * subscriptions.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Get.Common.Cache;
using Resto.Front.Api;

namespace Get.Plugin.VoiceOrdersNumber
{
    internal class VoiceDb : IDisposable
    {
        private static string _path = Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), "VoiceDb.db");
        private static DataBase _db;

        /// <summary>
        /// Maps an order id to the number of kitchen items it had when announced. This lets the
        /// caller tell a repeated notification from a changed order.
        /// </summary>
        private static LiteDatabaseCollection<Guid, int> _speakedOrders;
        /// <summary>
        /// Holds ids of deleted orders only. Presence alone is what ContainsDeletedOrder checks.
        /// </summary>
        private static LiteDatabaseCollection<Guid> _deletedOrders;


        public VoiceDb()
        {
            _db = new DataBase(_path);
            _speakedOrders = _db.CreateNewCollection<Guid, int>("SpeakedOrders");
            _deletedOrders = _db.CreateNewCollection<Guid>("DeletedOrders");
        }

        public static void AddOrUpdateSpeakedOrder(Guid id, int quantity)
        {
            // An existing entry is removed and then written again, so the record holds the count
            // passed in last.
            if (_speakedOrders.Contains(id))
            {
                _speakedOrders.Remove(id);
            }
            _speakedOrders.AddOrUpdate(id, quantity);
        }
        public static void AddOrUpdateDeletedOrder(Guid id)
        {
            if (_deletedOrders.Contains(id))
            {
                _deletedOrders.Remove(id);
            }
            _deletedOrders.AddOrUpdate(id);
        }

        public static void ClearSpeakedOrders()
        {
            // Clearing the announced records makes previously announced orders eligible to be
            // announced again.
            _speakedOrders.RemoveAll();
        }
        public static void ClearDeletedOrders()
        {
            _deletedOrders.RemoveAll();
        }

        public static void ClearAll()
        {
            _speakedOrders.RemoveAll();
            _deletedOrders.RemoveAll();
        }

        public static void RemoveSpeakedOrder(Guid id)
        {
            _speakedOrders.Remove(id);
        }

        public static bool ContainsDeletedOrder(Guid id)
        {
            return _deletedOrders.Contains(id);
        }
        public static bool ContainsSpeakedOrder(Guid id)
        {
            return _speakedOrders.Contains(id);
        }

        public static int GetSpeakedOrder(Guid id)
        {
            return _speakedOrders.GetById(id);
        }

        public void Dispose()
        {
            _db?.Dispose();
        }
    }
}
