/*
 * Checks requested stop-list amounts for products and sizes, reports which requests exceed what
 * the stop list still holds, and says whether the user may sell them anyway. The check first
 * rejects any amount outside the allowed range with an exception. It then compares each amount
 * with the stop-list balance and collects the positive shortfalls. The selling verdict comes from
 * those shortfalls and the user's menu-editing permission. A separate helper turns stop-list
 * changes made since a given revision into API objects.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System.Collections.Generic;
    using System.Linq;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
    using IxteMex.Api.V10Preview1.Data;

    internal sealed partial class OperationServiceInternal
    {
        /// <summary>
        /// Both bounds are inclusive, so 0.001 and 999.999 pass, while zero or a negative amount is
        /// rejected.
        /// </summary>
        private const decimal MinStopListAmount = 0.001m;
        private const decimal MaxStopListAmount = 999.999m;

        /// <summary>
        /// Only the first out-of-range entry, in the dictionary's enumeration order, is reported,
        /// even when several entries are invalid.
        /// </summary>
        private ProductsSellingRestrictions CheckStopListProductsSellingRestrictions(Brarovo.CashServer.Services.Data.IUser user, Dictionary<ProductAndSize, decimal> productsAndAmount)
        {
            // хотя бы одно значение не входит в границы разрешенных для ввода
            var invalidAmounts = productsAndAmount.Where(p => p.Value < MinStopListAmount || p.Value > MaxStopListAmount).ToList();
            if (invalidAmounts.Count > 0)
            {
                var productAmountPair = invalidAmounts[0];
                var product = this.GetProductSource(productAmountPair.Key.Product);
                // A key with a size gets a message that also names that size, so the size is
                // resolved only on this branch.
                if (productAmountPair.Key.ProductSize != null)
                {
                    var size = this.GetProductSizeSource(productAmountPair.Key.ProductSize);
                    throw new Exceptions.ConstraintViolationException(
                        "Invalid product '{0}' ({1}) amount '{2}' with size '{3}' ({4}). Amount must be between {5} and {6}.",
                        product.Name, product.Id, productAmountPair.Value, size.Name, size.Id, MinStopListAmount, MaxStopListAmount);

                }
                throw new Exceptions.ConstraintViolationException(
                    "Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
                    product.Name, product.Id, productAmountPair.Value, MinStopListAmount, MaxStopListAmount);
            }

            // режимы использования продажи в минус со стопа
            var productStates = productsAndAmount.Select(pair => new
            {
                productAndSize = pair.Key,
                overdraftCommon = pair.Value - Services.StopList.GetAmount(this.GetProductSource(pair.Key.Product), null),
                overdraftSized = pair.Key.ProductSize != null
                    ? pair.Value - Services.StopList.GetAmount(this.GetProductSource(pair.Key.Product), this.GetProductSizeSource(pair.Key.ProductSize))
                    : null
            }).ToList();

            // A shortfall is the requested amount minus the stop-list balance: 5 requested against
            // 3 left gives 2. A null balance makes the difference null, the > 0 test is then
            // false, and no entry is added.
            var overdrafts = new Dictionary<ProductAndSize, decimal>();
            foreach (var productState in productStates)
            {
                // A positive sized shortfall wins and is stored under the sized key. Otherwise the
                // product-wide shortfall is stored under a key with a null size. When several
                // sizes of one product fall back to that key, each writes the same entry and the
                // last one overwrites the rest.
                if (productState.overdraftSized > 0)
                    overdrafts[productState.productAndSize] = productState.overdraftSized.Value;
                else if (productState.overdraftCommon > 0)
                    overdrafts[new ProductAndSize(productState.productAndSize.Product,null)] = productState.overdraftCommon.Value;
            }
            return new ProductsSellingRestrictions(GetSellingPossibility(overdrafts, user), overdrafts );
        }

        /// <summary>
        /// An empty overdraft set gives Allowed whatever the user's rights. Otherwise a user
        /// without CAN_EDIT_MENU gets NeedPermission and any other user gets NeedConfirmation.
        /// </summary>
        private static ProductsSellingPossibility GetSellingPossibility(Dictionary<ProductAndSize, decimal> overdrafts, Brarovo.CashServer.Services.Data.IUser user)
        {
            if (overdrafts.Count == 0)
            {
                return ProductsSellingPossibility.Allowed;
            }
            if (!user.Allowed(Permission.CAN_EDIT_MENU))
            {
                return ProductsSellingPossibility.NeedPermission;
            }
            return ProductsSellingPossibility.NeedConfirmation;
        }

        /// <summary>
        /// One projector converts the keys of both dictionaries, and ToDictionary throws if two
        /// entries project to equal keys. Items without operation info get a null date, and
        /// RevisionTo is passed through unchanged.
        /// </summary>
        private static ChangedStopListItemsDto GetChangedStopListItems(int revisionFrom)
        {
            var changedStopListItems = Services.StopList.GetChangedStopListItems(revisionFrom);
            var projector = new Projector();
            return new ChangedStopListItemsDto(
                currentStopListItems: changedStopListItems.CurrentStopListItems.ToDictionary(o => new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize)),
                    o => new IxteMexApiV10Preview1::IxteMex.Api.Data.Common.ChangedStopListItem(o.Value.Amount, o.Value.OperationInfo?.Date, o.Value.Revision)),
                deletedStopListItems: changedStopListItems.DeletedStopListItems.ToDictionary(o => new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize)),
                    o => new IxteMexApiV10Preview1::IxteMex.Api.Data.Common.ChangedStopListItem(o.Value.Amount, o.Value.OperationInfo?.Date, o.Value.Revision)),
                revisionTo: changedStopListItems.RevisionTo);
        }
    }
}
