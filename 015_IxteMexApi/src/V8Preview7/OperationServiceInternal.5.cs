/*
 * Checks that a past order item may be returned without its order, then turns it into a
 * ReturnProductData whose unit price comes from the item's sum and amount. It also lists the
 * removal types, payment types and taxation systems allowed for such returns. ConvertPastOrderItem
 * runs its checks in order and throws on the first one that fails. A modifier reads its parent's
 * size, so the main dish must be converted first and its result passed as the modifier's parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using IxteMex.Api.Data.Device.Connection;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Events;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8Preview7.EventArgs;
using IxteMex.Api.V8Preview7.Extensions;
using IxteMex.Api.V8Preview7.Ui;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Api.V8Preview7
{
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    /// <summary>
    /// Builds one return line. The product and size are read from the item's references, the tax
    /// category comes from the price list for the given order type and taxation system, and the
    /// section is stored on the result. The payment type, register and write-off flag are used only
    /// to reject products that are for purchase.
    /// </summary>
    private ReturnProductData ConvertPastOrderItem(
      PastOrderItem item,
      ReturnProductData parent,
      IRestaurantSection section,
      ICashRegister cashRegister,
      IPaymentType paymentType,
      bool withWriteoff,
      IOrderType orderType,
      TaxationSystem taxationSystem)
    {
      if (item == null) throw new ArgumentNullException("item");

      // Nesting rule: a main dish has no parent and a modifier has one, so the size check below
      // can read parent without a null check.
      if (item.IsMainDish && parent != null)
      {
        throw new ArgumentException(string.Format("Product \"{0}\" ({1}) is main dish so it cannot has parent.", item.Product.Name, item.Product.Id));
      }

      if (!item.IsMainDish && parent == null)
      {
        throw new ArgumentException(string.Format("Product \"{0}\" ({1}) is modifier so it must has parent.", item.Product.Name, item.Product.Id));
      }

      var product = GetProductSource(item.Product);

      // Only dish, modifier and goods products pass this check.
      if (!product.Type.In(ProductType.DISH, ProductType.MODIFIER, ProductType.GOODS))
      {
        throw new ConstraintViolationException("Unsupported product type \"{0}\" of past order item \"{1}\" ({2}). Only \"{3}\", \"{4}\", \"{5}\" and \"{6}\" product types allowed.", item.Product.Type, product.Name, product.Id, IxteMex.Api.Data.Assortment.ProductType.DISH, IxteMex.Api.Data.Assortment.ProductType.MODIFIER, IxteMex.Api.Data.Assortment.ProductType.GOODS, IxteMex.Api.Data.Assortment.ProductType.COMBO);
      }

      var size = item.ProductSize != null
               ? GetProductSizeSource(item.ProductSize)
               : null;

      // Runs only for modifiers and compares the two sizes with !=. The branches choose the
      // message by which side is null, so a modifier with no size is fine under a main dish with
      // no size.
      if (!item.IsMainDish && parent.Size != size)
      {
        if (size == null)
        {
          throw new ConstraintViolationException(string.Format("Modifier \"{0}\" ({1}) size is null but main dish \"{2}\" ({3}) size is \"{4}\" ({5}).", product.Name, product.Id, parent.Dish.Name, parent.Dish.Id, parent.Size.Name, parent.Size.Id));
        }
        if (parent.Size == null)
        {
          throw new ConstraintViolationException(string.Format("Modifier \"{0}\" ({1}) size is \"{2}\" ({3}) but main dish \"{4}\" ({5}) size is null.", product.Name, product.Id, size.Name, size.Id, parent.Dish.Name, parent.Dish.Id));
        }
        throw new ConstraintViolationException(string.Format("Modifier \"{0}\" ({1}) size is \"{2}\" ({3}) but to main dish \"{4}\" ({5}) size is \"{6}\" ({7}).", product.Name, product.Id, size.Name, size.Id, parent.Dish.Name, parent.Dish.Id, parent.Size.Name, parent.Size.Id));
      }

      if (product.CanSetMark())
      {
        throw new ConstraintViolationException("Product \"{0}\" ({1}) with mark therefore storno past order item is not supported.", product.Name, product.Id);
      }

      // Products for purchase are refused when a cheque would be printed on a non-virtual
      // register, and also when a write-off is requested.
      if (product.IsForPurchase)
      {
        if (!cashRegister.IsVirtual() && paymentType.PrintCheque)
        {
          throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore storno past order item on non-virtual cash register \"{2}\" is not supported.", product.Name, product.Id, cashRegister.FriendlyName);
        }

        if (withWriteoff)
        {
          throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore storno past order item with write off is not supported.", product.Name, product.Id);
        }
      }

      // Amount must lie in 0.001..999.999 with at most three decimals. For example, 1.2345 rounds
      // to 1.234 and leaves 0.0005, so it is rejected, while 1.234 leaves zero and passes.
      if (item.Amount < 0.001m)
      {
        throw new ArgumentOutOfRangeException("Amount", item.Amount, string.Format("Past order item amount {0} is too small, it cannot be less than {1}.", item.Amount, 0.001m));
      }

      if (item.Amount > 999.999m)
      {
        throw new ArgumentOutOfRangeException("Amount", item.Amount, string.Format("Past order item amount {0} is to large, it cannot be greater than {1}.", item.Amount, 999.999m));
      }

      if (item.Amount - Math.Round(item.Amount, 3) != decimal.Zero)
      {
        throw new ArgumentOutOfRangeException("Amount", item.Amount, string.Format("Past order item amount {0} has more than 3 decimal places.", item.Amount));
      }

      // The sum must already be rounded as the currency settings require, so any remainder after
      // rounding means it is rejected.
      if (item.SumWithDiscounts - CurrencyHelper.CurrencySpecificMoneyRound(item.SumWithDiscounts, false) != decimal.Zero)
      {
        throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Sum of the past order item \"{0}\" ({1}) doesn't fit for the currency settings.", product.Name, product.Id));
      }

      // Sign rule: an ordinary product's sum is zero or positive, and a product for purchase has a
      // sum of zero or less. Both are capped at the same size in either direction.
      if (!product.IsForPurchase)
      {
        if (item.SumWithDiscounts < decimal.Zero)
        {
          throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Sum of the past order item \"{0}\" ({1}) must be greater than or equal to zero.", product.Name, product.Id));
        }

        if (item.SumWithDiscounts > 9999999999999999999m)
        {
          throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Sum of the past order item \"{0}\" ({1}) cannot be greater than {2}.", product.Name, product.Id, 9999999999999999999m));
        }
      }
      else
      {
        if (item.SumWithDiscounts > decimal.Zero)
        {
          throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Past order item \"{0}\" ({1}) is for purchase therefore sum must be less than or equal to zero.", product.Name, product.Id));
        }

        if (item.SumWithDiscounts < -9999999999999999999m)
        {
          throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Past order item \"{0}\" ({1}) is for purchase therefore sum cannot be less than {2}.", product.Name, product.Id, -9999999999999999999m));
        }
      }

      // Unit price follows from the sum, for example 150 / 1.5 = 100. Amount is at least 0.001
      // here, so the division never gets a zero divisor.
      var price = item.SumWithDiscounts / item.Amount;

      var taxCategory = Services.PriceList.GetTaxCategory(product, size, orderType, taxationSystem);

      var productData = new ReturnProductData(product, size, price, item.Amount, item.SumWithDiscounts, taxCategory, item.IsMainDish ? null : parent, section);

      // These checks run after construction because the cooking place type and cooking place are
      // read from the built ReturnProductData. A product missing either one cannot be returned.
      if (productData.CookingPlaceType == null)
      {
        throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place type.", productData.Dish.Name, productData.Dish.Id);
      }

      if (productData.CookingPlace == null)
      {
        throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place.", productData.Dish.Name, productData.Dish.Id);
      }

      return productData;
    }

    /// <summary>
    /// Removal types that are not deleted and are valid for returning products. The query is
    /// deferred, so it runs again each time the result is enumerated.
    /// </summary>
    private static IEnumerable<IRemovalType> GetRemovalTypesToStornoPastOrderItems()
    {
      return from p in Services.ServerEntities.GetAllNotDeleted<IRemovalType>()
             where p.IsValidForReturnProducts()
             select p;
    }

    /// <summary>
    /// Payment types that are not deleted and can process a return without an order. Like the query
    /// above, it is deferred.
    /// </summary>
    private static IEnumerable<IPaymentType> GetPaymentTypesToStornoPastOrderItems()
    {
      return from p in Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
             where p.CanProcessReturnWithoutOrder()
             select p;
    }

    /// <summary>
    /// Taxation systems that the current group allows for returns without an order, converted to
    /// API values and copied into a list once.
    /// </summary>
    private static IReadOnlyList<IxteMex.Api.Data.Device.Tasks.TaxationSystem> GetTaxationSystemsToStornoPastOrderItems()
    {
      return
        ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder()
          .Select(ts => ts.ConvertToApi().Value).ToList();
    }
  }
}
