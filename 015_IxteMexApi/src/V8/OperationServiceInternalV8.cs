/*
 * Exposes V8 plugin operations for browsing the product tree, authenticating, reading users and
 * listing orders, delivery orders and reserves. Each explicit interface method follows one path:
 * read the trace level once, tag start and end trace entries with a fresh correlation id, validate
 * arguments, resolve plugin-side entities to server entities, then call the same-named class
 * overload and project the results into V8 API types with a Projector. All but the three
 * product-group methods also run inside a PreventDisposing scope and record a metric tagged with
 * the API version and the plugin's name and version. The extern alias keeps the V8 assembly's
 * types apart from same-named namespaces in other referenced assemblies.
 */
extern alias IxteMexApiV8;
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.Users;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the non-deleted products directly under the given group, or null when
        /// TryGetProductGroupSource cannot resolve the group. A caller can therefore tell an
        /// unknown group (null) from a known group without products (empty list). This method
        /// neither enters PreventDisposing nor records a metric.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
        {
            // The trace check runs once per call so the id and every trace entry agree. A Guid is
            // only generated when tracing is on. It pairs the start and end entries of one call
            // when several calls interleave in the log.
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            // The start entry is written before the null check, so it reads the Id with ?. and a
            // null group is still logged before the exception is thrown.
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("Start method TryGetChildProductsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, guid));
            if (null == productGroup) throw new ArgumentNullException("productGroup");
            Brarovo.CashServer.Services.Data.IProductGroup productGroupSource = TryGetProductGroupSource(productGroup);
            if (null == productGroupSource)
            {
                // The end entry says "null" explicitly, so an unresolved group shows up distinctly
                // from a call that returned zero items.
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Concat("End method TryGetChildProductsByProductGroup from plugin “", plugin.Name, "” with null (", guid, ")"));
                return null;
            }

            // One Projector is created per call, and the Select lambda reuses it for every
            // element.
            Projector projector = new Projector();
            // Deleted products are dropped before sorting. Order is Position, then Name: products
            // (Position 1, "B"), (1, "A") and (0, "C") come out as C, A, B. ToList runs the whole
            // query inside this call, so the count in the end trace is the final count.
            List<IProduct> result = Services.Products.GetChildProducts(productGroupSource)
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position)
                .ThenBy(product => product.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method TryGetChildProductsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, guid));
            return result;
        }

        /// <summary>
        /// Returns the direct subgroups of the given group, resolving it with GetProductGroupSource
        /// rather than the Try variant. No null check on the resolved source follows, so an
        /// unresolved group is handled by that helper, not here. The method has no metric and no
        /// PreventDisposing scope.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("Start method GetChildGroupsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, guid));
            if (null == productGroup) throw new ArgumentNullException("productGroup");
            Brarovo.CashServer.Services.Data.IProductGroup source = GetProductGroupSource(productGroup);
            Projector projector = new Projector();
            // Every non-deleted group is read and filtered by Parent == source. Only immediate
            // children match, so grandchildren need another call on each child. Ordering is by
            // Position, then Name, as for products.
            List<IProductGroup> result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => subGroup.Parent == source)
                .OrderBy(subGroup => subGroup.Position)
                .ThenBy(subGroup => subGroup.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method GetChildGroupsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, guid));
            return result;
        }

        /// <summary>
        /// Same query as GetChildGroupsByProductGroup, but it resolves with
        /// TryGetProductGroupSource and returns null instead of a list when the group cannot be
        /// resolved.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("Start method TryGetChildGroupsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, guid));
            if (null == productGroup) throw new ArgumentNullException("productGroup");
            Brarovo.CashServer.Services.Data.IProductGroup source = TryGetProductGroupSource(productGroup);
            // Returning before the query avoids filtering on a null parent. A null source would
            // otherwise match every root group whose Parent is null.
            if (null == source)
            {
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Concat("End method TryGetChildGroupsByProductGroup from plugin “", plugin.Name, "” with null (", guid, ")"));
                return null;
            }
            Projector projector = new Projector();
            List<IProductGroup> result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => subGroup.Parent == source)
                .OrderBy(subGroup => subGroup.Position)
                .ThenBy(subGroup => subGroup.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method TryGetChildGroupsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, guid));
            return result;
        }

        /// <summary>
        /// Resolves default credentials for the calling plugin. Inside the class, the bare call
        /// GetDefaultCredentials() binds to the class's own overload. An explicit interface
        /// implementation cannot be reached by simple name, so the call does not recurse.
        /// </summary>
        ICredentials IOperationServiceInternal.GetDefaultCredentials()
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Concat("Start method GetDefaultCredentials from plugin “", plugin.Name, "” (", guid, ")"));
            // The scope from PreventDisposing covers the metric, the delegated call and the end
            // trace. The using block releases it on every exit path, including exceptions from the
            // inner call.
            using (PreventDisposing())
            {
                // Each operation records its own metric name with the same three tags, so usage
                // can be split by plugin and plugin version.
                BrarovoMetrics.RecordWithTags("brarovo.api.get_default_credentials", new Dictionary<string, object> {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
                // This debug entry is written whenever debug logging is enabled, independent of
                // the trace flag computed above.
                Log.DebugFormat("Plugin “{0}” is calling GetDefaultCredentials operation", plugin.Name);
                ICredentials result = GetDefaultCredentials();
                // string.Format renders the result through ToString, and a null result appears as
                // an empty string in the entry.
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method GetDefaultCredentials from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
                return result;
            }
        }

        /// <summary>
        /// Authenticates with a PIN and returns the resulting credentials. Only null is rejected
        /// here. An empty PIN reaches the class overload unchanged.
        /// </summary>
        ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            // The PIN is replaced by "***" in the trace entry so its value is never written to the
            // log, even at trace level.
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Concat("Start method AuthenticateByPin from plugin “", plugin.Name, "” with argument(s) pin=\"***\" (", guid, ")"));
            if (null == pin) throw new ArgumentNullException("pin");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.authenticate_by_pin", new Dictionary<string, object> {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
                ICredentials result = AuthenticateByPin(pin);
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method AuthenticateByPin from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
                return result;
            }
        }

        /// <summary>
        /// Authenticates as a specific user for the given client id. The plugin-side user is
        /// resolved to a server user before the PreventDisposing scope and the metric. If
        /// resolution throws, no metric is recorded. clientId is a value type, so Guid.Empty is
        /// passed through unchecked.
        /// </summary>
        ICredentials IOperationServiceInternal.AuthenticateByUser(IUser user, Guid clientId)
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Concat("Start method AuthenticateByUser from plugin “", plugin.Name, "” with argument(s) user=\"", user?.Id, "\" clientId=\"", clientId, "\" (", guid, ")"));
            if (null == user) throw new ArgumentNullException("user");
            Brarovo.CashServer.Services.Data.IUser source = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.authenticate_by_user", new Dictionary<string, object> {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByUser operation", plugin.Name);
                // The class overload takes the resolved server user, not the plugin-side IUser.
                ICredentials result = AuthenticateByUser(source, clientId);
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method AuthenticateByUser from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
                return result;
            }
        }

        /// <summary>
        /// Returns the user behind the given credentials, projected into a V8 IUser. Unlike the
        /// authentication methods, this writes no debug entry. The credentials themselves never
        /// appear in the trace, which logs only the plugin name and id.
        /// </summary>
        IUser IOperationServiceInternal.GetUser(ICredentials credentials)
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Concat("Start method GetUser from plugin “", plugin.Name, "” (", guid, ")"));
            if (null == credentials) throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_user", new Dictionary<string, object> {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
                // The server-side user is fetched inside the scope and only then projected, so
                // projection also happens under PreventDisposing.
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
                IUser result = new Projector().CreateFrom(user);
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method GetUser from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
                return result;
            }
        }

        /// <summary>
        /// Lists users, passing fromAllDepartments straight to the class overload. Each server user
        /// is projected with one shared Projector instance.
        /// </summary>
        IReadOnlyList<IUser> IOperationServiceInternal.GetUsers(bool fromAllDepartments)
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("Start method GetUsers from plugin “{0}” with argument(s) fromAllDepartments=\"{1}\" ({2})", plugin.Name, fromAllDepartments, guid));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_users", new Dictionary<string, object> {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
                Projector projector = new Projector();
                List<IUser> result = GetUsers(fromAllDepartments).Select(e => projector.CreateFrom(e)).ToList();
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method GetUsers from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, guid));
                return result;
            }
        }

        /// <summary>
        /// Returns the full name of the given user. Here user goes straight to GetUserSource
        /// without a local null check, so a null argument is handled by that helper.
        /// </summary>
        UserFullName IOperationServiceInternal.GetUserFullName(IUser user)
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("Start method GetUserFullName from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user?.Id, guid));
            Brarovo.CashServer.Services.Data.IUser source = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_user_full_name", new Dictionary<string, object> {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
                // UserFullName is already an API type, so the result is returned without
                // projection.
                UserFullName result = GetUserFullName(source);
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method GetUserFullName from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
                return result;
            }
        }

        /// <summary>
        /// Lists orders, with both flags passed unchanged to the class overload. Each result is
        /// projected into a V8 IOrder.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("Start method GetOrders from plugin “{0}” with argument(s) includeDeleted=\"{1}\" excludeDeliveryOrders=\"{2}\" ({3})", plugin.Name, includeDeleted, excludeDeliveryOrders, guid));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_orders", new Dictionary<string, object> {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
                Projector projector = new Projector();
                List<IOrder> result = GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e)).ToList();
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method GetOrders from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, guid));
                return result;
            }
        }

        /// <summary>
        /// Lists delivery orders, with includeDeleted passed through unchanged.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("Start method GetDeliveryOrders from plugin “{0}” with argument(s) includeDeleted=\"{1}\" ({2})", plugin.Name, includeDeleted, guid));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_delivery_orders", new Dictionary<string, object> {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
                Projector projector = new Projector();
                // The CreateFrom overload chosen for a delivery order returns a type that needs
                // the explicit cast. The cast throws InvalidCastException if a projected object is
                // not an IDeliveryOrder.
                List<IDeliveryOrder> result = GetDeliveryOrders(includeDeleted).Select(e => (IDeliveryOrder) projector.CreateFrom(e)).ToList();
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method GetDeliveryOrders from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, guid));
                return result;
            }
        }

        /// <summary>
        /// Lists reserves without arguments, projecting each into a V8 IReserve.
        /// </summary>
        IReadOnlyList<IReserve> IOperationServiceInternal.GetReserves()
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Concat("Start method GetReserves from plugin “", plugin.Name, "” (", guid, ")"));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_reserves", new Dictionary<string, object> {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
                Projector projector = new Projector();
                List<IReserve> result = GetReserves().Select(e => projector.CreateFrom(e)).ToList();
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method GetReserves from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, guid));
                return result;
            }
        }

        /// <summary>
        /// Returns orders changed since revisionFrom. revisionFrom is passed through without a
        /// range check. The class overload already returns a ChangedEntities of V8 IOrder, so no
        /// projection happens here.
        /// </summary>
        ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders)
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("Start method GetChangedOrders from plugin “{0}” with argument(s) revisionFrom=\"{1}\" excludeDeliveryOrders=\"{2}\" ({3})", plugin.Name, revisionFrom, excludeDeliveryOrders, guid));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_orders", new Dictionary<string, object> {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
                ChangedEntities<IOrder> result = GetChangedOrders(revisionFrom, excludeDeliveryOrders);
                // The end trace writes the ChangedEntities result through its ToString rather than
                // an item count.
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method GetChangedOrders from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
                return result;
            }
        }

        /// <summary>
        /// Returns delivery orders changed since revisionFrom. Like GetChangedOrders, it passes the
        /// revision through unchecked and returns the overload's ChangedEntities without
        /// projection.
        /// </summary>
        ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
        {
            bool loggerIsEnabledForTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = loggerIsEnabledForTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("Start method GetChangedDeliveryOrders from plugin “{0}” with argument(s) revisionFrom=\"{1}\" ({2})", plugin.Name, revisionFrom, guid));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_delivery_orders", new Dictionary<string, object> {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
                ChangedEntities<IDeliveryOrder> result = GetChangedDeliveryOrders(revisionFrom);
                if (loggerIsEnabledForTraceLevel) Log.Trace(string.Format("End method GetChangedDeliveryOrders from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
                return result;
            }
        }
    }
}

#pragma warning restore 1591
