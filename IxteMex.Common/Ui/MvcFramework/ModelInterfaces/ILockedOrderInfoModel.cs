/*
 * Declares the read-only snapshot shown for a locked order: the base order, waiter, sums,
 * percentages, discount and payment lines, items, guest count and last print time.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Used in LockedOrderInfoDialog 
    /// </summary>
    public interface ILockedOrderInfoModel : IOrderInfoModel, IEntity {
        IBaseOrderEntity BaseOrder { get; }
        bool IsClosedOrder { get; }
        string WaiterName { get; }
        decimal PrepaySum { get; }
        decimal Change { get; }
        decimal DiscountItemPercent { get; }
        decimal IncreaseItemPercent { get; }
        /// <summary>
        /// Each discount line is a pair of two strings.
        /// </summary>
        ICollection<Pair<string, string>> DiscountItems { get; }
        /// <summary>
        /// Holds the base item contract; in this document root, compound, component, modifier and
        /// product comment items all derive from it.
        /// </summary>
        ICollection<ILockedOrderItemModel> Items { get; }
        ICollection<string> PaymentItems { get; }
        bool IsVatIncluded { get; }
        bool IsAverageIncrease { get; }
        DateTime? LastPrintTime { get; }
        IOrderType OrderType { get; }
        int InitialGuestCount { get; }
    }
}
