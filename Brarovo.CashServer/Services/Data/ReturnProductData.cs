/*
 * A snapshot of one returned product line for printing. It holds price, amounts, sums, tax and
 * discount, and its children make up a tree. The constructor also works out where the product is
 * cooked: it picks a cooking place type, the section resolves that type to a cooking place, and
 * that place's store becomes Store. Children starts empty and is filled by the caller.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Представляет данные о блюде в порции для возврата (последующей распечатки).
    /// </summary>
    public sealed class ReturnProductData
    {
        public ReturnProductData(IProduct dish, IProductSize size, decimal price, decimal amount,
                          decimal payableAmount, decimal sum, ITaxCategory taxCategory, decimal vatSum, bool isVatIncluded,
                          decimal discountSum, ReturnProductData parent, IRestaurantSection section, Guid? id = null, Guid? productSourceEventId = null, IClosedOrderItemLocalTaxes localTaxes = null)
        {
            Id = id;
            Dish = dish;
            Size = size;
            Price = price;
            Amount = amount;
            PayableAmount = payableAmount;
            Sum = sum;
            TaxCategory = taxCategory;
            Children = new List<ReturnProductData>();
            // A line is the main dish exactly when it has no parent.
            IsMainDish = parent == null;
            // A child marked CookWithMainDish takes its parent's cooking place type; otherwise the
            // dish's own type is used. For example, a sauce under a grilled dish is routed with
            // the grill dish. dish must not be null, because it is read here.
            CookingPlaceType = Dish.CookWithMainDish && parent != null ? parent.Dish.CookingPlaceType : Dish.CookingPlaceType;
            // A null type leaves CookingPlace and Store null without touching section. The
            // null-conditional also gives null when the section finds no match.
            CookingPlace = CookingPlaceType == null ? null : section.GetCookingPlaceByTypeAndProduct(CookingPlaceType, dish)?.CookingPlace;
            Store = CookingPlace?.Store;
            SourceEventId = productSourceEventId;
            VatSum = vatSum;
            IsVatIncluded = isVatIncluded;
            DiscountSum = discountSum;
            LocalTaxes = localTaxes;
        }

        public Guid? Id { get; }

        public Guid? SourceEventId { get; }

        public IRestaurantSection CookingPlace { get; }

        public ICookingPlaceType CookingPlaceType { get; }

        public IStore Store { get; }

        public IProduct Dish { get; }

        public IProductSize Size { get; }

        public decimal Price { get; }

        public decimal Amount { get; }

        public decimal PayableAmount { get; }

        public decimal Sum { get; }

        public bool IsMainDish { get; }

        /// <summary>
        /// The VAT percent comes from the tax category, and is 0 when there is no category.
        /// </summary>
        public decimal Nds => TaxCategory?.VatPercent ?? 0;

        public decimal VatSum { get; }

        public bool IsVatIncluded { get; }

        public decimal DiscountSum { get; }

        public ITaxCategory TaxCategory { get; }

        public IList<ReturnProductData> Children { get; }
        public IClosedOrderItemLocalTaxes LocalTaxes { get; }
    }
}
