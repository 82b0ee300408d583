/*
 * Supplies static comparison functions that cast untyped objects to the delivery info model and
 * return a sort order. Both first settle null and non-model input. One then orders by status and,
 * for finished statuses, by on-way timeline. The other orders by whether a region is set and then
 * by address text.
 */
using System;
using System.Collections.Generic;

using Brarovo.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;

namespace IxteMex.Views.Comparers
{
    /// <summary>
    /// Сравнения для сортировки
    /// </summary>
    public static class DeliveryComparers
    {
        #region public methods

        /// <summary>
        /// Сравнение доставок для сортировки пм статусу и времени
        /// </summary>
        public static int CompareDeliveriesByStatus(object obj1, object obj2)
        {       
            var deliveryModel1 = obj1 as IDeliveryInfoModel;
            var deliveryModel2 = obj2 as IDeliveryInfoModel;
            // Objects that are not delivery models become null. So two such objects compare equal,
            // and one of them sorts before any real model.
            if (Equals(deliveryModel1, deliveryModel2)) return 0;
            if (deliveryModel2 == null) return 1;
            if (deliveryModel1 == null) return -1;

            var statusComparison = deliveryModel1.DeliveryOrderStatus.CompareTo(deliveryModel2.DeliveryOrderStatus);
            if (statusComparison != 0) return statusComparison;

            // Ties among other statuses stay equal. For closed, cancelled or undelivered
            // deliveries the on-way duration decides, and a missing duration sorts before any
            // value.
            if (!deliveryModel1.DeliveryOrderStatus.In(DeliveryOrderStatus.Closed, DeliveryOrderStatus.Cancelled, DeliveryOrderStatus.CourierCancelled, DeliveryOrderStatus.Undelivered)) return 0;
            return Comparer<TimeSpan?>.Default.Compare(deliveryModel1.OnWayStatusesTimeline, deliveryModel2.OnWayStatusesTimeline);
        }

        /// <summary>
        /// Сравнение доставок для сортировки по адресам
        /// </summary>
        public static int CompareDeliveriesByAddresses(object obj1, object obj2)
        {
            var deliveryModel1 = obj1 as IDeliveryInfoModel;
            var deliveryModel2 = obj2 as IDeliveryInfoModel;
            if (Equals(deliveryModel1, deliveryModel2)) return 0;
            if (deliveryModel2 == null) return 1;
            if (deliveryModel1 == null) return -1;

            // A delivery with a region sorts before one without, whatever the address text.
            if (deliveryModel1.Address.Region != null && deliveryModel2.Address.Region == null)
                return -1;
            if (deliveryModel1.Address.Region == null && deliveryModel2.Address.Region != null)
                return 1;

            // Case is ignored under the current culture, so "abc" and "ABC" compare as 0.
            return string.Compare(deliveryModel1.Address.StringView, deliveryModel2.Address.StringView,
                StringComparison.CurrentCultureIgnoreCase);
        }
        #endregion
    }
}
