extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.Data;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;

using IData = Brarovo.CashServer.Services.Data;
using EntitiesOrders = IxteMexApiV8::IxteMex.Api.Data.Orders;
using AssortmentData = IxteMexApiV8::IxteMex.Api.Data.Assortment;
using ApiException = IxteMex.Api.Exceptions;
using ApiExtension = IxteMex.Api.Extensions;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : ApiExtension.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_ConvertPastOrderItems // a repeat: OperationServiceInternal.ConvertPastOrderItems is built in OperationServiceInternal.PastOrderStorno.cs
        /// <summary>
        /// Convert list of pas order items to list of return products.
        /// </summary>
        /// <param name="items">List of pas order items to convert.</param>
        /// <param name="section">Restaurant section.</param>
        /// <param name="cashRegister">Cash register.</param>
        /// <param name="paymentType">Payment type to return products.</param>
        /// <param name="withWriteoff">Need write off for storno past order item products.</param>
        /// <param name="orderType">Order type to return products.</param>
        /// <param name="taxationSystem">Taxation system to return products.</param>
        private IEnumerable<ReturnProductData> ConvertPastOrderItems(IReadOnlyCollection<EntitiesOrders.PastOrderItem> items, IRestaurantSection section, ICashRegister cashRegister, IPaymentType paymentType,
            bool withWriteoff, IOrderType orderType, TaxationSystem taxationSystem)
        {
            // This is an iterator, so nothing here runs, including these checks, until the caller
            // starts enumerating. An empty collection or a leading modifier throws on the first
            // MoveNext, not at the call.
            var firstItem = items.FirstOrDefault();
            if (firstItem == null)
                throw new ArgumentOutOfRangeException("items", "Collection of past order items cannot be empty.");
            // Modifiers attach to the most recent main dish, so the sequence must open with one.
            // Otherwise the first modifier would have no parent.
            if (!firstItem.IsMainDish)
                throw new ApiException.ConstraintViolationException("First of past order items must be marked as a main dish.");
            var parent = ConvertPastOrderItem(firstItem, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
            // The parent is yielded before its modifiers are added to Children. A caller that
            // reads Children while still enumerating sees an incomplete list. Materialise the
            // sequence first if you need full children.
            yield return parent;
            foreach (var item in items.Skip(1))
            {
                // Main dishes are converted without a parent. Each later modifier gets the latest
                // main dish, so the order of the input defines the tree.
                var converted = ConvertPastOrderItem(item, item.IsMainDish ? null : parent, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
                if (item.IsMainDish)
                {
                    // From here on, modifiers attach to this dish until the next main dish
                    // appears.
                    parent = converted;
                    yield return parent;
                }
                else
                    parent.Children.Add(converted);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ConvertPastOrderItem // a repeat: OperationServiceInternal.ConvertPastOrderItem is built in OperationServiceInternal.PastOrderStorno.cs
        /// <summary>
        /// Convert past order item to return product.
        /// </summary>
        /// <param name="item">Past order item to convert.</param>
        /// <param name="parent">Parent return product if item is a modifier.</param>
        /// <param name="section">Restaurant section.</param>
        /// <param name="cashRegister">Cash register.</param>
        /// <param name="paymentType">Payment type to return product.</param>
        /// <param name="withWriteoff">Need write off for storno past order item product.</param>
        /// <param name="orderType">Order type to return product.</param>
        /// <param name="taxationSystem">Taxation system to return product.</param>
        private ReturnProductData ConvertPastOrderItem(EntitiesOrders.PastOrderItem item, ReturnProductData parent, IRestaurantSection section, ICashRegister cashRegister,
            IPaymentType paymentType, bool withWriteoff, IOrderType orderType, TaxationSystem taxationSystem)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            // These two checks keep the main dish and modifier shapes consistent. Only non-main
            // items carry a parent.
            if (item.IsMainDish && parent != null)
                throw new ArgumentException($"Product \"{item.Product.Name}\" ({item.Product.Id}) is main dish so it cannot has parent.");
            if (!item.IsMainDish && parent == null)
                throw new ArgumentException($"Product \"{item.Product.Name}\" ({item.Product.Id}) is modifier so it must has parent.");

            var productSource = GetProductSource(item.Product);
            if (productSource.Type.NotIn(ProductType.DISH, ProductType.MODIFIER, ProductType.GOODS))
                throw new ApiException.ConstraintViolationException("Unsupported product type \"{0}\" of past order item \"{1}\" ({2}). Only \"{3}\", \"{4}\", \"{5}\" and \"{6}\" product types allowed.",
                    item.Product.Type, productSource.Name, productSource.Id, AssortmentData.ProductType.Dish, AssortmentData.ProductType.Modifier, AssortmentData.ProductType.Goods, AssortmentData.ProductType.PRODUCT_SET);

            var sizeSource = item.ProductSize != null ? GetProductSizeSource(item.ProductSize) : null;
            // This is a reference comparison, so a modifier passes only when it resolves to the
            // same size object as its main dish, or both are null. The branches below only pick
            // the matching error message.
            if (!item.IsMainDish && parent.Size != sizeSource)
            {
                if (sizeSource == null)
                    throw new ApiException.ConstraintViolationException($"Modifier \"{productSource.Name}\" ({productSource.Id}) size is null but main dish \"{parent.Dish.Name}\" ({parent.Dish.Id}) size is \"{parent.Size.Name}\" ({parent.Size.Id}).");

                if (parent.Size == null)
                    throw new ApiException.ConstraintViolationException($"Modifier \"{productSource.Name}\" ({productSource.Id}) size is \"{sizeSource.Name}\" ({sizeSource.Id}) but main dish \"{parent.Dish.Name}\" ({parent.Dish.Id}) size is null.");

                throw new ApiException.ConstraintViolationException($"Modifier \"{productSource.Name}\" ({productSource.Id}) size is \"{sizeSource.Name}\" ({sizeSource.Id}) but to main dish \"{parent.Dish.Name}\" ({parent.Dish.Id}) size is \"{parent.Size.Name}\" ({parent.Size.Id}).");
            }

            // Marked products are rejected outright, whatever the payment type or write-off flag.
            if (productSource.CanSetMark())
                throw new ApiException.ConstraintViolationException($"Product \"{productSource.Name}\" ({productSource.Id}) with mark therefore storno past order item is not supported.");

            if (productSource.IsForPurchase)
            {
                // Purchase items are allowed only on a virtual register or with a payment type
                // that doesn't print a cheque. Either condition alone is enough to pass.
                if (!cashRegister.IsVirtual() && paymentType.PrintCheque)
                    throw new ApiException.ConstraintViolationException($"Product \"{productSource.Name}\" ({productSource.Id}) is for purchase therefore storno past order item on non-virtual cash register \"{cashRegister.FriendlyName}\" is not supported.");

                if (withWriteoff)
                    throw new ApiException.ConstraintViolationException($"Product \"{productSource.Name}\" ({productSource.Id}) is for purchase therefore storno past order item with write off is not supported.");
            }

            // With scale 3 this is 0.001. It also makes sure the division by Amount below never
            // divides by zero.
            var minAmount = new decimal(1, 0, 0, false, 3);
            if (item.Amount < minAmount)
                throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} is too small, it cannot be less than {minAmount}.");

            // With scale 3 this is 999.999.
            var maxAmount = new decimal(999999, 0, 0, false, 3);
            if (item.Amount > maxAmount)
                throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} is to large, it cannot be greater than {maxAmount}.");

            // If rounding to 3 places changes the value, it has finer precision. For example,
            // 1.0005 fails and 1.000 passes.
            if (item.Amount - Math.Round(item.Amount, 3) != 0)
                throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} has more than 3 decimal places.");

            // The sum must already be rounded the way the currency rounds money. A sum that
            // rounding would change is rejected, not silently rounded.
            if (item.SumWithDiscounts - CurrencyHelper.CurrencySpecificMoneyRound(item.SumWithDiscounts, false) != 0)
                throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{productSource.Name}\" ({productSource.Id}) doesn't fit for the currency settings.");

            // Normal items need a sum of zero or more. Purchase items need a sum of zero or less,
            // with their own lower bound. Zero is accepted on both paths.
            if (!productSource.IsForPurchase)
            {
                if (item.SumWithDiscounts < 0)
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{productSource.Name}\" ({productSource.Id}) must be greater than or equal to zero.");

                // The upper limit is 9 999 999 999 999 999 999, built from a ulong.
                var maxSum = new decimal(9999999999999999999UL);
                if (item.SumWithDiscounts > maxSum)
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{productSource.Name}\" ({productSource.Id}) cannot be greater than {maxSum}.");
            }
            else
            {
                if (item.SumWithDiscounts > 0)
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Past order item \"{productSource.Name}\" ({productSource.Id}) is for purchase therefore sum must be less than or equal to zero.");

                var minSum = new decimal(-1981284353, -1966660860, 0, true, 0);
                if (item.SumWithDiscounts < minSum)
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Past order item \"{productSource.Name}\" ({productSource.Id}) is for purchase therefore sum cannot be less than {minSum}.");
            }

            // The unit price comes from the discounted sum, so it is not rounded. For example, a
            // sum of 10 over an amount of 3 gives 3.333… as the price. A zero sum gives a zero
            // price.
            var price = item.SumWithDiscounts / item.Amount;
            // The tax category depends on the size, order type and taxation system, not only on
            // the product.
            var taxCategory = Services.PriceList.GetTaxCategory(productSource, sizeSource, orderType, taxationSystem);
            // The parent is passed only for modifiers, which matches the checks at the top.
            var result = new ReturnProductData(productSource, sizeSource, price, item.Amount, item.SumWithDiscounts, taxCategory, item.IsMainDish ? null : parent, section);

            // The cooking place is resolved inside ReturnProductData using the section. A dish
            // with no kitchen there can't be returned.
            if (result.CookingPlaceType == null)
                throw new ApiException.ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place type.", result.Dish.Name, result.Dish.Id);
            if (result.CookingPlace == null)
                throw new ApiException.ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place.", result.Dish.Name, result.Dish.Id);

            return result;
        }
#endif

        /// <summary>
        /// Get removal types to storno past order items.
        /// </summary>
        private static IEnumerable<IData.IRemovalType> GetRemovalTypesToStornoPastOrderItems()
        {
            // Deleted removal types are excluded before the return-specific filter is applied.
            return Services.ServerEntities.GetAllNotDeleted<IData.IRemovalType>().Where(p => p.IsValidForReturnProducts());
        }

        /// <summary>
        /// Get payment types to storno past order items.
        /// </summary>
        private static IEnumerable<IData.IPaymentType> GetPaymentTypesToStornoPastOrderItems()
        {
            // Only payment types that allow a return without an order are offered.
            return Services.ServerEntities.GetAllNotDeleted<IData.IPaymentType>().Where(p => p.CanProcessReturnWithoutOrder());
        }

        /// <summary>
        /// Get taxation system to storno past order items.
        /// </summary>
        private static IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.TaxationSystem> GetTaxationSystemsToStornoPastOrderItems()
        {
            // The list is materialised so callers get a fixed snapshot of the current group's
            // settings.
            return ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder().Select(ts => ts.ConvertToApi().Value).ToList();
        }
    }
}
