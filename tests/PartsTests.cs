/*
 * Checks three pieces the plugin relies on. The first is a list extension that upserts strings.
 * The second is Helper.Try, which reports whether an action ran without throwing. The third is the
 * LiteDB store, which must keep values and keys after it is closed and reopened on the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Get.Common.Cache;
using Get.Plugin.VoiceOrdersNumber;
using LiteDB.Shell;
using Xunit;

namespace Tests
{
    public class PartsTests
    {
        [Fact]
        public void AddOrUpdateKeepsOneEntryWithTheLastId()
        {
            var ids = new List<string>();
            ids.AddOrUpdate("abc");
            ids.AddOrUpdate("ABC");
            // Adding "ABC" after "abc" leaves the single entry "ABC", so the extension treats the
            // two as one entry and keeps the later spelling.
            Assert.Equal(new[] { "ABC" }, ids);
        }

        [Fact]
        public void TryTellsWhetherTheActionRan()
        {
            Assert.True(Helper.Try(() => { }));
            Assert.False(Helper.Try(() => throw new InvalidOperationException()));
        }

        [Fact]
        public void TheStoreKeepsWhatIsWrittenAcrossReopening()
        {
            // A new random file name under the temp folder, so no data from an earlier run can
            // make Contains or GetById pass.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            var id = Guid.NewGuid();
            using (var db = new DataBase(path))
            {
                db.CreateNewCollection<Guid, int>("Counts").AddOrUpdate(id, 3);
                db.CreateNewCollection<Guid>("Ids").AddOrUpdate(id);
            }
            using (var db = new DataBase(path))
            {
                Assert.Equal(3, db.CreateNewCollection<Guid, int>("Counts").GetById(id));
                Assert.True(db.CreateNewCollection<Guid>("Ids").Contains(id));
            }
        }
    }
}
