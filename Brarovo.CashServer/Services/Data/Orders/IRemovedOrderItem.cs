using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Removed single order item (may be deleted after CH sync sccesfully ok)
    /// </summary>
    public interface IRemovedOrderItem
    {
        /// <summary>
        /// Current item id
        /// </summary>
        Guid RemovedOrderItemId { get; }

        /// <summary>
        /// Pay event id
        /// </summary>
        Guid ItemSaleEventId { get; }

        /// <summary>
        /// Secondary sale event, set only for items that were sold under a second event; otherwise
        /// null.
        /// </summary>
        Guid? ItemSaleEventIdSecondary { get; }

        /// <summary>
        /// True when this removed entry was a common modifier on the secondary component of a
        /// compound item.
        /// </summary>
        bool IsSecondaryCommonModifier { get; }

        /// <summary>
        /// Product
        /// </summary>
        IProduct Dish { get; }

        /// <summary>
        /// Current custom dish name
        /// </summary>
        string DishCustomName { get; }

        /// <summary>
        /// Current item product price
        /// </summary>
        decimal Price { get; }

        /// <summary>
        /// Manual cooked item amount was cooked by user
        /// </summary>
        decimal Amount { get; }

        /// <summary>
        /// Summ cost of writeoff packages for cooked dish component
        /// </summary>
        decimal Cost { get; }

        /// <summary>
        /// Current item waiter (save here for write off)
        /// </summary>
        IUser Waiter { get; }

        /// <summary>
        /// Current item product vat percent
        /// </summary>
        decimal VatPercent { get; }

        /// <summary>
        /// Current item product calculated vat summ
        /// </summary>
        decimal VatSum { get; }

        /// <summary>
        /// Local taxes
        /// </summary>
        IEnumerable<ILocalTaxInfo> LocalTaxes { get; }

        ///<summary>
        ///Current item cooking place type
        ///</summary>
        ICookingPlaceType CookingPlaceType { get; }

        ///<summary>
        ///Current item cooking place
        ///</summary>
        IRestaurantSection CookingPlace { get; }
        
        ///<summary>
        ///OrderItem's comment
        ///</summary>
        string Comment { get; }

        ///<summary>
        /// Product size
        /// </summary>
        IProductSize ProductSize { get; }

        /// <summary>
        /// Updated item last parent id (for modifiers linked to compound items)
        /// </summary>
        Guid? ParentId { get; }
    }
}
