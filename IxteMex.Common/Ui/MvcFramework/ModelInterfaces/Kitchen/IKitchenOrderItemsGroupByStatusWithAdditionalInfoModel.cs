/*
 * Describes a block entry that gathers kitchen items sharing a group key and status, for example
 * the same product and size. Items are added or refreshed through Update and taken out through
 * RemoveKitchenOrderItemModel. The entry exposes names for the product and its compound
 * components, a modifier schema, WPF Run text for additional info, an optional kitchen colour, a
 * total amount and a flag for cooking started by a waiter. It also holds a settable sort key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Options;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel : IKitchenBlockProductsByStatusItemModel, IKitchenBlockItemModel, IDisposable
    {
        string SortBy { get; set; }

        /// <summary>
        /// Refreshes the entry from one item; the item list and totals come from what is passed
        /// here.
        /// </summary>
        void Update(IKitchenOrderItemModel item);

        /// <summary>
        /// Returns a bool, so callers can tell whether the item was in the group.
        /// </summary>
        bool RemoveKitchenOrderItemModel(IKitchenOrderItemModel item);

        string GroupKey { get; }

        string ProductKitchenName { get; }

        IProductSize ProductSize { get; }
        
        KitchenProductStatus Status { get; }
        
        bool IsCompound { get; }

        /// <summary>
        /// Only meaningful when IsCompound is true; together they decide which component names and
        /// additional-info collections apply.
        /// </summary>
        bool WithSecondaryComponent { get; }

        string PrimaryComponentProductKitchenName { get; }

        string SecondaryComponentProductKitchenName { get; }

        string ModifierSchemaName { get; }

        IReadOnlyCollection<Run> AdditionalInfoForPrimary { get; }
        IReadOnlyCollection<Run> AdditionalInfoForSecondary { get; }

        /// <summary>
        /// Nullable, so a kitchen with no colour set is told apart from any real colour.
        /// </summary>
        RgbColor? KitchenColor { get; }

        IReadOnlyCollection<Run> AdditionalInfo { get; }

        /// <summary>
        /// One decimal for the whole group, next to the KitchenOrderItemModels sequence it covers.
        /// </summary>
        decimal Amount { get; }

        bool СookingWasStartedByWaiter { get; }
    }
}
