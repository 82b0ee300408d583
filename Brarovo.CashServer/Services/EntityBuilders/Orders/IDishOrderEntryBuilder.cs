using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    /// <summary>
    /// Shared dish entry data: amount, fixed prices and taxes, and marking codes.
    /// </summary>
    public interface IDishOrderEntryBuilder : IDishOrderEntry {
        decimal Amount { get; set; }
        IProduct Dish { get; }
        string DishCustomName { get; set; }
        /// <summary>
        /// Fixed VAT values hold a fixed outcome in place of one computed from the dish.
        /// </summary>
        VatData FixedVat { get; set; }
        bool? FixedIncludeNdsInDishPrice { get; set; }
        /// <summary>
        /// This property holds <see cref="IDishOrderEntry"/> fixed vat sum value.
        /// If result <see cref="IDishOrderEntry.VatSum"/> isn't fixed, the value is null.
        /// </summary>
        decimal? FixedVatSum { get; set; }
        /// <summary>
        /// This property indicates sum of taxes fixed for <see cref="IDishOrderEntry"/>.
        /// If this sum is exceed dish entry result sum this property is null.
        /// </summary>
        decimal? FixedAllTaxesSum { get; set; }
        IOrderEntryLocalTax FixedLocalTaxes { get; set; }
        /// <summary>
        /// The product's view in mirrors. If the product doesn't have a mirror
        /// view then the property equals to <see cref="Data.Orders.IDishOrderEntry.Dish"/>.
        /// </summary>
        Guid ReleasedProductId { get; set; }
        /// <summary>
        /// When ordering from a mirror, this property contains the
        /// card of the price list, from which the order is was created.
        /// </summary>
        Guid? PriceListDocumentId { get; set; }
        Guid ItemSaleEventId { get; set; }
        /// <summary>
        /// It holds order discount service info. If value it is null order isn't fixed.
        /// </summary>
        decimal? FixedPrice { get; set; }
        /// <summary>
        /// Nullable; null means no result sum has been confirmed.
        /// </summary>
        decimal? ConfirmedResultSum { get; set; }
        decimal? PredefinedPrice { get; set; }
        ICommodityMarkInfo CommodityMark { get; set; }
        /// <summary>
        /// List of code lists, so one entry can carry several groups of codes.
        /// </summary>
        IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; set; }
    }
}
