/*
 * Finds the delivery order that holds a given delivery by searching front entities for the
 * delivery order whose Delivery.Id matches. Each search uses Single, so it throws unless exactly
 * one order matches. The builder variant looks in the editor's cached delivery orders first.
 * Otherwise it caches the front entity's builder, so repeated calls with one cache return the same
 * builder.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;

namespace IxteMex.Api.V4.Extensions
{
    internal static class DeliveryExtensions
    {
        /// <summary>
        /// Returns the Id of the matching order, not the Id of the delivery.
        /// </summary>
        public static Guid GetOrderId(this IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs.ExistingDeliveryStub delivery)
        {
            return
                ServiceFactory.Instance.FrontEntities.GetAll<IDeliveryOrderEntity>(
                    order => order.Delivery.Id == delivery.Id).Single().Id;
        }

        /// <summary>
        /// The delivery's order: the single front delivery order that holds it, found as GetOrderId finds it.
        /// </summary>
        public static IDeliveryOrderEntity GetOrder(this IDelivery delivery)
        {
            return ServiceFactory.Instance.FrontEntities.GetAll<IDeliveryOrderEntity>(
                order => order.Delivery.Id == delivery.Id).Single();
        }

        public static IDeliveryOrderBuilder GetOrder(this IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs.IDeliveryStub stub, IDelivery delivery,
            Editors.CachedEntities cachedEntities)
        {
            // SingleOrDefault gives null when no cached order holds this delivery and throws if
            // more than one does.
            var order = cachedEntities.DeliveryOrders.Values.SingleOrDefault(o => o.Delivery.Id == delivery.Id);
            if (order != null)
            {
                return order;
            }

            var frontOrder =
                ServiceFactory.Instance.FrontEntities.GetAll<IDeliveryOrderEntity>(
                    o => o.Delivery.Id == delivery.Id)
                    .Single();

            // Cast to IDeliveryOrderBuilder so it can be stored with the other cached delivery
            // orders.
            order = (IDeliveryOrderBuilder) frontOrder.Builder;

            // Keyed by the order's Id, so later calls with this cache find it in the check above
            // instead of searching front entities again.
            cachedEntities.DeliveryOrders.Add(order.Id, order);

            return order;
        }
    }
}
