/*
 * Exposes product catalogue relations, authentication, user lookups and order listings to
 * V10Preview1 plugins through explicit IOperationServiceInternal members. Each member takes an API
 * object, resolves it to its cash-server counterpart through a Get*Source or TryGet*Source helper,
 * works on that entity, and maps results back with a Data.Projector. The Try variants return null
 * when the lookup yields null, while the Get variants use the result unchecked. The
 * authentication, user and order members also record a telemetry metric tagged with the API
 * version and the calling plugin's name and version. They tag their start and end trace lines with
 * a fresh operation Guid and do their work inside a PreventDisposing scope.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
    using Brarovo.Framework.Common.Log;
    using Telemetry = Brarovo.Telemetry;

    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region ЗАДАЧА #483515. exp() ОПЕРАЦИИ ДЛЯ МОДИФИКАТОРОВ СО СХЕМАМИ

        /// <summary>
        /// Resolves the product to its cash-server source and projects every modifier schema
        /// addition into an API params object, sharing one projector across the list. ToList forces
        /// the lazy Select to run here, so the end trace logs a built list and callers never see
        /// deferred work.
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.GetTemplatedModifiersParamsByProduct(IProduct product)
        {
            Log.Trace("Start method GetTemplatedModifiersParamsByProduct with " + product);
            // The argument is checked before any lookup, so a null product never reaches
            // GetProductSource.
            if (product == null) { throw new ArgumentNullException("product"); }

            // The result of GetProductSource is used without a null check, unlike the Try variant
            // below.
            var cashServerProduct = GetProductSource(product);
            var projector = new Data.Projector();
            var result = cashServerProduct.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();

            Log.Trace("End method GetTemplatedModifiersParamsByProduct with " + result);
            return result;
        }

        /// <summary>
        /// Same projection as the Get variant, but it returns null when the product cannot be
        /// resolved. A caller can therefore tell "not found" (null) apart from "no schemas" (an
        /// empty list).
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct(IProduct product)
        {
            Log.Trace("Start method TryGetTemplatedModifiersParamsByProduct with " + product);
            if (product == null) { throw new ArgumentNullException("product"); }

            var cashServerProduct = TryGetProductSource(product);
            if (cashServerProduct == null)
                return null;
            var projector = new Data.Projector();
            var result = cashServerProduct.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();

            Log.Trace("End method TryGetTemplatedModifiersParamsByProduct with " + result);
            return result;
        }

        #endregion ЗАДАЧА #483515. exp() ОПЕРАЦИИ ДЛЯ МОДИФИКАТОРОВ СО СХЕМАМИ

        /// <summary>
        /// Returns null when the group cannot be resolved. Otherwise it projects the resolved
        /// group's Parent with a one-off projector.
        /// </summary>
        IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(IProductGroup productGroup)
        {
            Log.Trace("Start method TryGetParentByProductGroup with " + productGroup);
            if (productGroup == null) { throw new ArgumentNullException("productGroup"); }

            var cashServerProductGroup = TryGetProductGroupSource(productGroup);
            if (cashServerProductGroup == null)
                return null;
            var result = new Data.Projector().CreateFrom(cashServerProductGroup.Parent);

            Log.Trace("End method GetParentByProductGroup with " + result);
            return result;
        }

        /// <summary>
        /// Lists the group's child products, drops deleted ones, and orders the rest by Position
        /// and then by Name. For example, children (Position 1, "B"), (1, "A") and (0, "C") come
        /// out as C, A, B.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(IProductGroup productGroup)
        {
            Log.Trace("Start method GetChildProductsByProductGroup with " + productGroup);
            if (productGroup == null) { throw new ArgumentNullException("productGroup"); }

            var cashServerProductGroup = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();
            // The deleted filter runs before sorting and projection, so deleted products are never
            // projected.
            var result = Services.Products.GetChildProducts(cashServerProductGroup)
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position).ThenBy(product => product.Name)
                .Select(e => projector.CreateFrom(e)).ToList();

            Log.Trace("End method GetChildProductsByProductGroup with " + result);
            return result;
        }

        /// <summary>
        /// Same query as GetChildProductsByProductGroup, but it returns null instead of a list when
        /// the group cannot be resolved.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
        {
            Log.Trace("Start method TryGetChildProductsByProductGroup with " + productGroup);
            if (productGroup == null) { throw new ArgumentNullException("productGroup"); }

            var cashServerProductGroup = TryGetProductGroupSource(productGroup);
            if (cashServerProductGroup == null)
                return null;
            var projector = new Data.Projector();
            var result = Services.Products.GetChildProducts(cashServerProductGroup)
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position).ThenBy(product => product.Name)
                .Select(e => projector.CreateFrom(e)).ToList();

            Log.Trace("End method TryGetChildProductsByProductGroup with " + result);
            return result;
        }

        /// <summary>
        /// Finds subgroups by scanning every non-deleted product group and keeping those whose
        /// Parent is the same object instance as the resolved group. The result is sorted by
        /// Position and then by Name.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            Log.Trace("Start method GetChildGroupsByProductGroup with " + productGroup);
            if (productGroup == null) { throw new ArgumentNullException("productGroup"); }

            var cashServerProductGroup = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();
            var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => ReferenceEquals(subGroup.Parent, cashServerProductGroup))
                .OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name)
                .Select(e => projector.CreateFrom(e)).ToList();

            Log.Trace("End method GetChildGroupsByProductGroup with " + result);
            return result;
        }

        /// <summary>
        /// Same subgroup scan as GetChildGroupsByProductGroup, but it returns null when the group
        /// cannot be resolved.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            Log.Trace("Start method TryGetChildGroupsByProductGroup with " + productGroup);
            if (productGroup == null) { throw new ArgumentNullException("productGroup"); }

            var cashServerProductGroup = TryGetProductGroupSource(productGroup);
            if (cashServerProductGroup == null)
                return null;
            var projector = new Data.Projector();
            var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => ReferenceEquals(subGroup.Parent, cashServerProductGroup))
                .OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name)
                .Select(e => projector.CreateFrom(e)).ToList();

            Log.Trace("End method TryGetChildGroupsByProductGroup with " + result);
            return result;
        }

        /// <summary>
        /// The metric is recorded before any other work, so every call is counted even if it fails
        /// later. The operation Guid ties this call's start and end trace lines together when
        /// several plugins call at once.
        /// </summary>
        IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials IOperationServiceInternal.GetDefaultCredentials()
        {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetDefaultCredentials",
                new Dictionary<string, object>{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", this.plugin.Name },
					{ "Plugin.version", this.plugin.Version },
				});

            Log.Trace($"Start method GetDefaultCredentials from plugin “{plugin.Name}” ({operationId})");
            // The private GetDefaultCredentials overload runs inside the PreventDisposing scope.
            // The using block ends that scope on both return and exception.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDefaultCredentials operation", plugin.Name);
                IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials result = GetDefaultCredentials();
                Log.Trace($"End method GetDefaultCredentials from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// The pin is written to the trace as *** so its value never reaches the log.
        /// </summary>
        IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
        {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("AuthenticateByPin",
                new Dictionary<string, object>{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", this.plugin.Name },
					{ "Plugin.version", this.plugin.Version },
				});

            Log.Trace($"Start method AuthenticateByPin from plugin “{plugin.Name}” with argument(s) pin=\"***\" ({operationId})");
            // The null check comes after the metric and the start trace, so a call rejected for a
            // null pin is still counted and logged.
            if (pin == null) { throw new ArgumentNullException("pin"); }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
                // Delegates to the private AuthenticateByPin overload, which takes the raw pin
                // string.
                IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials result = AuthenticateByPin(pin);
                Log.Trace($"End method AuthenticateByPin from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// The start trace reads user?.Id because it runs before the null check. A null user is
        /// logged with an empty id and then rejected.
        /// </summary>
        IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials IOperationServiceInternal.AuthenticateByUser(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser user, Guid clientId)
        {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("AuthenticateByUser",
                new Dictionary<string, object>{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", this.plugin.Name },
					{ "Plugin.version", this.plugin.Version },
				});

            Log.Trace($"Start method AuthenticateByUser from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" clientId=\"{clientId}\" ({operationId})");
            if (user == null) { throw new ArgumentNullException("user"); }
            // The API user is resolved to its cash-server user before the PreventDisposing scope
            // is entered. That is the object passed, along with clientId, to the private
            // AuthenticateByUser overload.
            var cashServerUser = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByUser operation", plugin.Name);
                IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials result = AuthenticateByUser(cashServerUser, clientId);
                Log.Trace($"End method AuthenticateByUser from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Resolves the credentials to a cash-server user with the private GetUser overload, then
        /// projects that user back into an API user.
        /// </summary>
        IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser IOperationServiceInternal.GetUser(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetUser",
                new Dictionary<string, object>{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", this.plugin.Name },
					{ "Plugin.version", this.plugin.Version },
				});

            Log.Trace($"Start method GetUser from plugin “{plugin.Name}” ({operationId})");
            if (credentials == null) { throw new ArgumentNullException("credentials"); }

            using (PreventDisposing())
            {
                // Here the lookup happens before the debug line, so a lookup that throws leaves no
                // "is calling" entry. The other members log that line before doing their work.
                Brarovo.CashServer.Services.Data.IUser cacheServerUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetUser operation", plugin.Name);
                IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser result = new Data.Projector().CreateFrom(cacheServerUser);
                Log.Trace($"End method GetUser from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Passes fromAllDepartments straight to the private GetUsers overload and projects each
        /// user with one shared projector.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser> IOperationServiceInternal.GetUsers(bool fromAllDepartments)
        {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetUsers",
                new Dictionary<string, object>{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", this.plugin.Name },
					{ "Plugin.version", this.plugin.Version },
				});

            Log.Trace($"Start method GetUsers from plugin “{plugin.Name}” with argument(s) fromAllDepartments=\"{fromAllDepartments}\" ({operationId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUsers operation", plugin.Name);
                var projector = new Data.Projector();
                var result = GetUsers(fromAllDepartments).Select(e => projector.CreateFrom(e)).ToList();
                // The end trace records only the item count, not the list contents.
                Log.Trace($"End method GetUsers from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// No null check guards user. The start trace tolerates null through user?.Id, and the
        /// value goes straight to GetUserSource.
        /// </summary>
        IxteMexApiV10Preview1::IxteMex.Api.Data.Users.UserFullName IOperationServiceInternal.GetUserFullName(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser user)
        {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetUserFullName",
                new Dictionary<string, object>{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", this.plugin.Name },
					{ "Plugin.version", this.plugin.Version },
				});

            Log.Trace($"Start method GetUserFullName from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({operationId})");
            var cashServerUser = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserFullName operation", plugin.Name);
                // Calls the private GetUserFullName overload, which takes the resolved cash-server
                // user rather than the API object.
                IxteMexApiV10Preview1::IxteMex.Api.Data.Users.UserFullName result = this.GetUserFullName(cashServerUser);
                Log.Trace($"End method GetUserFullName from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Both flags pass unchanged to the private GetOrders overload. Unlike the other members
        /// here, no "is calling" debug line is written.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
        {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetOrders",
                new Dictionary<string, object>{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", this.plugin.Name },
					{ "Plugin.version", this.plugin.Version },
				});

            Log.Trace($"Start method GetOrders from plugin “{plugin.Name}” with argument(s) includeDeleted=\"{includeDeleted}\" excludeDeliveryOrders=\"{excludeDeliveryOrders}\" ({operationId})");
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // One projector maps every order. ToList makes the projection run inside the
                // PreventDisposing scope, not after it ends.
                var result = GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetOrders from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Lists delivery orders, passing includeDeleted through to the private GetDeliveryOrders
        /// overload.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
        {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetDeliveryOrders",
                new Dictionary<string, object>{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", this.plugin.Name },
					{ "Plugin.version", this.plugin.Version },
				});

            Log.Trace($"Start method GetDeliveryOrders from plugin “{plugin.Name}” with argument(s) includeDeleted=\"{includeDeleted}\" ({operationId})");
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // The projector's result is cast to IDeliveryOrder. If a projected order did not
                // implement that interface, the cast would throw InvalidCastException while the
                // list is being built.
                var result = GetDeliveryOrders(includeDeleted).Select(e => (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder)projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetDeliveryOrders from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                return result;
            }
        }
    }
}
