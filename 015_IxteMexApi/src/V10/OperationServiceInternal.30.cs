/*
 * Explicit implementations of the plugin-facing operation interface, covering assortment lookups
 * (a product's disabled sizes and modifier parameters, a group's parent, child products and child
 * groups) and security calls (default credentials, PIN or user authentication, user from
 * credentials). Every method follows one sequence: check the trace level, optionally make a call
 * id, log the start, reject a null argument, resolve the internal entity, convert it with
 * Data.Projector, then log the end. Get variants use the Get*Source helpers with no null branch
 * afterwards, while Try variants return null when TryGet*Source yields null. The security methods
 * also record a tagged metric and run their core call inside a PreventDisposing scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;
using IProduct = IxteMex.Api.Data.Assortment.IProduct;
using IProductSize = IxteMex.Api.Data.Assortment.IProductSize;
using IProductGroup = IxteMex.Api.Data.Assortment.IProductGroup;
using IUser = IxteMex.Api.Data.Security.IUser;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns null when the product cannot be resolved; otherwise returns a list of projected
        /// disabled sizes, which may be empty, so callers must tell null apart from an empty list.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.TryGetDisabledSizesByProduct(IProduct product)
        {
            // The level is read once, so the Guid and the interpolated strings below are only
            // built when tracing is on.
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The call id ties the start and end trace lines of one invocation together when calls
            // interleave; it stays empty and is never written when tracing is off.
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;

            // Logging comes before the null check and uses product?.Id, so a call with a null
            // product still leaves a start line (with an empty id) instead of failing while
            // logging.
            if (isTraced) Log.Trace($"Start method TryGetDisabledSizesByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({callId})");

            // A null argument throws, while an unresolved product returns null, which separates a
            // caller error from a missing entity.
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var result = TryGetProductSource(product);

            if (result == null)
            {
                if (isTraced) Log.Trace($"End method TryGetDisabledSizesByProduct from plugin “{plugin.Name}” with null ({callId})");
                return null;
            }

            // One projector is created per call and reused for every element of the sequence.
            var projector = new Data.Projector();
            // ToList runs the query once, before returning, so the count in the trace line matches
            // the returned list.
            var result2 = result.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
            if (isTraced) Log.Trace($"End method TryGetDisabledSizesByProduct from plugin “{plugin.Name}” with {result2.Count} items ({callId})");
            return result2;
        }

        /// <summary>
        /// Same projection as the Try variant, but there is no null branch after GetProductSource,
        /// so the result comes only from that helper's resolution.
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.GetTemplatedModifiersParamsByProduct(IProduct product)
        {
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;

            if (isTraced) Log.Trace($"Start method GetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({callId})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var result = GetProductSource(product);
            var projector = new Data.Projector();
            // Each entry of ModifierSchemaAdditions becomes one ITemplatedModifierParams, in
            // source order.
            var result2 = result.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
            if (isTraced) Log.Trace($"End method GetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with {result2.Count} items ({callId})");
            return result2;
        }

        /// <summary>
        /// Returns null for an unresolved product, otherwise the projected ModifierSchemaAdditions,
        /// which may be an empty list.
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct(IProduct product)
        {
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;

            if (isTraced) Log.Trace($"Start method TryGetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({callId})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var result = TryGetProductSource(product);

            if (result == null)
            {
                if (isTraced) Log.Trace($"End method TryGetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with null ({callId})");
                return null;
            }

            var projector = new Data.Projector();
            var result2 = result.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
            if (isTraced) Log.Trace($"End method TryGetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with {result2.Count} items ({callId})");
            return result2;
        }

        /// <summary>
        /// Returns null only when the group itself cannot be resolved; otherwise it returns the
        /// projection of the source group's Parent.
        /// </summary>
        IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(IProductGroup productGroup)
        {
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;

            if (isTraced) Log.Trace($"Start method TryGetParentByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({callId})");

            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));

            var source = TryGetProductGroupSource(productGroup);

            if (source == null)
            {
                if (isTraced) Log.Trace($"End method TryGetParentByProductGroup from plugin “{plugin.Name}” with null ({callId})");
                return null;
            }

            // A projector is created inline because only a single entity is converted here.
            var result = new Data.Projector().CreateFrom(source.Parent);
            // The projected group is written through its string conversion, not by id as in the
            // start line.
            if (isTraced) Log.Trace($"End method TryGetParentByProductGroup from plugin “{plugin.Name}” with {result} ({callId})");
            return result;
        }

        /// <summary>
        /// Returns the group's non-deleted child products, as resolved by
        /// Services.Products.GetChildProducts, in display order.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(IProductGroup productGroup)
        {
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;

            if (isTraced) Log.Trace($"Start method GetChildProductsByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({callId})");

            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));

            var source = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();
            // Deleted products are dropped, then sorted by Position with Name as the tie-break;
            // positions 2, 1, 1 with names C, B, A come out as A(1), B(1), C(2).
            var result = Services.Products.GetChildProducts(source).Where(product => !product.Deleted).OrderBy(product => product.Position).ThenBy(product => product.Name).Select(e => projector.CreateFrom(e)).ToList();
            if (isTraced) Log.Trace($"End method GetChildProductsByProductGroup from plugin “{plugin.Name}” with {result.Count} items ({callId})");
            return result;
        }

        IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
        {
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;

            if (isTraced) Log.Trace($"Start method TryGetChildProductsByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({callId})");

            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));

            // When the group cannot be resolved the method returns null rather than an empty list.
            var source = TryGetProductGroupSource(productGroup);

            if (source == null)
            {
                if (isTraced) Log.Trace($"End method TryGetChildProductsByProductGroup from plugin “{plugin.Name}” with null ({callId})");
                return null;
            }

            var projector = new Data.Projector();
            // Same filter, ordering and projection as the Get variant, so both return identical
            // lists for a group that resolves.
            var result = Services.Products.GetChildProducts(source).Where(product => !product.Deleted).OrderBy(product => product.Position).ThenBy(product => product.Name).Select(e => projector.CreateFrom(e)).ToList();
            if (isTraced) Log.Trace($"End method TryGetChildProductsByProductGroup from plugin “{plugin.Name}” with {result.Count} items ({callId})");
            return result;
        }

        /// <summary>
        /// Finds direct subgroups by scanning every non-deleted group rather than asking the source
        /// group for its children.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;

            if (isTraced) Log.Trace($"Start method GetChildGroupsByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({callId})");

            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));

            var source = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();
            // Parent is compared with == on interface-typed values, which is reference equality,
            // so a group matches only if its Parent is the same object as the resolved source;
            // grandchildren are not included, and the scan cost grows with the total number of
            // groups.
            var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Where(subGroup => (subGroup.Parent == source)).OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name).Select(e => projector.CreateFrom(e)).ToList();
            if (isTraced) Log.Trace($"End method GetChildGroupsByProductGroup from plugin “{plugin.Name}” with {result.Count} items ({callId})");
            return result;
        }

        IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;

            if (isTraced) Log.Trace($"Start method TryGetChildGroupsByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({callId})");

            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));

            // An unresolved group gives null; a resolved group with no subgroups gives an empty
            // list.
            var source = TryGetProductGroupSource(productGroup);

            if (source == null)
            {
                if (isTraced) Log.Trace($"End method TryGetChildGroupsByProductGroup from plugin “{plugin.Name}” with null ({callId})");
                return null;
            }

            var projector = new Data.Projector();
            var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Where(subGroup => (subGroup.Parent == source)).OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name).Select(e => projector.CreateFrom(e)).ToList();
            if (isTraced) Log.Trace($"End method TryGetChildGroupsByProductGroup from plugin “{plugin.Name}” with {result.Count} items ({callId})");
            return result;
        }

        /// <summary>
        /// Delegates to the class's own GetDefaultCredentials overload; the explicit interface
        /// method adds metrics, logging and the disposal guard.
        /// </summary>
        ICredentials IOperationServiceInternal.GetDefaultCredentials()
        {
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
            // The metric is recorded first, tagged with API version V10 and the plugin's name and
            // version, so every call is counted.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_default_credentials", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraced) Log.Trace($"Start method GetDefaultCredentials from plugin “{plugin.Name}” ({callId})");

            // The using block disposes the PreventDisposing scope on return or on exception, so
            // the guard covers only the core call.
            using (PreventDisposing())
            {
                // This debug line is written whatever the trace setting, so each call is visible
                // at debug level.
                Log.DebugFormat("Plugin “{0}” is calling GetDefaultCredentials operation", plugin.Name);
                var result = GetDefaultCredentials();
                if (isTraced) Log.Trace($"End method GetDefaultCredentials from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
        {
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.authenticate_by_pin", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // The PIN is masked as *** in the trace; it is never written to the log.
            if (isTraced) Log.Trace($"Start method AuthenticateByPin from plugin “{plugin.Name}” with argument(s) pin=\"***\" ({callId})");

            // Only null is rejected here; an empty string passes on to the inner
            // AuthenticateByPin.
            if (pin == null)
                throw new ArgumentNullException(nameof(pin));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
                var result = AuthenticateByPin(pin);
                // The result is logged through its string conversion, which prints whatever that
                // type's ToString produces.
                if (isTraced) Log.Trace($"End method AuthenticateByPin from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        ICredentials IOperationServiceInternal.AuthenticateByUser(IUser user, Guid clientId)
        {
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.authenticate_by_user", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // Only the user id and clientId are traced, and user?.Id avoids a failure while
            // logging a null user.
            if (isTraced) Log.Trace($"Start method AuthenticateByUser from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" clientId=\"{clientId}\" ({callId})");

            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The user is resolved to its internal entity before the PreventDisposing scope is
            // entered, so a failure here happens outside the guard.
            var source = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByUser operation", plugin.Name);
                // The inner overload receives the internal user entity and the clientId, not the
                // API-level IUser.
                var result = AuthenticateByUser(source, clientId);
                if (isTraced) Log.Trace($"End method AuthenticateByUser from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        IUser IOperationServiceInternal.GetUser(ICredentials credentials)
        {
            var isTraced = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_user", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // Credentials are not written to the trace, unlike the arguments of the other methods.
            if (isTraced) Log.Trace($"Start method GetUser from plugin “{plugin.Name}” ({callId})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            using (PreventDisposing())
            {
                // Here the internal user is looked up before the debug line is written, the
                // reverse of the other security methods, so a failing lookup leaves no debug
                // entry.
                var source = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetUser operation", plugin.Name);
                // The internal user is converted to the API IUser with a fresh projector before it
                // is returned.
                var result = new Data.Projector().CreateFrom(source);
                if (isTraced) Log.Trace($"End method GetUser from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

    }
}
