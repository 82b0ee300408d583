/*
 * Turns a kitchen order data filter value into the label text shown for it, read from the kitchen
 * display resource class. A single extension method does this with a switch that returns one
 * resource property per case. It keeps no state and needs no call order.
 */
using System;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
    /// <summary>
    /// Being static with an extension method, it lets callers write
    /// filter.GetLocalizedKitchenFilterName() on any filter value without creating an instance.
    /// </summary>
    public static class KitchenOrderDataFilterExtensions
    {
        /// <summary>
        /// Maps each data filter to its display label. A filter value not listed here throws, so a
        /// new enum member must be added to this switch.
        /// </summary>
        public static string GetLocalizedKitchenFilterName(this KitchenOrderDataFilter orderDataFilter)
        {
            // Every case returns at once, so none falls through. Fifteen values are listed; any
            // other value, such as an integer cast to the enum, reaches the default branch.
            switch (orderDataFilter)
            {
                case KitchenOrderDataFilter.DeliveryComment:
                    return KitchenDisplayLocalResources.DeliveryCommentDataFilterLabel;
                case KitchenOrderDataFilter.SourceOrder:
                    return KitchenDisplayLocalResources.SourceOrderDataFilterLabel;
                // The enum member is named ExternalOrderNumber, but its label property is
                // ExternalNumberDataFilterLabel, so a search by the enum name alone will not find
                // this label.
                case KitchenOrderDataFilter.ExternalOrderNumber:
                    return KitchenDisplayLocalResources.ExternalNumberDataFilterLabel;
                case KitchenOrderDataFilter.TabName:
                    return KitchenDisplayLocalResources.TabNameDataFilterLabel;
                case KitchenOrderDataFilter.Combo:
                    return KitchenDisplayLocalResources.ComboDataFilterLabel;
                case KitchenOrderDataFilter.GuestName:
                    // The guest name and waiter name filters reuse labels whose names do not
                    // follow the DataFilterLabel pattern.
                    return KitchenDisplayLocalResources.GuestNameByOrderItem;
                case KitchenOrderDataFilter.WaiterName:
                    return KitchenDisplayLocalResources.ShowWaiterNameInOrder;
                case KitchenOrderDataFilter.Phone:
                    return KitchenDisplayLocalResources.PhoneDataFilterLabel;
                case KitchenOrderDataFilter.Organization:
                    return KitchenDisplayLocalResources.OrganizationDataFilterLabel;
                case KitchenOrderDataFilter.OrderComment:
                    return KitchenDisplayLocalResources.OrderCommentDataFilterLabel;
                case KitchenOrderDataFilter.DeliveryAddress:
                    return KitchenDisplayLocalResources.DeliveryAddressDataFilterLabel;
                case KitchenOrderDataFilter.Customer:
                    return KitchenDisplayLocalResources.CustomerDataFilterLabel;
                case KitchenOrderDataFilter.GuestWish:
                    return KitchenDisplayLocalResources.GuestWishDataFilterLabel;
                case KitchenOrderDataFilter.WithoutDishes:
                    return KitchenDisplayLocalResources.WithoutDishesDataFilterLabel;
                case KitchenOrderDataFilter.TimeSpent:
                    return KitchenDisplayLocalResources.TimeSpentDataFilterLabel;
                default:
                    // The exception carries both the parameter name and the unmatched value, so
                    // the caller's log shows which filter had no label.
                    throw new ArgumentOutOfRangeException(
                        nameof(orderDataFilter),
                        orderDataFilter,
                        "Invalid order data filter.");
            }
        }
    }
}
