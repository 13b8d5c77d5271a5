// Stand-in for the front program's service side: it does the front's plain work for whoever
// plays the front (the start, the tests) and writes out and keeps what the plugin reports.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public class FrontHost
    {
        private readonly string _dataStorageDirectoryPath;

        public FrontHost(string dataStorageDirectoryPath)
        {
            _dataStorageDirectoryPath = dataStorageDirectoryPath;
        }

        public List<string> Lines { get; } = new List<string>();
        public Dictionary<Guid, IOrder> Orders { get; } = new Dictionary<Guid, IOrder>();
        public Dictionary<string, Action<IViewManager>> PluginsMenu { get; } = new Dictionary<string, Action<IViewManager>>();
        public Subject<(IOrder order, IUser user, IViewManager viewManager)> BeforeDeleteOrder { get; } = new Subject<(IOrder order, IUser user, IViewManager viewManager)>();
        public Subject<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged { get; } = new Subject<EntityChangedEventArgs<IKitchenOrder>>();

        public void Info(string message)
        {
            Keep("Info: " + message);
        }

        public void Error(string message, Exception exception)
        {
            Keep("Error: " + message + " " + exception);
        }

        public void AddNotificationMessage(string message, string sender)
        {
            Keep($"Notification from {sender}: {message}");
        }

        public void AddErrorMessage(string message, string sender)
        {
            Keep($"Error message from {sender}: {message}");
        }

        public IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback)
        {
            PluginsMenu.Add(caption, callback);
            return Disposable.Create(() => PluginsMenu.Remove(caption));
        }

        public IOrder TryGetOrderById(Guid id)
        {
            return Orders.TryGetValue(id, out var order) ? order : null;
        }

        public string GetDataStorageDirectoryPath()
        {
            return _dataStorageDirectoryPath;
        }

        public void Shutdown(string reason)
        {
            Keep("Shutdown: " + reason);
        }

        private void Keep(string line)
        {
            Console.WriteLine(line);
            Lines.Add(line);
        }
    }
}
