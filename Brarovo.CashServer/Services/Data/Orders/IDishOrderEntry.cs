using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Framework.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Dish entry in bill
    ///</summary>
    public interface IDishOrderEntry: IEntity
    {
        ///<summary>
        ///Dish product
        ///</summary>
        IProduct Dish { get;  }

        ///<summary>
        ///Custom name for dish name
        ///</summary>
        string DishCustomName { get; }


        ///<summary>
        ///Dish category
        ///</summary>
        IProductCategory Category { get;  }

        ///<summary>
        ///Dish amount
        ///</summary>
        decimal Amount { get; }

        ///<summary>
        ///Result payable sum of dish with discounts, bonuses, but without Vat sum or null if calculations required
        ///</summary>
        decimal? FixedPrice { get; }

        ///<summary>
        ///Confirmed payable dish sum for dish taken from fiscal Z Report
        ///</summary>
        decimal? ConfirmedResultSum { get; }

        ///<summary>
        ///dish price, not changed with time
        ///</summary>
        decimal? PredefinedPrice { get; }

        ///<summary>
        ///Fixed vat percentage
        ///</summary>
        VatData FixedVat { get; }

        ///<summary>
        ///FixedIncludeNdsInDishPrice
        ///</summary>
        bool? FixedIncludeNdsInDishPrice { get; }

        ///<summary>
        ///Total fixed VAT sum for this dish  or null if calculations required
        ///</summary>
        decimal? FixedVatSum { get; }

        ///<summary>
        ///Total fixed all taxes sum (VAT and local taxes) for this dish  or null if calculations required
        ///</summary>
        decimal? FixedAllTaxesSum { get; }

        ///<summary>
        ///Fixed local taxes
        ///</summary>
        IOrderEntryLocalTax FixedLocalTaxes { get; }

        ///<summary>
        ///Item sale event ID
        ///</summary>
        Guid ItemSaleEventId { get; }

        ///<summary>
        ///Cost price list document ID
        ///</summary>
        Guid? PriceListDocumentId { get; }

        ///<summary>
        /// Identifier of <see cref="IReleasedProduct"/>
        /// </summary>
        Guid ReleasedProductId { get; }

        /// <summary>
        /// Commodity mark info from CM or RCM request
        /// </summary>
        ICommodityMarkInfo CommodityMark { get;  }

        /// <summary>
        /// Identifier codes for the entry, as a list of code lists. Each inner list holds the codes
        /// of one group, with code kinds carried by IdentifierCodeFlags.
        /// </summary>
        IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; }
    }
}
