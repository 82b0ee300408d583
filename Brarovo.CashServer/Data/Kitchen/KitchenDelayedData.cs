/*
 * Keeps one root front entity that collects kitchen changes to apply later: per-item states to set
 * and per-order statuses. Both lists are synchronized cloneable lists, and the Items and Orders
 * properties hand out those same live lists, so callers add and remove entries on them directly.
 * Every instance is built with the same fixed Id.
 */
namespace Brarovo.CashServer.Data.Kitchen
{
    using System;
    using System.Collections.Generic;

    using Brarovo.CashServer.Services.Kitchen;
    using Brarovo.Data;
    using Brarovo.Framework.Data;

    /// <summary>
    /// Отложенные данные по кухне.
    /// </summary>
    [FrontRootEntity]
    public sealed class KitchenDelayedData : FrontEntity
    {
        /// <summary>
        /// Passed to the base constructor, so every instance gets this same entity Id.
        /// </summary>
        private static readonly Guid SingleInstanceId = new Guid("F25BF402-3A8C-434B-9F9C-45B54B43A9F6");

        #region Pending order items

        /// <summary>
        /// Holds item states to set later, each entry carrying the order Id, the order item Id and
        /// the kitchen state.
        /// </summary>
        private readonly ICloneableList<KitchenItemsDelayedStateToSet> pendingOrderItems =
            new CloneSafeSynchronizedList<KitchenItemsDelayedStateToSet>();

        #endregion
        #region Pending order processing status

        /// <summary>
        /// Holds the delayed order statuses, exposed unwrapped as Orders.
        /// </summary>
        private readonly ICloneableList<KitchenOrderDelayedStatus> pendingOrderProcessingStatus =
            new CloneSafeSynchronizedList<KitchenOrderDelayedStatus>();

        #endregion

        /// <summary>
        /// Конструктор.
        /// </summary>
        public KitchenDelayedData()
            : base(SingleInstanceId)
        {
        }

        #region Properties

        /// <summary>
        /// Позиции в заказы
        /// </summary>
        public IList<KitchenItemsDelayedStateToSet> Items => this.pendingOrderItems;

        /// <summary>
        /// Отложенные состояния заказа
        /// </summary>
        public IList<KitchenOrderDelayedStatus> Orders => this.pendingOrderProcessingStatus;

        #endregion
    }
}
