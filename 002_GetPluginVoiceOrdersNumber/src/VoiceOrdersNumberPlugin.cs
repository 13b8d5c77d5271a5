/*
 * Announces kitchen orders that become ready, by playing a numbered sound file or by speech
 * synthesis, as the settings choose. The constructor opens the VoiceDb store, subscribes to order
 * deletion and kitchen order changes, and adds a menu button that clears both records. All of
 * these go into one disposable set. Kitchen order changes are filtered against the deleted and
 * announced records before OnKitchenOrderChangeToProcessed announces the number and records the
 * item count.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Get.Common.Cache;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Get.Plugin.VoiceOrdersNumber.Properties;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Get.Plugin.VoiceOrdersNumber
{
	[PluginLicenseModuleId(21016318)]
	sealed class VoiceOrdersNumberPlugin : IFrontPlugin
    {
	    /// <summary>
	    /// Source name shown with every notification and error message the plugin posts.
	    /// </summary>
	    public const string Sender = nameof(VoiceOrdersNumberPlugin);
        private readonly CompositeDisposable _subscriptions;
        private readonly SoundPlayerProvider _soundPlayerProvider;
        /// <summary>
        /// The item status that counts as processed, cast from an integer setting. Only items in
        /// this status make an order announceable.
        /// </summary>
        private readonly KitchenOrderItemProcessingStatus _processingStatus = (KitchenOrderItemProcessingStatus) Settings.Default.KitchenProcessingStatus;
        
        public VoiceOrdersNumberPlugin()
        {
	        try
	        {
		        _subscriptions = new CompositeDisposable();

		        // Created before the subscriptions because their handlers call VoiceDb's static
		        // methods, which need the collections it opens.
		        _subscriptions.Add(new VoiceDb());
		        _subscriptions.Add(PluginContext.Notifications.BeforeDeleteOrder.Subscribe(UpdateDeletedOrder));
                _subscriptions.Add(PluginContext.Notifications.KitchenOrderChanged.Subscribe(x => {CheckKitchenOrder(x.Entity);}));
                _subscriptions.Add(PluginContext.Operations.AddButtonToPluginsMenu($"{Sender}: Очищстить БД.", x =>
                {
	                VoiceDb.ClearAll();
                }));
                

                // The sound provider is created only in this mode. OnKitchenOrderChangeToProcessed
                // branches on the same setting before using the field.
                if(Settings.Default.UseCustomSpeakerProvider)
		        {
			        _soundPlayerProvider = new SoundPlayerProvider();
			        _subscriptions.Add(_soundPlayerProvider);
                }

				PluginContext.Operations.AddNotificationMessage($"Плагин {nameof(VoiceOrdersNumberPlugin)} успешно запущен!", Sender);
	        }
	        catch (DirectoryNotFoundException exception)
	        {
		        PluginContext.Operations.AddErrorMessage("Не найдена папка с файлами звуков, проверьте существует ли папка " + Settings.Default.CustomSoundFolderName + ", в директории " + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Sender);
		        // A missing sound folder shuts the plugin down, while other startup errors are
		        // only logged and reported.
		        PluginContext.Shutdown(exception.Message);
	        }
	        catch (Exception exception)
	        {
		        PluginContext.Operations.AddErrorMessage("Непредвиденная ошибка при старте плагина!", Sender);
		        PluginContext.Log.Error("Got exception in VoiceOrdersNumberPlugin", exception);
	        }
        }

        private void UpdateDeletedOrder((IOrder order, IUser user,IViewManager viewManager) tuple)
        {
	        if (!VoiceDb.ContainsDeletedOrder(tuple.order.Id))
	        {
		        VoiceDb.AddOrUpdateDeletedOrder(tuple.order.Id);
	        }

	        // For an order carrying a StornedOrderId, that id is marked deleted too, so later
	        // kitchen changes for either id are ignored.
	        if (tuple.order.StornedOrderId.HasValue)
	        {
		        if (!VoiceDb.ContainsDeletedOrder(tuple.order.StornedOrderId.Value))
		        {
			        VoiceDb.AddOrUpdateDeletedOrder(tuple.order.StornedOrderId.Value);
		        }
	        }
        }

        private void CheckKitchenOrder(IKitchenOrder kitchenOrder)
        {
	        try
	        {
		        var order = PluginContext.Operations.TryGetOrderById(kitchenOrder.BaseOrderId);
                // Orders that cannot be found or are deleted are ignored, and so are kitchen
                // orders whose items are all deleted.
                if (order == default(IOrder) || order.Status == OrderStatus.Deleted)
		        {
			        return;
		        }

                if (kitchenOrder.Items.All(i=>i.Deleted))
                {
	                return;
                }

                //Проверяли странности, если обработанный заказ придёт первый раз.
                var isInitialProcessedStatus = !VoiceDb.ContainsSpeakedOrder(order.Id) && 
                                               kitchenOrder.Items.Where(i => !i.Deleted).All(i => i.ProcessingStatus.Equals(_processingStatus));

                // isInitialProcessedStatus, computed above before any record changes, is true only
                // for an order not yet announced whose live items all have the processed status.
                // An announced order whose item count still matches is skipped while every live
                // item stays processed. Otherwise its record is dropped, so a later notification
                // can announce it again. For example, an order announced with 3 items whose item
                // then returns to another status loses its record.
                if (VoiceDb.ContainsSpeakedOrder(order.Id) && VoiceDb.GetSpeakedOrder(order.Id) == kitchenOrder.Items.Count)
                {
	                
	                if(kitchenOrder.Items.Where(i => !i.Deleted)
		                .All(i => i.ProcessingStatus.Equals(_processingStatus)))
	                {
		                return;
                    }

	                VoiceDb.RemoveSpeakedOrder(order.Id);
                }


                // An order is skipped if its own id, or the id in its StornedOrderId, was recorded
                // as deleted.
                var isDeletedOrder = VoiceDb.ContainsDeletedOrder(kitchenOrder.BaseOrderId) || (order != null && order.StornedOrderId.HasValue && VoiceDb.ContainsDeletedOrder(order.StornedOrderId.Value));
                var isStornedOrder = order != null && order.StornedOrderId.HasValue;

                if (isDeletedOrder)
                {
	                return;
                }

                // A storno order is skipped when the original was announced with the same item
                // count. For example, if the original was announced with 4 items and this kitchen
                // order also has 4, nothing is announced.
                if (isStornedOrder)
                {
	                if (VoiceDb.ContainsSpeakedOrder(order.StornedOrderId.Value))
	                {
		                if (VoiceDb.GetSpeakedOrder(order.StornedOrderId.Value) == kitchenOrder.Items.Count)
		                {
			                return;
		                }
	                }
                }


                // Any record for this order's own id is dropped before a possible announcement. A
                // record under the StornedOrderId stays in place.
                if (VoiceDb.ContainsSpeakedOrder(order.Id) || (isStornedOrder && VoiceDb.ContainsSpeakedOrder(order.StornedOrderId.Value)))
                {
	                VoiceDb.RemoveSpeakedOrder(order.Id);
                }

                if (isInitialProcessedStatus)
                {
	                // The full item count, deleted items included, is the value stored. It is
	                // later compared with Items.Count.
	                OnKitchenOrderChangeToProcessed(kitchenOrder, kitchenOrder.Items.Count);
                }
	        }
	        catch (Exception exception)
	        {
		        PluginContext.Log.Error($"Got {exception.GetType()} in {nameof(OnKitchenOrderChangeToProcessed)}", exception);
		        PluginContext.Operations.AddErrorMessage("Ошибка, при обработке заказа.", Sender);
	        }

        }

        private void OnKitchenOrderChangeToProcessed(IKitchenOrder kitchenOrder,int itemsCount)
        {
	        try
	        {
		        if (Settings.Default.UseCustomSpeakerProvider)
		        {
			        _soundPlayerProvider.PlaySound(kitchenOrder.Number);
		        }
		        else
		        {
			        SpeakerProvider.Speak($"Заказ {kitchenOrder.Number} готов!");
		        }

		        if (!VoiceDb.ContainsSpeakedOrder(kitchenOrder.BaseOrderId))
		        {
			        VoiceDb.RemoveSpeakedOrder(kitchenOrder.BaseOrderId);
		        }

                // The order is recorded only after playback or speech returns normally, so an
                // exception from the announcement leaves no record.
                VoiceDb.AddOrUpdateSpeakedOrder(kitchenOrder.BaseOrderId,itemsCount);

                PluginContext.Log.Info($"Order {kitchenOrder.Number} is ready!");
	        }
	        catch (FileNotFoundException exception)
	        {
		        // Each failure from SoundPlayerProvider gets its own message: a missing WAV file,
		        // or a number outside 1 to 100, such as order 101.
		        PluginContext.Log.Error($"Got FileNotFoundException in {nameof(OnKitchenOrderChangeToProcessed)}", exception);
		        PluginContext.Operations.AddErrorMessage($"Ошибка при попытке озвучить заказ {kitchenOrder.Number}. Не найден файл {kitchenOrder.Number.ToString()}.wav для озвучивания заказа!", Sender);
            }
	        catch (ArgumentOutOfRangeException exception)
			{
		        PluginContext.Log.Error($"Got ArgumentOutOfRangeException in {nameof(OnKitchenOrderChangeToProcessed)}", exception);
		        PluginContext.Operations.AddErrorMessage($"Ошибка при попытке озвучить заказ {kitchenOrder.Number}.Номер заказа для озвучивания должен находиться в интервале от 1 до 100", Sender);
	        }
	        catch (Exception exception)
	        {
		        PluginContext.Log.Error($"Got {exception.GetType()} in {nameof(OnKitchenOrderChangeToProcessed)}", exception);
                PluginContext.Operations.AddErrorMessage($"Ошибка при попытке озвучить заказ {kitchenOrder.Number}.", Sender);
            }
        }
        
        public void Dispose()
        {
            // Releases VoiceDb, both subscriptions, the menu button and the sound player together.
            _subscriptions?.Dispose();
        }
    }
}
