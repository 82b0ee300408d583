/*
 * Runs stop-list operations for API callers and maps API-side entities to their server-side
 * counterparts. Adding products converts each pair to server sources, checks that each size fits
 * its product's scale, and then writes a zero amount for every pair through the stop-list service.
 * Selling checks first validate each requested amount and then subtract the stop list's remaining
 * amounts to find overdrafts. The user's permission then decides whether the sale is possible. The
 * Get*Source methods look up a server entity by the API entity's Id and throw when it is absent,
 * while the TryGet*Source methods return whatever the lookup yields.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using log4net.Core;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.OperationServices;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Data.View;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Editors;
using Brarovo.Data;
using Brarovo.Framework.EntityObjectsSynchronization;
using Brarovo.Framework.EntityObjectsSynchronization.DataExchange;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Communications.Sync;
using Brarovo.Framework.SyncUtils;
using IRole = Brarovo.CashServer.Services.Data.IRole;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IProduct = IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct;
using IProductSize = IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize;
using ITable = Brarovo.CashServer.Services.Data.ITable;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using ChangedStopListItem = IxteMexApiV10::IxteMex.Api.Data.Common.ChangedStopListItem;

// Suppression warnings
#pragma warning disable 1591

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Puts every given product, or product size, on the stop list with amount zero, as a
        /// single call to the stop-list service.
        /// </summary>
        private void AddProductsToStopList(IUser user, IReadOnlyList<(IProduct product, IProductSize productSize)> stopListItems)
        {
            // An empty list is rejected before the permission check, so it fails with
            // ArgumentException even for a user without menu rights.
            if (stopListItems.IsEmpty())
            {
                throw new ArgumentException($"{nameof(stopListItems)} cannot be empty.");
            }

            // The permission check comes before any conversion or validation, so an unauthorised
            // user never reaches the source lookups.
            EditSessionWriter.CheckPermission(user, "add products to stop list", Permission.CAN_EDIT_MENU);
            // A null size stays null, and the tuple then refers to the product as a whole. Every
            // tuple carries amount zero.
            var stopListItemsSource = stopListItems.Select(psa => (GetProductSource(psa.product), psa.productSize != null ? GetProductSizeSource(psa.productSize) : null, amount: decimal.Zero))
                .ToList();

            // All pairs are validated before the single write below, so one bad pair stops the
            // whole batch and nothing is written.
            foreach (var item in stopListItemsSource)
            {
                if (!IsProductSizeInStopListApplicable(item.Item1, item.Item2))
                {
                    throw new ArgumentException($"Product size '{item.Item2?.Name}' not applicable to product '{item.Item1.Name}'");
                }
            }

            // Only reached when every pair passed the applicability check.
            Services.StopList.SetProductsAmounts(stopListItemsSource, user);
        }

        /// <summary>
        /// Returns false only when a size is given and its Scale differs from the product's scale;
        /// this includes a size given for a product with no scale. With no size, the result is
        /// always true. For example, with size null and scale null, the first branch runs and
        /// compares null with null, giving true.
        /// </summary>
        private static bool IsProductSizeInStopListApplicable(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize)
        {
            // Null product is rejected here; a null size is a valid input meaning the product
            // without a size.
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var productScale = Services.Products.GetProductScale(product);
            return productSize != null || productScale == null
                ? productSize?.Scale == productScale
                : true;
        }

        /// <summary>
        /// Validates each requested amount, works out how far each request goes past the stop
        /// list's remaining amount, and pairs the result with a selling verdict for the user.
        /// </summary>
        private ProductsSellingRestrictions CheckStopListProductsSellingRestrictions(IUser user, Dictionary<ProductAndSize, decimal> productsAndAmount)
        {
            // Amounts must lie in [0.001, 999.999], inclusive at both ends, so 0 and 1000 are
            // rejected while 0.001 passes.
            var invalidAmount = productsAndAmount
                .Where(p => p.Value < 0.001m || p.Value > 999.999m)
                .ToList();

            // Only the first out-of-range entry is reported. The message includes the size only
            // when the request has one.
            if (invalidAmount.Count > 0)
            {
                var productSource = GetProductSource(invalidAmount[0].Key.Product);
                if (invalidAmount[0].Key.ProductSize != null)
                {
                    var productSizeSource = GetProductSizeSource(invalidAmount[0].Key.ProductSize);
                    throw new ConstraintViolationException(
                        "Invalid product '{0}' ({1}) amount '{2}' with size '{3}' ({4}). Amount must be between {5} and {6}.",
                        productSource.Name,
                        productSource.Id,
                        invalidAmount[0].Value,
                        productSizeSource.Name,
                        productSizeSource.Id,
                        0.001m,
                        999.999m);
                }
                else
                {
                    throw new ConstraintViolationException(
                        "Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
                        productSource.Name,
                        productSource.Id,
                        invalidAmount[0].Value,
                        0.001m,
                        999.999m);
                }
            }

            // Amounts are already known to be in range here, so every entry gets its overdraft
            // figures.
            var overdrafts = productsAndAmount
                .Select(pair =>
                {
                    var productAndSize = pair.Key;
                    var amount = pair.Value;
                    // overdraftSized subtracts the remaining amount stored for the product with no
                    // size. If the service returns null, the difference is null, and a null never
                    // counts as an overdraft below.
                    var overdraftSized = amount - Services.StopList.GetAmount(GetProductSource(pair.Key.Product), null);

                    // overdraftCommon is computed only for requests that carry a size, using the
                    // remaining amount stored for that exact product and size. It is null
                    // otherwise.
                    var overdraftCommon = pair.Key.ProductSize != null
                        ? amount - Services.StopList.GetAmount(GetProductSource(pair.Key.Product), GetProductSizeSource(pair.Key.ProductSize))
                        : null;

                    return new
                    {
                        productAndSize,
                        overdraftSized,
                        overdraftCommon
                    };
                })
                .ToList();

            // Holds only the entries that go past the stop list, keyed either by the original
            // request or by the product with no size.
            var resultDictionary = new Dictionary<ProductAndSize, decimal>();

            foreach (var item in overdrafts)
            {
                // Example: request 5 with a no-size remaining amount of 3 gives overdraftSized 2,
                // stored under the original key. With a no-size remainder of 10 but a sized
                // remainder of 4, overdraftSized is -5 and overdraftCommon is 1, so the next
                // branch runs.
                if (item.overdraftSized > 0) //restrict by sized
                {
                    resultDictionary[item.productAndSize] = item.overdraftSized.Value;
                }
                else if (item.overdraftCommon > 0) //restrict by any size 
                {
                    // The indexer overwrites, so when several sizes of one product reach this
                    // branch, the last one processed sets the value for that product's no-size
                    // key.
                    resultDictionary[new ProductAndSize(item.productAndSize.Product, null)] = item.overdraftCommon.Value;
                }
            }

            // An empty result means no request went past the stop list.
            var possibility = GetSellingPossibility(resultDictionary, user);
            return new ProductsSellingRestrictions(possibility, resultDictionary);
        }

        /// <summary>
        /// Maps overdrafts to a verdict. No overdraft means Possible. Otherwise, holders of
        /// CAN_EDIT_MENU may proceed after confirmation, and everyone else is refused.
        /// </summary>
        private static ProductsSellingPossibility GetSellingPossibility(Dictionary<ProductAndSize, decimal> overdrafts, IUser user)
        {
            if (overdrafts.Count <= 0)
                return ProductsSellingPossibility.Possible;

            return user.Allowed(Permission.CAN_EDIT_MENU) 
                ? ProductsSellingPossibility.NeedsConfirmation 
                : ProductsSellingPossibility.NotAllowedToMakeOperation;
        }

        /// <summary>
        /// Builds a DTO of stop-list entries that are current and entries that were deleted since
        /// revisionFrom. It also carries the revision that the service reports as the end point.
        /// </summary>
        private static ChangedStopListItemsDto GetChangedStopListItems(int revisionFrom)
        {
            var changedStopListItems = Services.StopList.GetChangedStopListItems(revisionFrom);

            Projector projector = new Projector();
            // Copies amount and revision as they are; the date is null when the change has no
            // operation info.
            ChangedStopListItem ConvertItem(KeyValuePair<Brarovo.CashServer.Services.Data.FrontBalancesKey, Brarovo.CashServer.Services.Data.ChangedStopListItem> o) => new ChangedStopListItem(o.Value.Amount, o.Value.OperationInfo?.Date, o.Value.Revision);

            // Each server key's product and size are projected into API objects to form the
            // ProductAndSize key. ToDictionary throws if two entries project to equal keys.
            return new ChangedStopListItemsDto(
                changedStopListItems.CurrentStopListItems.ToDictionary(o =>
                    new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize)), ConvertItem),
                changedStopListItems.DeletedStopListItems.ToDictionary(o =>
                    new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize)), ConvertItem)
                , changedStopListItems.RevisionTo);
        }

        /// <summary>
        /// Resolves the server user for an API user by Id and throws EntityNotFoundException when
        /// none exists.
        /// </summary>
        internal IUser GetUserSource(IxteMexApiV10::IxteMex.Api.Data.Security.IUser user) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // The GUID is created only when trace logging is on, and it ties the start and end
            // trace lines of one call together.
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method GetUserSource from plugin “{plugin.Name}” with user=\"{user?.Id}\" ({guid})");
            // The null check comes after the start trace, which is why that trace uses the
            // null-conditional Id.
            if(user == null)
                throw new ArgumentNullException(nameof(user));
            // The lookup result is returned as is, and a missing entity becomes an exception
            // naming the API type.
            IUser returnValue = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id) ?? throw new EntityNotFoundException(user.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Security.IUser));
            if (isTraceEnabled)
                Log.Trace($"End method GetUserSource from plugin “{plugin.Name}” with {returnValue} ({guid})");
            return returnValue;
        }
        /// <summary>
        /// Same lookup as GetUserSource, but a missing user is passed back instead of raising
        /// EntityNotFoundException; a null argument still throws.
        /// </summary>
        internal IUser TryGetUserSource(IxteMexApiV10::IxteMex.Api.Data.Security.IUser user) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method TryGetUserSource from plugin “{plugin.Name}” with user=\"{user?.Id}\" ({guid})");
            if(user == null)
                throw new ArgumentNullException(nameof(user));
            // The caller must handle whatever TryGet returns when no user matches the Id.
            var returnValue = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id);
            if (isTraceEnabled)
                Log.Trace($"End method TryGetUserSource from plugin “{plugin.Name}” with {returnValue} ({guid})");
            return returnValue;
        }
        /// <summary>
        /// Resolves the server role for an API role by Id and throws EntityNotFoundException when
        /// none exists.
        /// </summary>
        internal IRole GetRoleSource(IxteMexApiV10::IxteMex.Api.Data.Security.IRole role) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method GetRoleSource from plugin “{plugin.Name}” with role=\"{role?.Id}\" ({guid})");
            if(role == null)
                throw new ArgumentNullException(nameof(role));
            IRole returnValue = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id) ?? throw new EntityNotFoundException(role.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Security.IRole));
            if (isTraceEnabled)
                Log.Trace($"End method GetRoleSource from plugin “{plugin.Name}” with {returnValue} ({guid})");
            return returnValue;
        }
        /// <summary>
        /// Role lookup that passes back whatever TryGet returns for an unknown Id instead of
        /// throwing; a null argument still throws.
        /// </summary>
        internal IRole TryGetRoleSource(IxteMexApiV10::IxteMex.Api.Data.Security.IRole role) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method TryGetRoleSource from plugin “{plugin.Name}” with role=\"{role?.Id}\" ({guid})");
            if(role == null)
                throw new ArgumentNullException(nameof(role));
            var returnValue = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id);
            if (isTraceEnabled)
                Log.Trace($"End method TryGetRoleSource from plugin “{plugin.Name}” with {returnValue} ({guid})");
            return returnValue;
        }
        /// <summary>
        /// Resolves the server table for an API table by Id and throws EntityNotFoundException when
        /// none exists.
        /// </summary>
        internal ITable GetTableSource(IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.ITable table) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method GetTableSource from plugin “{plugin.Name}” with table=\"{table?.Id}\" ({guid})");
            if(table == null)
                throw new ArgumentNullException(nameof(table));
            ITable returnValue = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id) ?? throw new EntityNotFoundException(table.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.ITable));
            if (isTraceEnabled)
                Log.Trace($"End method GetTableSource from plugin “{plugin.Name}” with {returnValue} ({guid})");
            return returnValue;
        }
        /// <summary>
        /// Table lookup that passes back whatever TryGet returns for an unknown Id instead of
        /// throwing; a null argument still throws.
        /// </summary>
        internal ITable TryGetTableSource(IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.ITable table) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method TryGetTableSource from plugin “{plugin.Name}” with table=\"{table?.Id}\" ({guid})");
            if(table == null)
                throw new ArgumentNullException(nameof(table));
            var returnValue = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id);
            if (isTraceEnabled)
                Log.Trace($"End method TryGetTableSource from plugin “{plugin.Name}” with {returnValue} ({guid})");
            return returnValue;
        }
        /// <summary>
        /// Resolves the server restaurant section for an API section by Id and throws
        /// EntityNotFoundException when none exists.
        /// </summary>
        internal IRestaurantSection GetRestaurantSectionSource(IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method GetRestaurantSectionSource from plugin “{plugin.Name}” with restaurantSection=\"{restaurantSection?.Id}\" ({guid})");
            if(restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));
            IRestaurantSection returnValue = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id) ?? throw new EntityNotFoundException(restaurantSection.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
            if (isTraceEnabled)
                Log.Trace($"End method GetRestaurantSectionSource from plugin “{plugin.Name}” with {returnValue} ({guid})");
            return returnValue;
        }
        /// <summary>
        /// Section lookup that passes back whatever TryGet returns for an unknown Id instead of
        /// throwing; a null argument still throws.
        /// </summary>
        internal IRestaurantSection TryGetRestaurantSectionSource(IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method TryGetRestaurantSectionSource from plugin “{plugin.Name}” with restaurantSection=\"{restaurantSection?.Id}\" ({guid})");
            if(restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));
            var returnValue = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id);
            if (isTraceEnabled)
                Log.Trace($"End method TryGetRestaurantSectionSource from plugin “{plugin.Name}” with {returnValue} ({guid})");
            return returnValue;
        }
        /// <summary>
        /// Resolves an API terminals group to the server IGroup with the same Id, with the same
        /// trace and exception pattern as the other Get methods.
        /// </summary>
        internal IGroup GetTerminalsGroupSource(IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method GetTerminalsGroupSource from plugin “{plugin.Name}” with terminalsGroup=\"{terminalsGroup?.Id}\" ({guid})");
            if(terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));
            // The exception names the API terminals-group type, not IGroup, so the error speaks in
            // terms the caller passed in.
            IGroup returnValue = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id) ?? throw new EntityNotFoundException(terminalsGroup.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminalsGroup));
            if (isTraceEnabled)
                Log.Trace($"End method GetTerminalsGroupSource from plugin “{plugin.Name}” with {returnValue} ({guid})");
            return returnValue;
        }
    }

}
