/*
 * Each test gets a fresh FrontHost, because xUnit builds a new instance of the class for every
 * test. The test puts orders into the host's Orders dictionary and pushes delete events and
 * kitchen order changes through its subjects. It then judges the plugin by the lines the host
 * records, or by VoiceDb.ContainsSpeakedOrder. The data folder, the Sounds folder next to the
 * plugin assembly and Settings.Default are shared by all tests, which is why parallel runs are
 * turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using Get.Plugin.VoiceOrdersNumber;
using Get.Plugin.VoiceOrdersNumber.Properties;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Plays the front behind the licence check: sets PluginContext to the front's stand-in and
    /// creates the plugin as the front would, on one data folder (VoiceDb keeps its path for the process).
    /// </summary>
    public class VoiceOrdersNumberPluginTests : IDisposable
    {
        /// <summary>
        /// Must match the plugin's menu caption character for character, since the tests look up
        /// the callback by this key in PluginsMenu.
        /// </summary>
        private const string ClearButton = "VoiceOrdersNumberPlugin: Очищстить БД.";
        /// <summary>
        /// Static, so it is created once per process; every test instance, and the store reopened
        /// after a restart, use this folder and its VoiceDb.db.
        /// </summary>
        private static readonly string DataFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        /// <summary>
        /// The plugin looks here for its wav files: a missing folder stops the start, and a missing
        /// number file fails the announcement.
        /// </summary>
        private static readonly string SoundsFolder = Path.Combine(Path.GetDirectoryName(typeof(VoiceOrdersNumberPlugin).Assembly.Location), "Sounds");
        /// <summary>
        /// In these tests an order is announced once its items not marked Deleted are all Ready;
        /// Cooking holds the announcement back, and an order with only Deleted items is never
        /// announced.
        /// </summary>
        private static readonly KitchenOrderItem Ready = new KitchenOrderItem { ProcessingStatus = KitchenOrderItemProcessingStatus.Ready };
        private static readonly KitchenOrderItem Cooking = new KitchenOrderItem { ProcessingStatus = KitchenOrderItemProcessingStatus.Processing };
        private static readonly KitchenOrderItem Deleted = new KitchenOrderItem { Deleted = true };

        private readonly FrontHost _front = new FrontHost(DataFolder);
        private VoiceOrdersNumberPlugin _plugin;

        public VoiceOrdersNumberPluginTests()
        {
            // Recreated before each test because one test deletes the folder. Only 7.wav is
            // written, so number 8 has no sound file.
            Directory.CreateDirectory(SoundsFolder);
            File.WriteAllBytes(Path.Combine(SoundsFolder, "7.wav"), Wav());
            // The plugin reaches the host through PluginContext, so this must be set before Start.
            PluginContext.Front = _front;
        }

        public void Dispose()
        {
            // Null-conditional because some tests never create the plugin.
            _plugin?.Dispose();
        }

        [Fact]
        public void TheFrontRefusesThePluginForWantOfItsLicence()
        {
            // Console output is captured to read the start's refusal, and it is restored in
            // finally so later tests write to the real console.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // Main returns 1 because the stub licence request refuses every module; it finds
                // the plugin type by scanning this assembly for IFrontPlugin.
                Assert.Equal(1, Front.Program.Main(new[] { typeof(VoiceOrdersNumberPlugin).Assembly.Location }));
            }
            finally
            {
                Console.SetOut(console);
            }
            // Main prints the module id that it read from the plugin's
            // PluginLicenseModuleIdAttribute.
            Assert.Contains("VoiceOrdersNumberPlugin was not started: licence module 21016318 is not granted.", output.ToString());
            // Main never constructs the plugin, so the host records nothing.
            Assert.Empty(_front.Lines);
        }

        [Fact]
        public void StartOpensTheStoreSubscribesAndAddsTheMenuButton()
        {
            Start();
            // The store file is VoiceDb.db inside the path the host gives as its data storage
            // folder.
            Assert.True(File.Exists(Path.Combine(DataFolder, "VoiceDb.db")));
            Assert.True(_front.BeforeDeleteOrder.HasObservers && _front.KitchenOrderChanged.HasObservers);
            Assert.True(_front.PluginsMenu.ContainsKey(ClearButton));
            Assert.Equal("Notification from VoiceOrdersNumberPlugin: Плагин VoiceOrdersNumberPlugin успешно запущен!", _front.Lines.Last());
        }

        [Fact]
        public void StartWithNoSoundsFolderShowsTheErrorAndShutsDown()
        {
            // With the folder gone, the start is expected to show an error naming the folder and
            // then record, as its last line, a shutdown that carries the full path.
            Directory.Delete(SoundsFolder, true);
            Start();
            Assert.Contains(_front.Lines, l => l.StartsWith("Error message from VoiceOrdersNumberPlugin: Не найдена папка") && l.Contains("Sounds"));
            Assert.Equal($"Shutdown: Directory '{SoundsFolder}' with sound voice not found!", _front.Lines.Last());
        }

        [Fact]
        public void AReadyKitchenOrderIsAnnouncedOnce()
        {
            Start();
            // Four order items against three pushed kitchen items: the announcement does not need
            // these counts to match.
            var order = AddOrder(items: 4);
            // One item is still Processing, so nothing is announced and nothing is recorded, and a
            // later push can still announce the order.
            Assert.False(Push(order.Id, 7, Ready, Cooking));
            Assert.True(Push(order.Id, 7, Ready, Ready, Deleted));
            Assert.True(VoiceDb.ContainsSpeakedOrder(order.Id));
            // Once the order is recorded, the same kitchen order pushed again stays silent.
            Assert.False(Push(order.Id, 7, Ready, Ready, Deleted));
            Assert.False(Push(order.Id, 7, Ready, Ready, Deleted));
        }

        [Fact]
        public void SpeechModeSpeaksTheOrder()
        {
            var console = Console.Out;
            var output = new StringWriter();
            // Turning the setting off selects the speech path, where the stub SpeechSynthesizer
            // writes the phrase to the console. The setting is turned back on in finally because
            // Settings.Default is shared by all tests.
            Settings.Default["UseCustomSpeakerProvider"] = false;
            Console.SetOut(output);
            try
            {
                Start();
                var order = AddOrder();
                // Number 8 has no wav file, yet it is announced, so the speech path does not use
                // the Sounds files.
                Assert.True(Push(order.Id, 8, Ready));
                Assert.Contains("Заказ 8 готов!", output.ToString());
                Assert.True(VoiceDb.ContainsSpeakedOrder(order.Id));
            }
            finally
            {
                Console.SetOut(console);
                Settings.Default["UseCustomSpeakerProvider"] = true;
            }
        }

        [Fact]
        public void DeletedAndMissingOrdersAreNeverAnnounced()
        {
            Start();
            var deleted = AddOrder();
            var original = AddOrder();
            // A delete event for an order makes later ready pushes for that order silent.
            _front.BeforeDeleteOrder.OnNext((deleted, null, null));
            // Deleting a storno order also silences the order that it reverses: original is pushed
            // below and is not announced.
            _front.BeforeDeleteOrder.OnNext((AddOrder(original.Id), null, null));
            var reportedDeleted = AddOrder();
            // A Deleted status on the host's order is enough, with no delete event.
            reportedDeleted.Status = OrderStatus.Deleted;
            Assert.False(Push(deleted.Id, 7, Ready));
            Assert.False(Push(original.Id, 7, Ready));
            Assert.False(Push(reportedDeleted.Id, 7, Ready));
            // An id that is missing from the host's Orders is never announced.
            Assert.False(Push(Guid.NewGuid(), 7, Ready));
            Assert.False(Push(AddOrder().Id, 7, Deleted, Deleted));
        }

        [Fact]
        public void AStornoOfAnAnnouncedOrderIsAnnouncedOnlyWhenItsItemCountDiffers()
        {
            Start();
            var original = AddOrder();
            // The original is announced with two ready kitchen items. A storno pushed with the
            // same count of two stays silent, while one pushed with one item is announced,
            // although both stornos have one order item.
            Assert.True(Push(original.Id, 7, Ready, Ready));
            Assert.False(Push(AddOrder(original.Id).Id, 7, Ready, Ready));
            Assert.True(Push(AddOrder(original.Id).Id, 7, Ready));
        }

        [Fact]
        public void TheMenuButtonClearsTheStore()
        {
            Start();
            var order = AddOrder();
            Assert.True(Push(order.Id, 7, Ready));
            // The menu callback is called with a null view manager; after clearing, the same order
            // is announced again.
            _front.PluginsMenu[ClearButton](null);
            Assert.True(Push(order.Id, 7, Ready));
        }

        [Fact]
        public void AnnouncedOrdersSurviveARestart()
        {
            Start();
            var order = AddOrder();
            Assert.True(Push(order.Id, 7, Ready));
            // The new plugin opens the same VoiceDb.db in the shared folder and finds the order
            // recorded there, so the repeat stays silent.
            _plugin.Dispose();
            Start();
            Assert.False(Push(order.Id, 7, Ready));
        }

        [Fact]
        public void AnnouncementErrorsAreShownAndNotRecorded()
        {
            Start();
            var outOfRange = AddOrder();
            var noSound = AddOrder();
            // 101 falls outside 1 to 100. Then 8 is in range, but only 7.wav exists in the custom
            // speaker mode that the other tests run in; neither failure records its order.
            Assert.False(Push(outOfRange.Id, 101, Ready));
            Assert.EndsWith("Номер заказа для озвучивания должен находиться в интервале от 1 до 100", _front.Lines.Last());
            Assert.False(Push(noSound.Id, 8, Ready));
            Assert.EndsWith("Не найден файл 8.wav для озвучивания заказа!", _front.Lines.Last());
            Assert.False(VoiceDb.ContainsSpeakedOrder(outOfRange.Id) || VoiceDb.ContainsSpeakedOrder(noSound.Id));
        }

        private void Start()
        {
            _plugin = new VoiceOrdersNumberPlugin();
        }

        private Order AddOrder(Guid? stornedOrderId = null, int items = 1)
        {
            // Items holds that many null entries; the tests vary only its length.
            var order = new Order { Id = Guid.NewGuid(), StornedOrderId = stornedOrderId, Items = new object[items] };
            _front.Orders.Add(order.Id, order);
            return order;
        }

        /// <summary>
        /// Pushes a kitchen order change and tells whether the plugin announced the order.
        /// </summary>
        private bool Push(Guid baseOrderId, int number, params KitchenOrderItem[] items)
        {
            // Counts the announcement line before and after the push, because Lines keeps earlier
            // announcements of the same number. This relies on the plugin handling the change
            // before OnNext returns.
            var announced = $"Info: Order {number} is ready!";
            var before = _front.Lines.Count(l => l == announced);
            _front.KitchenOrderChanged.OnNext(new EntityChangedEventArgs<IKitchenOrder>(new KitchenOrder { BaseOrderId = baseOrderId, Number = number, Items = items }));
            return _front.Lines.Count(l => l == announced) > before;
        }

        private static byte[] Wav()
        {
            // A minimal RIFF/WAVE file in memory. The size 44 counts everything after the first
            // eight bytes: 4 for WAVE, 8 and 16 for the fmt chunk header and body, and 8 and 8 for
            // the data header and its zero samples.
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write("RIFF".ToCharArray());
            writer.Write(44);
            writer.Write("WAVEfmt ".ToCharArray());
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(8000);
            writer.Write(8000);
            writer.Write((short)1);
            writer.Write((short)8);
            writer.Write("data".ToCharArray());
            writer.Write(8);
            writer.Write(new byte[8]);
            return stream.ToArray();
        }
    }
}
