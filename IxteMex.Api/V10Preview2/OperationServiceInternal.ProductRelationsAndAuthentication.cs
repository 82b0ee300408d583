/*
 * Serves part of the V10Preview2 plugin API: it looks up product and product-group relations and
 * handles authentication requests. Every method follows one pattern. It checks once whether trace
 * logging is on, traces the start, rejects a null argument, resolves the API object to its
 * server-side source, turns the result into API types through a fresh Projector, and traces the
 * end with the same call id. Methods whose names begin with "Try" return null when the source
 * lookup gives null; their counterparts call the non-Try resolver and do not check its result. The
 * four authentication methods also record a telemetry metric and run their core call inside a
 * PreventDisposing scope.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using log4net;
using log4net.Core;
using Brarovo.CashServer.Services;
using Telemetry = Brarovo.Telemetry;

using Projector = IxteMex.Api.V10Preview2.Data.Projector;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        IReadOnlyList<IProductSize> IOperationServiceInternal.TryGetDisabledSizesByProduct(IProduct product)
        {
            // The trace level is checked once per call, so when tracing is off the method builds
            // no log strings and generates no Guid.
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // The call id joins the start and end trace lines of one call when calls interleave in
            // the log. It stays empty when tracing is off because nothing reads it then.
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            // The start line is written before the null check and reads the id through ?., so a
            // null product still leaves a start entry with an empty id and does not fail inside
            // the logging.
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method TryGetDisabledSizesByProduct from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, methodCallId));

            // A null argument throws after the start trace, so the log shows a start line with no
            // matching end line.
            if (product == null)
                throw new ArgumentNullException(nameof (product));

			// When the API product cannot be resolved to a server entity, the method returns null
			// instead of a list. An empty list therefore means the product was found but has no
			// disabled sizes.
			var source = TryGetProductSource(product);
			if (source == null)
            {
                if (isLoggingEnabled)
                    OperationServiceInternal.Log.Trace(String.Format("End method TryGetDisabledSizesByProduct from plugin “{0}” with null ({1})", plugin.Name, methodCallId));

				return null;
            }

			var projector = new Projector();
			// ToList materialises the projection once, so the count written to the end trace
			// matches the list handed back.
			var returnValue = source.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();

            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("End method TryGetDisabledSizesByProduct from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, methodCallId));
            return returnValue;
        }

        /// <summary>
        /// Unlike the Try variant, this method uses GetProductSource and never checks its result
        /// for null before reading ModifierSchemaAdditions.
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.GetTemplatedModifiersParamsByProduct(IProduct product)
        {
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method GetTemplatedModifiersParamsByProduct from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, methodCallId));

            if (product == null)
                throw new ArgumentNullException(nameof (product));

            var source = GetProductSource(product);

			var projector = new Projector();
			// Each entry of ModifierSchemaAdditions becomes one ITemplatedModifierParams, in
			// source order. A product with no additions yields an empty list.
			var returnValue = source.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();

            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("End method GetTemplatedModifiersParamsByProduct from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, methodCallId));
            return returnValue;
        }
        /// <summary>
        /// This matches GetTemplatedModifiersParamsByProduct except that a product that cannot be
        /// resolved returns null instead of reaching ModifierSchemaAdditions.
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct(IProduct product)
        {
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method TryGetTemplatedModifiersParamsByProduct from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, methodCallId));

            if (product == null)
                throw new ArgumentNullException(nameof (product));

			var source = TryGetProductSource(product);
			if (source == null)
            {
                if (isLoggingEnabled)
                    OperationServiceInternal.Log.Trace(String.Format("End method TryGetTemplatedModifiersParamsByProduct from plugin “{0}” with null ({1})", plugin.Name, methodCallId));

				return null;
            }

			var projector = new Projector();
			var returnValue = source.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();

            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("End method TryGetTemplatedModifiersParamsByProduct from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, methodCallId));
            return returnValue;
        }

        /// <summary>
        /// Returns the projected parent of the group, or null when the group itself cannot be
        /// resolved.
        /// </summary>
        IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(IProductGroup productGroup)
        {
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method TryGetParentByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, methodCallId));

            if (productGroup == null)
                throw new ArgumentNullException(nameof (productGroup));

			var source = TryGetProductGroupSource(productGroup);
			if (source == null)
            {
                if (isLoggingEnabled)
                    OperationServiceInternal.Log.Trace(String.Format("End method TryGetParentByProductGroup from plugin “{0}” with null ({1})", plugin.Name, methodCallId));

				return null;
            }

			var projector = new Projector();
			var parent = source.Parent;
			// The end trace formats returnValue with its ToString, not with an id as the start
			// trace does.
			var returnValue = projector.CreateFrom(parent);

            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("End method TryGetParentByProductGroup from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, methodCallId));
            return returnValue;
        }

        /// <summary>
        /// The non-Try resolver is used, and its result is passed to GetChildProducts without a
        /// null check.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(IProductGroup productGroup)
        {
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method GetChildProductsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, methodCallId));

            if (productGroup == null)
                throw new ArgumentNullException(nameof (productGroup));

            var source = GetProductGroupSource(productGroup);

			var projector = new Projector();
			// Deleted products are dropped, then the rest are sorted by Position, with Name
			// breaking ties. For example, products (Position 1, "B"), (1, "A") and (0, "C") come
			// out as C, A, B.
			var returnValue = Services.Products.GetChildProducts(source).Where(product => !product.Deleted).OrderBy(product => product.Position).ThenBy(product => product.Name).Select(e => projector.CreateFrom(e)).ToList();

            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("End method GetChildProductsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, methodCallId));
            return returnValue;
        }
        /// <summary>
        /// This uses the same query and ordering as GetChildProductsByProductGroup but returns null
        /// when the group cannot be resolved.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
        {
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method TryGetChildProductsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, methodCallId));

            if (productGroup == null)
                throw new ArgumentNullException(nameof (productGroup));

			var source = TryGetProductGroupSource(productGroup);
			if (source == null)
            {
                if (isLoggingEnabled)
                    OperationServiceInternal.Log.Trace(String.Format("End method TryGetChildProductsByProductGroup from plugin “{0}” with null ({1})", plugin.Name, methodCallId));

				return null;
            }

			var projector = new Projector();
			var returnValue = Services.Products.GetChildProducts(source).Where(product => !product.Deleted).OrderBy(product => product.Position).ThenBy(product => product.Name).Select(e => projector.CreateFrom(e)).ToList();

            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("End method TryGetChildProductsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, methodCallId));
            return returnValue;
        }

        /// <summary>
        /// Child groups come from a scan of every non-deleted group, not from a children collection
        /// on the source.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method GetChildGroupsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, methodCallId));

            if (productGroup == null)
                throw new ArgumentNullException(nameof (productGroup));

            var source = GetProductGroupSource(productGroup);

			var projector = new Projector();
			// Each call enumerates all non-deleted groups and keeps those whose Parent equals the
			// resolved source under ==, so the cost grows with the total number of groups. The
			// ordering is Position, then Name, as for child products.
			var returnValue = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Where(subGroup => subGroup.Parent == source).OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name).Select(e => projector.CreateFrom(e)).ToList();

            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("End method GetChildGroupsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, methodCallId));
            return returnValue;
        }
        /// <summary>
        /// This is the Try counterpart of GetChildGroupsByProductGroup. When the group cannot be
        /// resolved, it returns null before the group scan runs.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method TryGetChildGroupsByProductGroup from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, methodCallId));

            if (productGroup == null)
                throw new ArgumentNullException(nameof (productGroup));

			var source = TryGetProductGroupSource(productGroup);
			if (source == null)
            {
                if (isLoggingEnabled)
                    OperationServiceInternal.Log.Trace(String.Format("End method TryGetChildGroupsByProductGroup from plugin “{0}” with null ({1})", plugin.Name, methodCallId));

				return null;
            }

			var projector = new Projector();
			var returnValue = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Where(subGroup => subGroup.Parent == source).OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name).Select(e => projector.CreateFrom(e)).ToList();

            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("End method TryGetChildGroupsByProductGroup from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, methodCallId));
            return returnValue;
        }

        /// <summary>
        /// There is no argument to validate, so the method records telemetry, traces, and
        /// delegates.
        /// </summary>
        ICredentials IOperationServiceInternal.GetDefaultCredentials()
        {
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            // The metric is recorded on every call, whatever the log level, and before any
            // validation. Its tags carry the API version and the calling plugin's name and
            // version.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_default_credentials",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method GetDefaultCredentials from plugin “{0}” ({1})", plugin.Name, methodCallId));

            // The using block holds the PreventDisposing scope for the whole inner call and
            // releases it even when that call throws.
            using (PreventDisposing())
            {
                // This debug entry is written at Debug level, so it appears even when trace
                // logging is off.
                OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling GetDefaultCredentials operation", plugin.Name);
                // An explicit interface implementation is not visible as an ordinary class member,
                // so this line calls the class's own GetDefaultCredentials and does not recurse
                // into this method.
                var returnValue = GetDefaultCredentials();

                if (isLoggingEnabled)
                    OperationServiceInternal.Log.Trace(String.Format("End method GetDefaultCredentials from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, methodCallId));
                return returnValue;
            }
        }

        ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
        {
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.authenticate_by_pin",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            // The PIN is always masked as *** in the trace, so its value never reaches the log.
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method AuthenticateByPin from plugin “{0}” with argument(s) pin=\"***\" ({1})", plugin.Name, methodCallId));

            // Only null is rejected here; an empty PIN is passed on to AuthenticateByPin.
            // Telemetry has already been recorded by the time this check can throw.
            if (pin == null)
                throw new ArgumentNullException(nameof (pin));

            using (PreventDisposing())
            {
                OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
                // This calls the class's own AuthenticateByPin, not this explicit interface
                // method, so there is no recursion.
                var returnValue = AuthenticateByPin(pin);

                if (isLoggingEnabled)
                    OperationServiceInternal.Log.Trace(String.Format("End method AuthenticateByPin from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, methodCallId));
                return returnValue;
            }
        }

        /// <summary>
        /// The user's id and clientId appear in the start trace; clientId is passed through
        /// unchanged.
        /// </summary>
        ICredentials IOperationServiceInternal.AuthenticateByUser(IUser user, Guid clientId)
        {
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.authenticate_by_user",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method AuthenticateByUser from plugin “{0}” with argument(s) user=\"{1}\" clientId=\"{2}\" ({3})", plugin.Name, user?.Id, clientId, methodCallId));

            if (user == null)
                throw new ArgumentNullException(nameof (user));

            // The user is resolved to its server-side source before the PreventDisposing scope is
            // entered, so that lookup runs outside the guard.
            var source = GetUserSource(user);

            using (PreventDisposing())
            {
                OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling AuthenticateByUser operation", plugin.Name);
                // The class's own AuthenticateByUser receives the resolved source rather than the
                // API user object.
                var returnValue = AuthenticateByUser(source, clientId);

                if (isLoggingEnabled)
                    OperationServiceInternal.Log.Trace(String.Format("End method AuthenticateByUser from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, methodCallId));
                return returnValue;
            }
        }

        /// <summary>
        /// The start trace records no detail of the credentials, only the plugin and the call id.
        /// </summary>
        IUser IOperationServiceInternal.GetUser(ICredentials credentials)
        {
            var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = isLoggingEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_user",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isLoggingEnabled)
                OperationServiceInternal.Log.Trace(String.Format("Start method GetUser from plugin “{0}” ({1})", plugin.Name, methodCallId));

            if (credentials == null)
                throw new ArgumentNullException(nameof (credentials));

            using (PreventDisposing())
            {
                // Here the lookup runs before the debug entry, the reverse of the other
                // authentication methods, so a failing lookup leaves no "is calling" line.
                var user = GetUser(credentials);

                OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling GetUser operation", plugin.Name);
                // The server-side user is turned into the API IUser by a Projector created just
                // for this call.
                var returnValue = new Projector().CreateFrom(user);

                if (isLoggingEnabled)
                    OperationServiceInternal.Log.Trace(String.Format("End method GetUser from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, methodCallId));
                return returnValue;
            }
        }
    }
}
