/*
 * Connects plugin-facing stop-list requests to the server's stop-list service, and resolves API
 * user and role references to server entities. Every write path rejects an empty batch, checks
 * CAN_EDIT_MENU and validates amounts where it sets one. It then gets server-side products and
 * sizes through GetProductSource/GetProductSizeSource, checks that each size fits its product's
 * scale, and makes one service call. Read paths project server stop-list entries back into API
 * objects through a new Projector. The selling check subtracts stop-list amounts from ordered
 * amounts and, from the resulting overdrafts and the user's permission, decides whether the sale
 * can go ahead.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.V9.Data;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.V9.Editors;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IRole = Brarovo.CashServer.Services.Data.IRole;
using ChangedStopListItem = IxteMexApiV9::IxteMex.Api.Data.Common.ChangedStopListItem;

namespace IxteMex.Api.V9
{
    /// <summary>
    /// Front API v9. Operation service.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Stop-list operations
        /// <summary>
        /// Keys use a null size for product-wide entries; each value pairs the remaining amount
        /// with the date of the last operation, or null when the entry has no operation info. If
        /// two entries project to the same key, ToDictionary throws ArgumentException.
        /// </summary>
        private static Dictionary<ProductAndSize, (decimal RemainingAmount, DateTime? ChangingDate)> GetStopListProductsRemainingAmounts()
        {
            var dataProjector = new Projector();
            return Services.StopList.GetStopList().ToDictionary(
                x => new ProductAndSize(dataProjector.CreateFrom(x.Key.Product), x.Key.ProductSize == null ? null : dataProjector.CreateFrom(x.Key.ProductSize)),
                x => (RemainingAmount: x.Value.Amount, ChangingDate: x.Value.OperationInfo?.Date));
        }

        /// <summary>
        /// The third argument is fixed at 1, so the query is made with that amount however many
        /// units the caller means to sell.
        /// </summary>
        private static bool IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
        {
            return Services.StopList.IsInStopList(product, productSize, 1);
        }

        /// <summary>
        /// The permission check comes first, so a user without CAN_EDIT_MENU gets an exception
        /// before anything is logged or cleared.
        /// </summary>
        private static void ClearStopList(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);
            Log.Info($"Clearing stop list via Plugin API. User: '{user.Name}' ({user.Id})");
            Services.StopList.ClearStopList(true);
        }

        /// <summary>
        /// Unlike the add and set paths, this makes no size applicability check before removal.
        /// </summary>
        private static void RemoveProductFromStopList(IUser user, IProduct product, IProductSize productSize)
        {
            EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);
            Log.Info($"Removing product from stop list via Plugin API. User: '{user.Name}' ({user.Id})");
            Services.StopList.RemoveProductFromStopList(product, productSize, true);
        }

        /// <summary>
        /// The empty check runs before the permission check, so an empty request reports the
        /// argument error even for an unauthorized user.
        /// </summary>
        private void RemoveProductsFromStopList(IUser user, IReadOnlyList<(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct Product, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize ProductSize)> productsWithSizes)
        {
            if (productsWithSizes.IsEmpty())
            {
                throw new ArgumentException($"{nameof(productsWithSizes)} cannot be empty.");
            }

            EditSessionWriter.CheckPermission(user, "remove products from stop list", Permission.CAN_EDIT_MENU);
            // A null size stays null, which targets the product-wide entry; ToList makes the
            // logged Count and the service call work on the same resolved items.
            var itemsToStore = productsWithSizes.Select(pws => (GetProductSource(pws.Product), pws.ProductSize == null ? null : GetProductSizeSource(pws.ProductSize))).ToList();
            Log.Info($"Removing {itemsToStore.Count} product(s) from stop list via Plugin API. User: '{user.Name}' ({user.Id})");
            Services.StopList.RemoveProductsFromStopList(itemsToStore);
        }

        /// <summary>
        /// The amount is validated before permission, so an out-of-range amount fails before the
        /// user's rights are looked at.
        /// </summary>
        private static void SetStopListProductRemainingAmount(IUser user, IProduct product, IProductSize productSize, decimal amount)
        {
            EditSessionWriter.CheckProductAmount(amount);
            EditSessionWriter.CheckPermission(user, "set stop list product remaining amount", Permission.CAN_EDIT_MENU);
            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }

            Services.StopList.SetProductAmount(product, amount, user, productSize);
        }

        /// <summary>
        /// Runs in three phases: per-item amount checks, resolution with size applicability checks,
        /// then one SetProductsAmounts call. Any failure throws before the service call, so no item
        /// of the batch is stored by this method.
        /// </summary>
        private void SetStopListProductsRemainingAmounts(IUser user, IReadOnlyList<(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct Product, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize ProductSize, decimal RemainingAmount)> stopListItems)
        {
            if (stopListItems.IsEmpty())
            {
                throw new ArgumentException($"{nameof(stopListItems)} cannot be empty.");
            }

            EditSessionWriter.CheckPermission(user, "set stop list products remaining amounts", Permission.CAN_EDIT_MENU);
            foreach (var stopListItem in stopListItems)
            {
                EditSessionWriter.CheckProductAmount(stopListItem.RemainingAmount);
            }

            var itemsToStore = stopListItems.Select(psa => (GetProductSource(psa.Product), psa.ProductSize == null ? null : GetProductSizeSource(psa.ProductSize), psa.RemainingAmount)).ToList();
            foreach (var itemToStore in itemsToStore) // NB: separate loop to perform all checks before actual work is started.
            {
                if (!IsProductSizeInStopListApplicable(itemToStore.Item1, itemToStore.Item2))
                {
                    throw new ArgumentException($"Product size '{itemToStore.Item2?.Name}' not applicable to product '{itemToStore.Item1.Name}'");
                }
            }

            Services.StopList.SetProductsAmounts(itemsToStore, user);
        }

        /// <summary>
        /// Adding is expressed as setting a remaining amount of 0 through the same SetProductAmount
        /// call the set path uses; no amount check is needed for that fixed value.
        /// </summary>
        private static void AddProductToStopList(IUser user, IProduct product, IProductSize productSize)
        {
            EditSessionWriter.CheckPermission(user, "add product to stop list", Permission.CAN_EDIT_MENU);
            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }

            Services.StopList.SetProductAmount(product, 0, user, productSize);
        }

        private void AddProductsToStopList(IUser user, IReadOnlyList<(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct Product, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize ProductSize)> stopListItems)
        {
            if (stopListItems.IsEmpty())
            {
                throw new ArgumentException($"{nameof(stopListItems)} cannot be empty.");
            }

            EditSessionWriter.CheckPermission(user, "add products to stop list", Permission.CAN_EDIT_MENU);
            // The decimal literal 0m gives each tuple the same shape as in
            // SetStopListProductsRemainingAmounts, so both go through SetProductsAmounts.
            var itemsToStore = stopListItems.Select(psa => (GetProductSource(psa.Product), psa.ProductSize == null ? null : GetProductSizeSource(psa.ProductSize), 0m)).ToList();
            foreach (var itemToStore in itemsToStore) // NB: separate loop to perform all checks before actual work is started.
            {
                if (!IsProductSizeInStopListApplicable(itemToStore.Item1, itemToStore.Item2))
                {
                    throw new ArgumentException($"Product size '{itemToStore.Item2?.Name}' not applicable to product '{itemToStore.Item1.Name}'");
                }
            }

            Services.StopList.SetProductsAmounts(itemsToStore, user);
        }

        /// <summary>
        /// Returns false only when a size is given whose Scale differs from the product's scale. A
        /// null size is accepted for any product, scaled or not, and a size with a null Scale is
        /// accepted for a product with no scale.
        /// </summary>
        private static bool IsProductSizeInStopListApplicable(IProduct product, IProductSize productSize)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            var scale = Services.Products.GetProductScale(product);
            // Trace: size null and scale set goes to the else branch and gives true; size null and
            // scale null compares null with null and gives true; size set compares its Scale with
            // the product's scale.
            return productSize != null || scale == null ? productSize?.Scale == scale : true;
        }

        /// <summary>
        /// Checks product stop list selling restrictions.
        /// </summary>
        /// <param name="user">User.</param>
        /// <param name="productsAndAmount">Product positions info.</param>
        /// <returns>Restrictions details for each product.</returns>
        private ProductsSellingRestrictions CheckStopListProductsSellingRestrictions(IUser user, Dictionary<ProductAndSize, decimal> productsAndAmount)
        {
            // The accepted range is inclusive: 0.001 and 999.999 pass, 0.0005 and 1000 are
            // rejected.
            var invalidProducts = productsAndAmount
                .Where(p =>
                {
                    var amount = p.Value;
                    return amount < 0.001m || amount > 999.999m;
                })
                .ToList();
            if (invalidProducts.Count > 0)
            {
                // Only the first invalid entry in dictionary enumeration order is reported; the
                // rest are not named in the exception.
                var productAndWrongAmount = invalidProducts.Select(x => (x.Key, x.Value)).First();
                var product = GetProductSource(productAndWrongAmount.Key.Product);

                if (productAndWrongAmount.Key.ProductSize != null)
                {
                    var size = GetProductSizeSource(productAndWrongAmount.Key.ProductSize);
                    throw new ConstraintViolationException(
                        @"Invalid product '{0}' ({1}) amount '{2}' with size '{3}' ({4}). Amount must be between {5} and {6}.",
                        product.Name, product.Id, productAndWrongAmount.Value, size.Name, size.Id, 0.001m, 999.999m);
                }

                throw new ConstraintViolationException(
                    @"Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
                    product.Name, product.Id, productAndWrongAmount.Value, 0.001m, 999.999m);
            }

            // Each entry gets two overdrafts, each being the ordered amount minus a stop-list
            // amount. The common one uses the product-wide amount. The sized one uses that size's
            // amount and is only computed when the key has a size. Each is null when GetAmount
            // returns null. Example: order 3, product-wide amount 1, sized amount 5 gives common 2
            // and sized -2.
            var productsAmountsInStopList = productsAndAmount
                .Select(pair =>
                {
                    var productAndSize = pair.Key;
                    decimal orderAmount = pair.Value;

                    decimal? overdraft = Services.StopList.GetAmount(GetProductSource(pair.Key.Product), null);
                    var overdraftCommon = overdraft == null ? (decimal?)null : orderAmount - overdraft.Value;

                    decimal? overdraftSized;
                    if (pair.Key.ProductSize != null)
                    {
                        orderAmount = pair.Value;
                        overdraft = Services.StopList.GetAmount(GetProductSource(pair.Key.Product), GetProductSizeSource(pair.Key.ProductSize));

                        overdraftSized = overdraft == null ? (decimal?)null : orderAmount - overdraft.Value;
                    }
                    else
                    {
                        overdraftSized = null;
                    }

                    return (productAndSize, overdraftCommon, overdraftSized);
                })
                .ToList();

            // Result:
            var overdrafts = new Dictionary<ProductAndSize, decimal>();

            // A null overdraft compared with 0 is false, so entries without a stop-list amount add
            // nothing. A positive sized overdraft wins; otherwise a positive common one is stored
            // under the product-only key. In the example above, sized -2 is skipped and
            // overdrafts[(product, null)] = 2. Several sizes of one product share that key, so the
            // last one written stays.
            foreach (var productAmountAndOverdrafts in productsAmountsInStopList)
            {
                if (productAmountAndOverdrafts.overdraftSized > 0)
                {
                    overdrafts[productAmountAndOverdrafts.productAndSize] = productAmountAndOverdrafts.overdraftSized.Value;
                }
                else if (productAmountAndOverdrafts.overdraftCommon > 0)
                {
                    overdrafts[new ProductAndSize(productAmountAndOverdrafts.productAndSize.Product, null)] = productAmountAndOverdrafts.overdraftCommon.Value;
                }
            }

            return new ProductsSellingRestrictions(GetSellingPossibility(overdrafts, user), overdrafts);
        }

        /// <summary>
        /// With no overdrafts any user can sell; otherwise users with CAN_EDIT_MENU get
        /// CanSellWithAutoFix and all others get CanNotSell.
        /// </summary>
        private static ProductsSellingPossibility GetSellingPossibility(Dictionary<ProductAndSize, decimal> overdrafts, IUser user)
        {
            if (overdrafts.Count <= 0) // There are no overdrafts.
            {
                return ProductsSellingPossibility.CanSell;
            }
            return user.Allowed(Permission.CAN_EDIT_MENU) ? ProductsSellingPossibility.CanSellWithAutoFix : ProductsSellingPossibility.CanNotSell;
        }

        /// <summary>
        /// Returns entries changed since revisionFrom, split into current and deleted ones, each
        /// carrying its amount, last operation date and own revision, together with the service's
        /// RevisionTo. Unlike the snapshot read, ProductSize is passed to CreateFrom without a null
        /// check.
        /// </summary>
        private static ChangedStopListItemsDto GetChangedStopListItems(int revisionFrom)
        {
            var serviceResult = Services.StopList.GetChangedStopListItems(revisionFrom);
            var dataProjector = new Projector();
            return new ChangedStopListItemsDto(
                currentChangedStopListItems: serviceResult.CurrentStopListItems.ToDictionary(
                    o => new ProductAndSize(dataProjector.CreateFrom(o.Key.Product), dataProjector.CreateFrom(o.Key.ProductSize)),
                    o => new ChangedStopListItem(o.Value.Amount, o.Value.OperationInfo?.Date, o.Value.Revision)),
                deletedChangedStopListItems: serviceResult.DeletedStopListItems.ToDictionary(
                    o => new ProductAndSize(dataProjector.CreateFrom(o.Key.Product), dataProjector.CreateFrom(o.Key.ProductSize)),
                    o => new ChangedStopListItem(o.Value.Amount, o.Value.OperationInfo?.Date, o.Value.Revision)),
                revisionTo: serviceResult.RevisionTo);
        }
        #endregion Stop-list operations

        #region Helpers

        #region GetUser

        /// <summary>
        /// Resolves the server user by Id from ServerEntities. A null argument throws
        /// ArgumentNullException, and a missing entity throws EntityNotFoundException naming the
        /// API user type. Trace lines are labelled with GetUser's name.
        /// </summary>
        internal IUser GetUserSource(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user)
        {
            Log.Trace($"Start method {nameof(GetUser)} with {user}");
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            IUser result = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id) ?? throw new EntityNotFoundException(user.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Security.IUser));
            Log.Trace($"End method {nameof(GetUser)} with {result}");
            return result;
        }

        /// <summary>
        /// Uses the same lookup as GetUserSource, but returns null for an unknown Id instead of
        /// throwing; a null argument still throws.
        /// </summary>
        internal IUser TryGetUserSource(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user)
        {
            Log.Trace($"Start method {nameof(TryGetUser)} with {user}");
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id);

            Log.Trace($"End method {nameof(TryGetUser)} with {result}");
            return result;
        }

        #endregion GetUser

        #region GetRole

        /// <summary>
        /// Works like GetUserSource for roles: a missing Id throws EntityNotFoundException naming
        /// the API role type, and trace lines carry GetRole's name.
        /// </summary>
        internal IRole GetRoleSource(IxteMexApiV9::IxteMex.Api.Data.Security.IRole role)
        {
            Log.Trace($"Start method {nameof(GetRole)} with {role}");
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }
            IRole result = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id) ?? throw new EntityNotFoundException(role.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Security.IRole));
            Log.Trace($"End method {nameof(GetRole)} with {result}");
            return result;
        }

        /// <summary>
        /// Returns null for an unknown role Id; only a null argument throws.
        /// </summary>
        internal IRole TryGetRoleSource(IxteMexApiV9::IxteMex.Api.Data.Security.IRole role)
        {
            Log.Trace($"Start method {nameof(TryGetRole)} with {role}");
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id);

            Log.Trace($"End method {nameof(TryGetRole)} with {result}");
            return result;
        }

        #endregion GetRole

        #endregion Helpers
    }
}
