/*
 * Describes a kitchen order: identity, type, table, waiter, numbers, open and delivery times,
 * guests, origin, cooking priority and delivery comment. It raises ItemsUpdateEvent with a set of
 * integers and takes status and amount previews for its items. The status preview takes both a
 * DateTime and a TimeStamp for the current moment, a peak flag and a collector that records the
 * resulting changes.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Options;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using Brarovo.Framework.Common;
using Brarovo.Framework.Src;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenOrderModel : IDisposable
    {
        Guid Id { get; }

        IOrderType OrderType { get; }

        bool IsDeliveryOrder { get; }

        ITableModel Table { get; }

        IWaiterModel Waiter { get; }

        int Number { get; }

        string ExternalNumber { get; }

        string TabName { get; }

        DateTime OrderOpenTime { get; }

        int InitialGuestsCount { get; }

        string OriginName { get; }

        string DeliveryComment { get; }

        /// <summary>
        /// Nullable, so an order without a delivery time is distinct from any set time.
        /// </summary>
        DateTime? DeliveryTime { get; }

        bool IsTopCookingPriority { get; }

        int CookingPriority { get; }

        /// <summary>
        /// The payload is a HashSet of ints, so each value appears at most once per event.
        /// </summary>
        event EventHandler<HashSet<int>> ItemsUpdateEvent;

        /// <summary>
        /// The changes collector gathers what this call changes; the current time is passed in both
        /// forms so items can be stamped consistently, and isTimePeak feeds the cooking-time
        /// choice.
        /// </summary>
        void UpdateItemsStatusPreview(
            IKitchenOrderItemsChangesCollector changesCollector,
            IEnumerable<(IKitchenOrderItemModel item, int? revision, ProductProcessingStatus status)> items,
            DateTime dateTimeNow,
            TimeStamp timeStampNow,
            bool isTimePeak);

        /// <summary>
        /// The same Pair shape as IAllKitchenProductsModel.UpdateItemsAmountsPreview.
        /// </summary>
        void UpdateItemsAmountsPreview(IEnumerable<Pair<IKitchenOrderItemModel, decimal>> itemsWithNewAmount);
    }
}
