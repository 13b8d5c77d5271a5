// Stand-in for the front program's plugin API: the front is a host that is not rebuilt here.
// It holds only the types and members that the plugin uses.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// The front's services as the plugin sees them; whoever plays the front sets Front.
    /// </summary>
    public static class PluginContext
    {
        public static FrontHost Front { get; set; }

        public static FrontHost Log
        {
            get { return Front; }
        }

        public static FrontHost Operations
        {
            get { return Front; }
        }

        public static FrontHost Notifications
        {
            get { return Front; }
        }

        public static FrontHost Integration
        {
            get { return Front; }
        }

        public static void Shutdown(string reason)
        {
            Front.Shutdown(reason);
        }
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Data.Common
{
    public class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity)
        {
            Entity = entity;
        }

        public T Entity { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public enum OrderStatus
    {
        New,
        Closed,
        Deleted
    }

    public interface IOrder
    {
        Guid Id { get; }
        Guid? StornedOrderId { get; }
        OrderStatus Status { get; }
        IReadOnlyList<object> Items { get; }
    }

    public class Order : IOrder
    {
        public Guid Id { get; set; }
        public Guid? StornedOrderId { get; set; }
        public OrderStatus Status { get; set; }
        public IReadOnlyList<object> Items { get; set; }
    }
}

namespace Resto.Front.Api.Data.Kitchen
{
    /// <summary>
    /// Where a kitchen item stands; 5 is the state in which it is ready.
    /// </summary>
    public enum KitchenOrderItemProcessingStatus
    {
        Idle = 0,
        Processing = 1,
        Ready = 5
    }

    public interface IKitchenOrderItem
    {
        bool Deleted { get; }
        KitchenOrderItemProcessingStatus ProcessingStatus { get; }
    }

    public interface IKitchenOrder
    {
        Guid BaseOrderId { get; }
        int Number { get; }
        IReadOnlyList<IKitchenOrderItem> Items { get; }
    }

    public class KitchenOrderItem : IKitchenOrderItem
    {
        public bool Deleted { get; set; }
        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
    }

    public class KitchenOrder : IKitchenOrder
    {
        public Guid BaseOrderId { get; set; }
        public int Number { get; set; }
        public IReadOnlyList<IKitchenOrderItem> Items { get; set; }
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface IUser
    {
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
    }
}
