using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
    internal abstract partial class KitchenProductsByColumnsModel<TKitchenItemsGroupKey> : KitchenProductsBaseModel, IKitchenProductsByColumnsModel
    {
        private static partial class GroupStatusCalculator
        {
            /// <summary>
            /// Higher number means the status wins when a group's dishes differ; Queued outranks
            /// everything and Cancelled ranks lowest at 0. Every cooking status needs an entry, or a
            /// lookup for it throws.
            /// </summary>
            private static readonly Dictionary<KitchenProductCookingStatus, Int32> CookingStatusesToPriority =
                new Dictionary<KitchenProductCookingStatus, Int32>
                {
                    {KitchenProductCookingStatus.Queued, 8},
                    {KitchenProductCookingStatus.ReadyForCooking, 7},
                    {KitchenProductCookingStatus.Cooking1, 6},
                    {KitchenProductCookingStatus.Cooking2, 5},
                    {KitchenProductCookingStatus.Cooking3, 4},
                    {KitchenProductCookingStatus.Cooking4, 3},
                    {KitchenProductCookingStatus.CookingCompleted, 2},
                    {KitchenProductCookingStatus.Served, 1},
                    {KitchenProductCookingStatus.Cancelled, 0},
                };

            /// <summary>
            /// A null urgency sits below every entry in the urgency table, so a group with no
            /// urgency ranks lowest.
            /// </summary>
            private static readonly KitchenProductUrgencyStatus? UrgencyStatusWithMinPriority = null;

            /// <summary>
            /// HardOverdue beats SoftOverdue beats Vip, so a group takes its most pressing urgency.
            /// </summary>
            private static readonly Dictionary<KitchenProductUrgencyStatus, Int32> UrgencyStatusesToPriority =
                new Dictionary<KitchenProductUrgencyStatus, Int32>
                {
                    {KitchenProductUrgencyStatus.Vip, 1},
                    {KitchenProductUrgencyStatus.SoftOverdue, 2},
                    {KitchenProductUrgencyStatus.HardOverdue, 3},
                };
        }

        /// <summary>
        /// Separates the serving view from the filtered order view.
        /// </summary>
        public enum KitchenModelType
        {
            KitchenServeModel,
            KitchenFilteredOrderModel,
        }
    }
}
