/*
 * Exposes an order type to print templates. The using alias binds the short IOrderType name to the
 * template interface, while Data.IOrderType refers to the cash-server one.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IOrderType = IxteMex.PrintTemplates.RmsEntityWrappers.IOrderType;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    sealed internal class OrderType : IOrderType
    {
        [NotNull]
        private readonly Data.IOrderType orderType;

        public OrderType([NotNull] Data.IOrderType orderType)
        {
            if (orderType == null)
                throw new ArgumentNullException(nameof(orderType));
            this.orderType = orderType;
        }

        public string Name => orderType.Name;
        /// <summary>
        /// Converted on every read; a service type other than Common, DeliveryByCourier or
        /// DeliveryPickup throws.
        /// </summary>
        public IxteMex.PrintTemplates.RmsEntityWrappers.OrderServiceType OrderServiceType => orderType.OrderServiceType.Convert();
        public bool DefaultForServiceType => orderType.DefaultForServiceType;
    }
}
