/*
 * Maps the plugin-facing API entities (users, roles, tables, restaurant sections, terminal groups,
 * terminals, conceptions) to server-side entities by their Id through
 * ServiceFactory.Instance.ServerEntities.TryGet, and checks ordered product amounts against the
 * stop list. Each Get* lookup throws EntityNotFoundException when TryGet returns null, while its
 * TryGet* twin hands that null back to the caller. Every lookup writes a Start and an End trace
 * line sharing a fresh Guid, but only when the Trace level is enabled. The stop-list check rejects
 * amounts outside a fixed range, then computes whole-product and per-size overdrafts from
 * Services.StopList and turns them into a selling verdict that depends on the user's CAN_EDIT_MENU
 * permission.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    /// <seealso cref="IxteMex.Api.Extensions.DisconnectableMarshalByRefObject" />
    /// <seealso cref="IxteMexApiV8::IxteMex.Api.IOperationServiceInternal" />
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Inclusive bounds for each amount passed to CheckStopListProductsSellingRestrictions:
        /// 0.001 and 999.999 pass, while 0.0005 or 1000 throw before any stop-list amount is read.
        /// </summary>
        private const decimal MinProductAmount = 0.001m;
        private const decimal MaxProductAmount = 999.999m;

        /// <summary>
        /// A missing size always counts as applicable; a given size applies only when its Scale
        /// equals the product's scale under ==, so a size on an unscaled product must itself have a
        /// null Scale.
        /// </summary>
        private static bool IsProductSizeInStopListApplicable(
            Brarovo.CashServer.Services.Data.IProduct product,
            Brarovo.CashServer.Services.Data.IProductSize productSize)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // Reached only after the null check, so the scale lookup always gets a product.
            var productScale = Services.Products.GetProductScale(product);
            // This branch covers a present size or an unscaled product; a null size on an unscaled
            // product compares null with null and yields true.
            if (productSize != null || productScale == null)
                return productSize?.Scale == productScale;

            return true;
        }

        private ProductsSellingRestrictions CheckStopListProductsSellingRestrictions(
            Brarovo.CashServer.Services.Data.IUser user,
            Dictionary<ProductAndSize, decimal> productsAndAmount)
        {
            // Collects every entry outside the range, but only the first in the dictionary's
            // enumeration order is reported in the exception.
            var wrongAmounts = productsAndAmount
                .Where(p => p.Value < MinProductAmount || p.Value > MaxProductAmount)
                .ToList();
            if (wrongAmounts.Count > 0)
            {
                var product = GetProductSource(wrongAmounts[0].Key.Product);
                // The message names the size as well when the offending entry carries one, so both
                // the product and size sources are resolved here.
                if (wrongAmounts[0].Key.ProductSize != null)
                {
                    var productSize = GetProductSizeSource(wrongAmounts[0].Key.ProductSize);
                    throw new ConstraintViolationException(
                        "Invalid product '{0}' ({1}) amount '{2}' with size '{3}' ({4}). Amount must be between {5} and {6}.",
                        product.Name, product.Id, wrongAmounts[0].Value, productSize.Name, productSize.Id, MinProductAmount, MaxProductAmount);
                }

                throw new ConstraintViolationException(
                    "Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
                    product.Name, product.Id, wrongAmounts[0].Value, MinProductAmount, MaxProductAmount);
            }

            // Per entry: overdraftCommon is the amount minus the stop-list remainder for the
            // product as a whole (size null), and overdraftSized is the amount minus the remainder
            // for that size; e.g. amount 3, whole remainder 5, size remainder 2 gives -2 and 1.
            var overdrafts = productsAndAmount
                .Select(pair => new
                {
                    productAndSize = pair.Key,
                    overdraftCommon = pair.Value -
                                      Services.StopList.GetAmount(GetProductSource(pair.Key.Product), null),
                    overdraftSized = pair.Key.ProductSize != null
                        ? pair.Value - Services.StopList.GetAmount(GetProductSource(pair.Key.Product),
                            GetProductSizeSource(pair.Key.ProductSize))
                        : null
                })
                .ToList();
            // Keys here are either the caller's product-and-size key or a new key with a null size
            // for whole-product overdrafts.
            var resultOverdrafts = new Dictionary<ProductAndSize, decimal>();
            foreach (var overdraft in overdrafts)
            {
                // The size overdraft wins over the whole-product one; a null difference, from a
                // missing size or a null remainder, compares false under the lifted > and counts
                // as no overdraft.
                if (overdraft.overdraftSized > 0)
                {
                    resultOverdrafts[overdraft.productAndSize] = overdraft.overdraftSized.Value;
                }
                else if (overdraft.overdraftCommon > 0)
                {
                    // Several sizes of one product overdrawing the whole-product remainder write
                    // the same null-size key, so the indexer keeps the last value instead of a
                    // sum: sizes at 3 and 4 against remainder 2 leave 2, not 1 plus 2.
                    resultOverdrafts[new ProductAndSize(overdraft.productAndSize.Product, null)] =
                        overdraft.overdraftCommon.Value;
                }
            }

            // The verdict and the overdraft map are returned together, so callers get both the
            // decision and the per-key excess amounts.
            return new ProductsSellingRestrictions(GetSellingPossibility(resultOverdrafts, user), resultOverdrafts);
        }

        /// <summary>
        /// Chooses the verdict from the overdraft map alone plus one permission check on the user.
        /// </summary>
        private static ProductsSellingPossibility GetSellingPossibility(
            Dictionary<ProductAndSize, decimal> overdrafts,
            Brarovo.CashServer.Services.Data.IUser user)
        {
            // An empty map means nothing exceeds the stop list; the count can never be negative,
            // so <= 0 acts as an emptiness test.
            if (overdrafts.Count <= 0)
                return ProductsSellingPossibility.Possible;

            // A user lacking CAN_EDIT_MENU is blocked for every product; a user holding it is
            // blocked only where the overdraft is complete, as named by
            // ImpossibleForCompleteOverdrafts.
            if (!user.Allowed(Permission.CAN_EDIT_MENU))
                return ProductsSellingPossibility.ImpossibleForAllProducts;

            return ProductsSellingPossibility.ImpossibleForCompleteOverdrafts;
        }

        /// <summary>
        /// Resolves the server user for an API user by Id and throws EntityNotFoundException,
        /// tagged with the API interface type, when the server has no such entity.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IUser GetUserSource(IUser user)
        {
            // The Trace level is checked once, so the Guid and both trace lines cost nothing when
            // tracing is off; the Guid ties the Start and End lines of one call together.
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace($"Start method GetUserSource from plugin “{plugin.Name}” with user=\"{user?.Id}\" ({guid})");

            // The argument check comes after the Start trace, which is why that line reads the Id
            // with ?. and logs an empty Id for a null user.
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The lookup uses only the Id; no other field of the API object is consulted.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id);
            if (result == null)
                throw new EntityNotFoundException(user.Id, typeof(IUser));

            if (isDebugEnabled)
                Log.Trace($"End method GetUserSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Same lookup as GetUserSource but returns null for an unknown Id; a null argument still
        /// throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IUser TryGetUserSource(IUser user)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace($"Start method TryGetUserSource from plugin “{plugin.Name}” with user=\"{user?.Id}\" ({guid})");

            if (user == null)
                throw new ArgumentNullException(nameof(user));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id);

            if (isDebugEnabled)
                Log.Trace($"End method TryGetUserSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Resolves the server role by Id and throws EntityNotFoundException with the API role type
        /// when the lookup returns null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRole GetRoleSource(IRole role)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace($"Start method GetRoleSource from plugin “{plugin.Name}” with role=\"{role?.Id}\" ({guid})");

            if (role == null)
                throw new ArgumentNullException(nameof(role));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(role.Id);
            if (result == null)
                throw new EntityNotFoundException(role.Id, typeof(IRole));

            if (isDebugEnabled)
                Log.Trace($"End method GetRoleSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Nullable twin of GetRoleSource: an unknown Id yields null, while a null role still
        /// throws ArgumentNullException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRole TryGetRoleSource(IRole role)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace($"Start method TryGetRoleSource from plugin “{plugin.Name}” with role=\"{role?.Id}\" ({guid})");

            if (role == null)
                throw new ArgumentNullException(nameof(role));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(role.Id);

            if (isDebugEnabled)
                Log.Trace($"End method TryGetRoleSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Resolves the server table by Id and throws EntityNotFoundException with the API table
        /// type when none exists.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITable GetTableSource(ITable table)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace($"Start method GetTableSource from plugin “{plugin.Name}” with table=\"{table?.Id}\" ({guid})");

            if (table == null)
                throw new ArgumentNullException(nameof(table));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id);
            if (result == null)
                throw new EntityNotFoundException(table.Id, typeof(ITable));

            if (isDebugEnabled)
                Log.Trace($"End method GetTableSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Nullable twin of GetTableSource; the End trace line prints the null result for an
        /// unknown Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITable TryGetTableSource(ITable table)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace($"Start method TryGetTableSource from plugin “{plugin.Name}” with table=\"{table?.Id}\" ({guid})");

            if (table == null)
                throw new ArgumentNullException(nameof(table));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id);

            if (isDebugEnabled)
                Log.Trace($"End method TryGetTableSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Resolves the server restaurant section by Id, throwing EntityNotFoundException with the
        /// API section type when it is absent.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRestaurantSection GetRestaurantSectionSource(IRestaurantSection restaurantSection)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace(
                    $"Start method GetRestaurantSectionSource from plugin “{plugin.Name}” with restaurantSection=\"{restaurantSection?.Id}\" ({guid})");

            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id);
            if (result == null)
                throw new EntityNotFoundException(restaurantSection.Id, typeof(IRestaurantSection));

            if (isDebugEnabled)
                Log.Trace($"End method GetRestaurantSectionSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Nullable twin of GetRestaurantSectionSource: returns whatever TryGet gives, null
        /// included, after rejecting a null argument.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRestaurantSection TryGetRestaurantSectionSource(IRestaurantSection restaurantSection)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace(
                    $"Start method TryGetRestaurantSectionSource from plugin “{plugin.Name}” with restaurantSection=\"{restaurantSection?.Id}\" ({guid})");

            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id);

            if (isDebugEnabled)
                Log.Trace($"End method TryGetRestaurantSectionSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Looks up a server IGroup rather than a same-named type, yet the not-found exception
        /// reports the API ITerminalsGroup type.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IGroup GetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace(
                    $"Start method GetTerminalsGroupSource from plugin “{plugin.Name}” with terminalsGroup=\"{terminalsGroup?.Id}\" ({guid})");

            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            // The terminal group's Id is used directly as the key for an IGroup entity.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id);
            if (result == null)
                throw new EntityNotFoundException(terminalsGroup.Id, typeof(ITerminalsGroup));

            if (isDebugEnabled)
                Log.Trace($"End method GetTerminalsGroupSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Nullable twin of GetTerminalsGroupSource: returns the server IGroup or null, throwing
        /// only for a null argument.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IGroup TryGetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace(
                    $"Start method TryGetTerminalsGroupSource from plugin “{plugin.Name}” with terminalsGroup=\"{terminalsGroup?.Id}\" ({guid})");

            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id);

            if (isDebugEnabled)
                Log.Trace($"End method TryGetTerminalsGroupSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Resolves the server terminal by Id and throws EntityNotFoundException with the API
        /// terminal type when the lookup fails.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITerminal GetTerminalSource(ITerminal terminal)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace($"Start method GetTerminalSource from plugin “{plugin.Name}” with terminal=\"{terminal?.Id}\" ({guid})");

            if (terminal == null)
                throw new ArgumentNullException(nameof(terminal));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(terminal.Id);
            if (result == null)
                throw new EntityNotFoundException(terminal.Id, typeof(ITerminal));

            if (isDebugEnabled)
                Log.Trace($"End method GetTerminalSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Nullable twin of GetTerminalSource; callers must handle a null result for an unknown
        /// terminal Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITerminal TryGetTerminalSource(ITerminal terminal)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace(
                    $"Start method TryGetTerminalSource from plugin “{plugin.Name}” with terminal=\"{terminal?.Id}\" ({guid})");

            if (terminal == null)
                throw new ArgumentNullException(nameof(terminal));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(terminal.Id);

            if (isDebugEnabled)
                Log.Trace($"End method TryGetTerminalSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }

        /// <summary>
        /// Resolves the server conception by Id and throws EntityNotFoundException with the API
        /// conception type when it is not found.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IConception GetConceptionSource(IConception conception)
        {
            var isDebugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = isDebugEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isDebugEnabled)
                Log.Trace(
                    $"Start method GetConceptionSource from plugin “{plugin.Name}” with conception=\"{conception?.Id}\" ({guid})");

            if (conception == null)
                throw new ArgumentNullException(nameof(conception));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id);
            if (result == null)
                throw new EntityNotFoundException(conception.Id, typeof(IConception));

            if (isDebugEnabled)
                Log.Trace($"End method GetConceptionSource from plugin “{plugin.Name}” with {result} ({guid})");
            return result;
        }
    }
}
