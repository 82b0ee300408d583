extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Diagnostics;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Users;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Telemetry;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    using ILog = log4net.ILog;
    using IProduct = IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct;
    using IProductGroup = IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductGroup;
    using IUser = IxteMexApiV9::IxteMex.Api.Data.Security.IUser;
    using IUserServiceSource = Brarovo.CashServer.Services.Data.IUser;
    using IOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder;
    using 
        IOrderSource = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
    using IDeliveryOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = DiagnosticCaption.FilledByAutogenerator)]
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the non-deleted products directly under the given group, projected for plugins.
        /// Throws ArgumentNullException on a null group.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(IProductGroup productGroup)
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID is created only when Trace is enabled. It ties the Start and End trace
            // lines of one call together. When tracing is off it stays empty and costs nothing.
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTrace)
                Log.Trace(string.Format("Start method GetChildProductsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, uuid));
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");
            var productGroupSource = GetProductGroupSource(productGroup);
            var projector = new IxteMex.Api.V9.Data.Projector();
            // Deleted products are dropped. The rest are sorted by Position, and ties are broken
            // by Name, so plugins always see a deterministic order. For example, positions 1,1,2
            // with names "B","A","C" come out as A, B, C.
            var returnValue = Services.Products.GetChildProducts(productGroupSource)
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position)
                .ThenBy(product => product.Name)
                .Select(e => projector.CreateFrom(e)).ToList();
            if (isLogTrace)
                Log.Trace(string.Format("End method GetChildProductsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, uuid));
            return returnValue;
        }

        /// <summary>
        /// Same as GetChildProductsByProductGroup, but returns null instead of failing when the
        /// group has no server-side counterpart.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTrace)
                Log.Trace(string.Format("Start method TryGetChildProductsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, uuid));
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");
            var productGroupSource = TryGetProductGroupSource(productGroup);
            // A group that cannot be resolved yields null, not an empty list, so callers can tell
            // an unknown group from a group with no child products.
            if (productGroupSource == null)
            {
                if(isLogTrace) Log.Trace($"End method TryGetChildProductsByProductGroup from plugin “{plugin.Name}” with null ({uuid})");
                return null;
            }
                
            var projector = new IxteMex.Api.V9.Data.Projector();
            var returnValue = Services.Products.GetChildProducts(productGroupSource)
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position)
                .ThenBy(product => product.Name)
                .Select(e => projector.CreateFrom(e)).ToList();
            if (isLogTrace)
                Log.Trace(string.Format("End method TryGetChildProductsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, uuid));
            return returnValue;
        }

        /// <summary>
        /// Returns the non-deleted direct subgroups of the given group, ordered by Position, then
        /// Name.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTrace)
                Log.Trace(string.Format("Start method GetChildGroupsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, uuid));
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");
            var source = GetProductGroupSource(productGroup);
            var projector = new IxteMex.Api.V9.Data.Projector();
            // Subgroups are found by scanning every non-deleted group and comparing Parent with
            // the resolved source. Only direct children match, not deeper descendants.
            var returnValue = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => subGroup.Parent == source)
                .OrderBy(subGroup => subGroup.Position)
                .ThenBy(subGroup => subGroup.Name)
                .Select(e => projector.CreateFrom(e)).ToList();
            if (isLogTrace)
                Log.Trace(string.Format("End method GetChildGroupsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, uuid));
            return returnValue;
        }

#if REPEAT_OF_OperationServiceInternal_TryGetChildGroupsByProductGroup // a repeat: OperationServiceInternal.TryGetChildGroupsByProductGroup is built in OperationServiceInternal.CredentialsUsersAndOrders.cs
        /// <summary>
        /// Same as GetChildGroupsByProductGroup, but returns null when the group cannot be
        /// resolved.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTrace)
                Log.Trace(string.Format("Start method TryGetChildGroupsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, uuid));
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");
            var source = TryGetProductGroupSource(productGroup);
            // Null here means the group could not be resolved, unlike an empty list, which means a
            // resolved group with no subgroups.
            if (source == null)
            {
                if(isLogTrace) Log.Trace($"End method TryGetChildGroupsByProductGroup from plugin “{plugin.Name}” with null ({uuid})");
                return null;
            }
            var projector = new IxteMex.Api.V9.Data.Projector();
            var returnValue = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => subGroup.Parent == source)
                .OrderBy(subGroup => subGroup.Position)
                .ThenBy(subGroup => subGroup.Name)
                .Select(e => projector.CreateFrom(e)).ToList();
            if (isLogTrace)
                Log.Trace(string.Format("End method TryGetChildGroupsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, uuid));
            return returnValue;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetDefaultCredentials // a repeat: OperationServiceInternal.GetDefaultCredentials is built in OperationServiceInternal.CredentialsUsersAndOrders.cs
        /// <summary>
        /// Plugin entry for the default credentials. It counts the call, traces it and delegates
        /// inside a PreventDisposing scope.
        /// </summary>
        ICredentials IOperationServiceInternal.GetDefaultCredentials()
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
            
            // Metrics are recorded before argument validation and before the call, so rejected and
            // failing calls are counted too.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_default_credentials", new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            });

            if (isLogTrace)
                Log.Trace(string.Concat("Start method GetDefaultCredentials from plugin “", plugin.Name, "” (", uuid, ")"));
            // The service call and the trace of its result both run inside the PreventDisposing
            // scope, which is released only after the return value exists.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDefaultCredentials operation", plugin.Name);
                var returnValue = GetDefaultCredentials();
                if (isLogTrace)
                    Log.Trace(string.Format("End method GetDefaultCredentials from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, uuid));
                return returnValue;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AuthenticateByPin // a repeat: OperationServiceInternal.AuthenticateByPin is built in OperationServiceInternal.CredentialsUsersAndOrders.cs
        /// <summary>
        /// Signs staff in by PIN. A null PIN throws ArgumentNullException after the call has
        /// already been counted in metrics.
        /// </summary>
        ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
            
            // The call is counted before the null check on pin, so calls that end in
            // ArgumentNullException still show up in metrics.
            BrarovoMetrics.RecordWithTags("brarovo.api.authenticate_by_pin", new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            });

            if (isLogTrace)
                Log.Trace(string.Concat("Start method AuthenticateByPin from plugin “", plugin.Name, "” with argument(s) pin=\"", "***", "\" (", uuid, ")"));
            if (pin == null)
                throw new ArgumentNullException("pin");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
                var returnValue = AuthenticateByPin(pin);
                if (isLogTrace)
                    Log.Trace(string.Format("End method AuthenticateByPin from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, uuid));
                return returnValue;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AuthenticateByUser // a repeat: OperationServiceInternal.AuthenticateByUser is built in OperationServiceInternal.CredentialsUsersAndOrders.cs
        /// <summary>
        /// Signs in the given user for the given client id. The user must be non-null and
        /// resolvable to a server-side user.
        /// </summary>
        ICredentials IOperationServiceInternal.AuthenticateByUser(IUser user, Guid clientId)
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
            
            BrarovoMetrics.RecordWithTags("brarovo.api.authenticate_by_user", new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            });

            if (isLogTrace)
                Log.Trace(string.Format("Start method AuthenticateByUser from plugin “{0}” with argument(s) user=\"{1}\" clientId=\"{2}\" ({3})", plugin.Name, user?.Id, clientId, uuid));
            if (user == null)
                throw new ArgumentNullException("user");
            // The plugin-side user is resolved to the server-side user before the PreventDisposing
            // scope is entered. A resolution failure therefore throws before the debug line is
            // logged.
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByUser operation", plugin.Name);
                var returnValue = AuthenticateByUser(userSource, clientId);
                if (isLogTrace)
                    Log.Trace(string.Format("End method AuthenticateByUser from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, uuid));
                return returnValue;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetUser // a repeat: OperationServiceInternal.GetUser is built in OperationServiceInternal.CredentialsUsersAndOrders.cs
        /// <summary>
        /// Returns the user that the given credentials belong to. Null credentials throw
        /// ArgumentNullException.
        /// </summary>
        IUser IOperationServiceInternal.GetUser(ICredentials credentials)
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_user", new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            });

            if (isLogTrace)
                Log.Trace(string.Concat("Start method GetUser from plugin “", plugin.Name, "” (", uuid, ")"));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                // The user is looked up before the debug line, so a failing lookup leaves no "is
                // calling GetUser" entry.
                var returnUserService = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetUser operation", plugin.Name);
                var projector = new IxteMex.Api.V9.Data.Projector();
                // The server-side user is projected into the V9 plugin-facing IUser before it is
                // returned.
                var returnValue = projector.CreateFrom(returnUserService);
                if (isLogTrace)
                    Log.Trace(string.Format("End method GetUser from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, uuid));
                return returnValue;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetUsers // a repeat: OperationServiceInternal.GetUsers is built in OperationServiceInternal.CredentialsUsersAndOrders.cs
        /// <summary>
        /// Lists users, from all departments when fromAllDepartments is true, each projected for
        /// plugins.
        /// </summary>
        IReadOnlyList<IUser> IOperationServiceInternal.GetUsers(bool fromAllDepartments)
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
            
            BrarovoMetrics.RecordWithTags("brarovo.api.get_users", new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            });

            if (isLogTrace)
                Log.Trace(string.Format("Start method GetUsers from plugin “{0}” with argument(s) fromAllDepartments=\"{1}\" ({2})", plugin.Name, fromAllDepartments, uuid));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUsers operation", plugin.Name);
                var projector = new IxteMex.Api.V9.Data.Projector();
                var returnValue = GetUsers(fromAllDepartments).Select(e => projector.CreateFrom(e)).ToList();
                if (isLogTrace)
                    Log.Trace(string.Format("End method GetUsers from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, uuid));
                return returnValue;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetUserFullName // a repeat: OperationServiceInternal.GetUserFullName is built in OperationServiceInternal.CredentialsUsersAndOrders.cs
        /// <summary>
        /// Resolves the user to its server-side counterpart and returns that user's full name.
        /// </summary>
        UserFullName IOperationServiceInternal.GetUserFullName(IUser user)
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
            
            BrarovoMetrics.RecordWithTags("brarovo.api.get_user_full_name", new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            });

            if (isLogTrace)
                Log.Trace(string.Format("Start method GetUserFullName from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user?.Id, uuid));
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserFullName operation", plugin.Name);
                var returnValue = GetUserFullName(userSource);
                if (isLogTrace)
                    Log.Trace(string.Format("End method GetUserFullName from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, uuid));
                return returnValue;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetOrders // a repeat: OperationServiceInternal.GetOrders is built in OperationServiceInternal.CredentialsUsersAndOrders.cs
        /// <summary>
        /// Lists orders, optionally including deleted ones and optionally leaving out delivery
        /// orders.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
            
            BrarovoMetrics.RecordWithTags("brarovo.api.get_orders", new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            });

            if (isLogTrace)
                Log.Trace(string.Format("Start method GetOrders from plugin “{0}” with argument(s) includeDeleted=\"{1}\" excludeDeliveryOrders=\"{2}\" ({3})", plugin.Name, includeDeleted, excludeDeliveryOrders, uuid));
            using (PreventDisposing())
            {
                var projector = new IxteMex.Api.V9.Data.Projector();
                // Both flags are passed through unchanged. Each order is projected into the V9
                // plugin-facing IOrder.
                var returnValue = GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e)).ToList();
                if (isLogTrace)
                    Log.Trace(string.Format("End method GetOrders from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, uuid));
                return returnValue;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetDeliveryOrders // a repeat: OperationServiceInternal.GetDeliveryOrders is built in OperationServiceInternal.CredentialsUsersAndOrders.cs
        /// <summary>
        /// Lists delivery orders, optionally including deleted ones, as plugin-facing
        /// IDeliveryOrder values.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
        {
            var isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uuid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
            
            BrarovoMetrics.RecordWithTags("brarovo.api.get_delivery_orders", new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            });

            if (isLogTrace)
                Log.Trace(string.Format("Start method GetDeliveryOrders from plugin “{0}” with argument(s) includeDeleted=\"{1}\" ({2})", plugin.Name, includeDeleted, uuid));
            using (PreventDisposing())
            {
                var projector = new IxteMex.Api.V9.Data.Projector();
                // The cast expects the projector to return an IDeliveryOrder for every delivery
                // order source. Any other result throws InvalidCastException and the whole list
                // fails.
                var returnValue = GetDeliveryOrders(includeDeleted).Select(e => (IDeliveryOrder)projector.CreateFrom(e)).ToList();
                if (isLogTrace)
                    Log.Trace(string.Format("End method GetDeliveryOrders from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, uuid));
                return returnValue;
            }
        }
#endif
    }
}
