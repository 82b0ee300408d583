/*
 * Checks past order items and turns them into return-product data, so items can be stornoed
 * without an order, and lists the removal types, payment types and taxation systems such a return
 * may use. ConvertPastOrderItem looks up the product and optional size, then runs a fixed chain of
 * checks: product type, size and scale agreement, marks, purchase-product limits, amount range and
 * sum range. Only after all checks pass does it derive the unit price and tax category and build
 * ReturnProductData. The three list helpers filter non-deleted server entities or the group's
 * configured taxation systems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8Preview5.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Api.V8Preview5
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        private ReturnProductData ConvertPastOrderItem(Data.Orders.PastOrderItem item, ReturnProductData parent, IRestaurantSection section, 
            ICashRegister cashRegister, IPaymentType paymentType, bool withWriteoff, IOrderType orderType, Brarovo.Data.TaxationSystem taxationSystem)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            var product = GetProductSource(item.Product);
            // Only DISH, MODIFIER and GOODS pass this check; any other type of the looked-up
            // product is rejected before the item is looked at further.
            if (product.Type.NotIn(Brarovo.Data.ProductType.DISH, Brarovo.Data.ProductType.MODIFIER, Brarovo.Data.ProductType.GOODS))
                throw new ConstraintViolationException("Unsupported product type \"{0}\" of past order item \"{1}\" ({2}). Only \"{3}\", \"{4}\", \"{5}\" and \"{6}\" product types allowed.", item.Product.Type, product.Name, product.Id, Data.Assortment.ProductType.DISH, Data.Assortment.ProductType.MODIFIER, Data.Assortment.ProductType.GOODS, Data.Assortment.ProductType.MODIFIER_WITH_AMOUNT);

            // The size is optional, and a missing size stays null rather than being looked up.
            var productSize = item.ProductSize == null ? null : GetProductSizeSource(item.ProductSize);

            // A size is required exactly when the product has a scale, so these two checks reject
            // a size-scale mismatch in either direction.
            if (product.Scale != null && productSize == null)
                throw new ConstraintViolationException("Product \"{0}\" ({1}) has scale, so the product size must be specified.", product.Name, product.Id);
            if (product.Scale == null && productSize != null)
                throw new ConstraintViolationException("Product \"{0}\" ({1}) hasn't scale, so specifying the product size is meaningless.", product.Name, product.Id);

            if (productSize != null)
            {
                // A sized item must be a main dish; the main-dish flag also decides below whether
                // the parent is attached.
                if (!item.IsMainDish)
                    throw new ConstraintViolationException("Product \"{0}\" ({1}) has product size \"{2}\" ({3}), so the past order item must be marked as a main dish.", product.Name, product.Id, productSize.Name, productSize.Id);

                if (productSize.Scale != product.Scale)
                    throw new ConstraintViolationException("Size \"{0}\" ({1}) of the product \"{2}\" ({3}) doesn't correspond to it's scale.", productSize.Name, productSize.Id, product.Name, product.Id);

                // The size already matches the product's scale here, but the product may still
                // have it disabled.
                if (product.DisabledSizes.Contains(productSize))
                    throw new ConstraintViolationException("Size \"{0}\" ({1}) is disabled for the product \"{2}\" ({3}).", productSize.Name, productSize.Id, product.Name, product.Id);
            }

            if (product.CanSetMark())
                throw new ConstraintViolationException("Product \"{0}\" ({1}) with mark therefore storno past order item is not supported.", product.Name, product.Id);

            // Purchase products are refused when the register is not virtual and the payment type
            // prints a cheque, and also whenever write-off is requested.
            if (product.IsForPurchase)
            {
                if (!cashRegister.IsVirtual() && paymentType.PrintCheque)
                    throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore storno past order item on non-virtual cash register \"{2}\" is not supported.", product.Name, product.Id, cashRegister.FriendlyName);

                if (withWriteoff)
                    throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore storno past order item with write off is not supported.", product.Name, product.Id);
            }

            // The amount must lie in [0.001, 999.999] and have at most three decimals; for
            // example, 1.2345 rounds to 1.234, leaves 0.0005, and is rejected.
            if (item.Amount < 0.001m)
                throw new ArgumentOutOfRangeException("Amount", item.Amount, string.Format("Past order item amount {0} is too small, it cannot be less than {1}.", item.Amount, 0.001m));
            if (item.Amount > 999.999m)
                throw new ArgumentOutOfRangeException("Amount", item.Amount, string.Format("Past order item amount {0} is to large, it cannot be greater than {1}.", item.Amount, 999.999m));
            if (item.Amount - Math.Round(item.Amount, 3) != 0)
                throw new ArgumentOutOfRangeException("Amount", item.Amount, string.Format("Past order item amount {0} has more than 3 decimal places.", item.Amount));

            // The sum must already equal its currency-specific rounding, so no rounding happens
            // later in this method.
            if (item.SumWithDiscounts - item.SumWithDiscounts.CurrencySpecificMoneyRound() != 0)
                throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Sum of the past order item \"{0}\" ({1}) doesn't fit for the currency settings.", product.Name, product.Id));
            // The allowed sign depends on the product: ordinary items need a sum from zero up to
            // the limit, while purchase items need a sum from the negative limit up to zero.
            if (!product.IsForPurchase)
            {
                if (item.SumWithDiscounts < 0)
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Sum of the past order item \"{0}\" ({1}) must be greater than or equal to zero.", product.Name, product.Id));
                if (item.SumWithDiscounts > 9999999999999999999)
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Sum of the past order item \"{0}\" ({1}) cannot be greater than {2}.", product.Name, product.Id, 9999999999999999999m));
            }
            else
            {
                if (item.SumWithDiscounts > 0)
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Past order item \"{0}\" ({1}) is for purchase therefore sum must be less than or equal to zero.", product.Name, product.Id));
                if (item.SumWithDiscounts < -9999999999999999999m)
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Past order item \"{0}\" ({1}) is for purchase therefore sum cannot be less than {2}.", product.Name, product.Id, -9999999999999999999m));
            }

            // Amount is at least 0.001 here, so the division is safe; for example, a sum of 150
            // over an amount of 1.5 gives a price of 100.
            var priceWithDiscount = item.SumWithDiscounts / item.Amount;
            var taxCategory = Services.PriceList.GetTaxCategory(product, productSize, orderType, taxationSystem);
            // Main dishes get a null parent, and other items are attached to the given parent.
            var result = new ReturnProductData(product, productSize, priceWithDiscount, item.Amount, item.SumWithDiscounts, taxCategory, item.IsMainDish ? null : parent, section);
            // The cooking place type and cooking place are read from the built result, so they can
            // only be checked after construction.
            if (result.CookingPlaceType == null)
                throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place type.", result.Dish.Name, result.Dish.Id);
            if (result.CookingPlace == null)
                throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place.", result.Dish.Name, result.Dish.Id);
            return result;
        }

        /// <summary>
        /// The Where filter is deferred, so IsValidForReturnProducts runs each time the sequence is
        /// enumerated.
        /// </summary>
        private static IEnumerable<IRemovalType> GetRemovalTypesToStornoPastOrderItems()
        {
            return
                Services.ServerEntities.GetAllNotDeleted<IRemovalType>()
                    .Where(p => p.IsValidForReturnProducts());
        }

        /// <summary>
        /// Keeps only payment types that report they can process a return without an order; this is
        /// also deferred until enumeration.
        /// </summary>
        private static IEnumerable<IPaymentType> GetPaymentTypesToStornoPastOrderItems()
        {
            return
                Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
                    .Where(p => p.CanProcessReturnWithoutOrder());
        }

        /// <summary>
        /// Unlike the two helpers above, this result is turned into a list at once, with each
        /// available taxation system converted to its API value.
        /// </summary>
        private static IReadOnlyList<Data.Device.Tasks.TaxationSystem> GetTaxationSystemsToStornoPastOrderItems()
        {
            return
                ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder()
                    .Select(ts => ts.ConvertToApi().Value)
                    .ToList();
        }
    }
}
