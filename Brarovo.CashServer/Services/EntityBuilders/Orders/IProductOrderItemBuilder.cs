using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    /// <summary>
    /// This class represents  an ordered product along with all modifiers, bound to it.
    /// Modifiers may be just ordered to the product, or fixed in the product's modification schema.
    /// Modifiers of both type may be splitted between items, while being ordered.
    /// </summary>
    public interface IProductOrderItemBuilder : ICookingOrderItemBuilder, ICookingDishOrderEntryBuilder, IProductOrderItem {
        /// <summary>
        /// Read-only capability flags; the builder decides them and callers only check them.
        /// </summary>
        bool CanChangeCookedDishAmount { get; }
        int SelectedContainerIndex { get; set; }
        /// <summary>
        /// Nullable open price; CanSetOpenPrice tells whether setting it is allowed.
        /// </summary>
        decimal? OpenPrice { get; set; }
        bool CanSetOpenPrice { get; }
        IFlyerDiscountItem FlyerDiscount { get; set; }
        IList<IChoiceBindingEntryBuilder> ChoiceBindingEntries { get; }
        IList<IFixedSimpleChoiceBinding> FixedSimpleModifiers { get; }
        IList<IFixedGroupChoiceBinding> FixedGroupModifiers { get; }
        /// <summary>
        /// Read-only collection, so fixed containers cannot be changed through this contract.
        /// </summary>
        ReadOnlyCollection<IContainer> FixedContainers { get; }

        IProductOrderItem ToProductOrderItem();
        bool IsCommodityMarkScanningSkipped { get; set; }
    }
}
