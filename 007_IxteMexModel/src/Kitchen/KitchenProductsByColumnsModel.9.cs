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
            /// Higher number means the status wins when a group's dishes differ; OnHold outranks
            /// everything and Rejected ranks lowest at 0. Every cooking status needs an entry, or a
            /// lookup for it throws.
            /// </summary>
            private static readonly Dictionary<KitchenProductCookingStatus, Int32> CookingStatusesToPriority =
                new Dictionary<KitchenProductCookingStatus, Int32>
                {
                    {KitchenProductCookingStatus.OnHold, 8},
                    {KitchenProductCookingStatus.ToDo, 7},
                    {KitchenProductCookingStatus.Pass, 6},
                    {KitchenProductCookingStatus.Toss, 5},
                    {KitchenProductCookingStatus.InProgress, 4},
                    {KitchenProductCookingStatus.ReadyForDelivery, 3},
                    {KitchenProductCookingStatus.Ready, 2},
                    {KitchenProductCookingStatus.Served, 1},
                    {KitchenProductCookingStatus.Rejected, 0},
                };

            /// <summary>
            /// A null urgency sits below every entry in the urgency table, so a group with no
            /// urgency ranks lowest.
            /// </summary>
            private static readonly KitchenProductUrgencyStatus? UrgencyStatusWithMinPriority = null;

            /// <summary>
            /// Prioritized beats Urgent beats None, so a group takes its most pressing urgency.
            /// </summary>
            private static readonly Dictionary<KitchenProductUrgencyStatus, Int32> UrgencyStatusesToPriority =
                new Dictionary<KitchenProductUrgencyStatus, Int32>
                {
                    {KitchenProductUrgencyStatus.None, 1},
                    {KitchenProductUrgencyStatus.Urgent, 2},
                    {KitchenProductUrgencyStatus.Prioritized, 3},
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
