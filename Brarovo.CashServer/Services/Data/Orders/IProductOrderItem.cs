using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Ordinary order item
    ///</summary>
    public interface IProductOrderItem: ICookingDishOrderEntry, ICookingOrderItem
    {
        ///<summary>
        ///Dish amount can be changed by waiter
        ///</summary>
        bool CanChangeCookedDishAmount { get; }

        ///<summary>
        ///Dish open price null if price no need to change
        ///</summary>
        decimal? OpenPrice { get; }

        /// <summary>
        /// Whether an open price may be entered for this item; OpenPrice stays null when no price
        /// change is needed.
        /// </summary>
        bool CanSetOpenPrice { get; }

        ///<summary>
        ///FlyerDiscount
        ///</summary>
        IFlyerDiscountItem FlyerDiscount { get; }

        ///<summary>
        ///SelectedContainerIndex
        ///</summary>
        int SelectedContainerIndex { get; }

        ///<summary>
        ///Scanned in order item barcode if this order item is bound to any of product's barcodes
        ///</summary>
        string Barcode { get; }

        ///<summary>
        ///List of modifiers
        ///</summary>
        IReadOnlyList<IFixedSimpleChoiceBinding> FixedSimpleModifiers { get; }

        ///<summary>
        ///List of modifiers
        ///</summary>
        IReadOnlyList<IFixedGroupChoiceBinding> FixedGroupModifiers { get; }

        ///<summary>
        ///Fixed containers (readonly list)
        ///</summary>
        ReadOnlyCollection<IContainer> FixedContainers { get; }

        /// <summary>
        /// Modifier entries that are actually placed in the dish tree, as opposed to the fixed
        /// schema bindings listed above.
        /// </summary>
        IReadOnlyList<IChoiceBindingEntry> ChoiceBindingEntries { get; }

        /// <summary>
        /// True when commodity mark scanning was skipped for this item, so it carries no scanned
        /// mark.
        /// </summary>
        bool IsCommodityMarkScanningSkipped { get; }
    }

    /// <summary>
    /// Interface for service bill item client configuration like rate and payment system
    /// </summary>
    public interface IServiceOrderItem : IProductOrderItem
    {
        /// <summary>
        /// Order item status
        /// </summary>
        ServiceOrderItemState Status { get; }

        /// <summary>
        /// Payment system
        /// </summary>
        IPaymentSystem PaymentSystem { get; }

        /// <summary>
        /// Specific data for at the service order item, not defined at client.
        /// Configure data for manipulate from specific flow to specific flow
        /// </summary>
        IServiceOrderItemData Data { get; }
    }

    /// <summary>
    /// Flow-specific data of a service item. Clone must return an independent copy so that builders
    /// never share mutable state.
    /// </summary>
    public interface IServiceOrderItemData
    {
        IServiceOrderItemData Clone();
    }
}
