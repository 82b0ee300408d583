using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Telemetry = Brarovo.Telemetry;
using Extensions = IxteMex.Api.Extensions;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Common

        // A repeat of GetDisabledSizesByProduct: the copy in OperationServiceInternal.BrdDeviceListsAndProductRelations.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_BRD_DEVICE_LISTS_AND_PRODUCT_RELATIONS
        /// <summary>
        /// Returns the sizes disabled for the product, each projected into the plugin-facing size
        /// type.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(IProduct product)
        {
            Log.Trace("Start method GetDisabledSizesByProduct with " + product);
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            // The lookup uses the non-Try form; when nothing matches, the outcome depends on
            // GetProductSource.
            var source = GetProductSource(product);
            Projector projector = new Projector();
            var result = source.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetDisabledSizesByProduct with " + result);
            return result;
        }
#endif

        /// <summary>
        /// Try form: returns null when the product cannot be resolved, and an empty list when it
        /// resolves but has no disabled sizes.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.TryGetDisabledSizesByProduct(IProduct product)
        {
            Log.Trace("Start method TryGetDisabledSizesByProduct with " + product);
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }

            var source = TryGetProductSource(product);
            // This early return skips the End trace, so a Start line with no End line marks an
            // unresolved product.
            if (source == null)
            {
                return null;
            }

            Projector projector = new Projector();
            var result = source.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method TryGetDisabledSizesByProduct with " + result);
            return result;
        }

        #endregion

        /// <summary>
        /// Returns the modifier schema additions of the product as templated modifier parameters.
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.GetTemplatedModifiersParamsByProduct(IProduct product)
        {
            Log.Trace("Start method GetTemplatedModifiersParamsByProduct with " + product);
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            var productSource = GetProductSource(product);
            Projector projector = new Projector();
            var result = productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetTemplatedModifiersParamsByProduct with " + result);
            return result;
        }

        /// <summary>
        /// Try form: null means the product was not found, and an empty list means it has no
        /// additions.
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct(IProduct product)
        {
            Log.Trace("Start method TryGetTemplatedModifiersParamsByProduct with " + product);
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }

            var productSource = TryGetProductSource(product);
            if (productSource == null)
            {
                return null;
            }

            Projector projector = new Projector();
            var result = productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method TryGetTemplatedModifiersParamsByProduct with " + result);
            return result;
        }

        /// <summary>
        /// Returns null when the group itself cannot be resolved; a top-level group's result
        /// depends on what the projector does with a null Parent.
        /// </summary>
        IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(IProductGroup productGroup)
        {
            Log.Trace("Start method TryGetParentByProductGroup with " + productGroup);
            if (productGroup == null)
            {
                throw new ArgumentNullException("productGroup");
            }

            var source = TryGetProductGroupSource(productGroup);
            if (source == null)
            {
                return null;
            }

            Projector projector = new Projector();
            var parentSource = source.Parent;
            var result = projector.CreateFrom(parentSource);
            // The End trace names the method without the "Try" prefix, so searches for this
            // method's End line must use that name.
            Log.Trace("End method GetParentByProductGroup with " + result);
            return result;
        }

        /// <summary>
        /// Deleted products are dropped, and the rest are ordered by Position, with Name breaking
        /// ties. For example, positions 2/"Tea", 1/"Cola", 1/"Ale" come out as Ale, Cola, Tea.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(IProductGroup productGroup)
        {
            Log.Trace("Start method GetChildProductsByProductGroup with " + productGroup);
            if (productGroup == null)
            {
                throw new ArgumentNullException("productGroup");
            }

            var source = GetProductGroupSource(productGroup);
            Projector projector = new Projector();
            // Child products come from the product service, while child groups below are filtered
            // from all non-deleted groups. The two lists therefore use different sources even
            // though they share the same order rules.
            var result = Services.Products.GetChildProducts(source)
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position)
                .ThenBy(product => product.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();
            Log.Trace("End method GetChildProductsByProductGroup with " + result);
            return result;
        }

        /// <summary>
        /// Try form of the child product listing: null for an unknown group, otherwise the same
        /// filtered and ordered list.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
        {
            Log.Trace("Start method TryGetChildProductsByProductGroup with " + productGroup);
            if (productGroup == null)
            {
                throw new ArgumentNullException("productGroup");
            }

            var source = TryGetProductGroupSource(productGroup);
            if (source == null)
            {
                return null;
            }

            Projector projector = new Projector();
            var result = Services.Products.GetChildProducts(source)
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position)
                .ThenBy(product => product.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();
            Log.Trace("End method TryGetChildProductsByProductGroup with " + result);
            return result;
        }

        /// <summary>
        /// Child groups are found by scanning every non-deleted group for a Parent equal to the
        /// resolved source. Matching relies on the same entity instance or that type's equality,
        /// and the cost grows with the total number of groups.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            Log.Trace("Start method GetChildGroupsByProductGroup with " + productGroup);
            if (productGroup == null)
            {
                throw new ArgumentNullException("productGroup");
            }

            var source = GetProductGroupSource(productGroup);
            Projector projector = new Projector();
            // Ordering by Position and then Name keeps sibling groups in a stable order across
            // calls, even when Positions are equal.
            var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                            .Where(subGroup => subGroup.Parent == source)
                            .OrderBy(subGroup => subGroup.Position)
                            .ThenBy(subGroup => subGroup.Name)
                            .Select(e => projector.CreateFrom(e))
                            .ToList();
            Log.Trace("End method GetChildGroupsByProductGroup with " + result);
            return result;
        }

        IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            Log.Trace("Start method TryGetChildGroupsByProductGroup with " + productGroup);
            if (productGroup == null)
            {
                throw new ArgumentNullException("productGroup");
            }

            var source = TryGetProductGroupSource(productGroup);
            // An unknown group yields null, not an empty list, so callers can tell "no such group"
            // apart from "no subgroups".
            if (source == null) return null;

            Projector projector = new Projector();
            var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                            .Where(subGroup => subGroup.Parent == source)
                            .OrderBy(subGroup => subGroup.Position)
                            .ThenBy(subGroup => subGroup.Name)
                            .Select(e => projector.CreateFrom(e))
                            .ToList();
            Log.Trace("End method TryGetChildGroupsByProductGroup with " + result);
            return result;
        }

        /// <summary>
        /// Returns the default credentials and takes no arguments, so it has no argument check.
        /// </summary>
        Api.Data.Security.ICredentials IOperationServiceInternal.GetDefaultCredentials()
        {
            // A fresh Guid per call lets the Start and End trace lines of one invocation be
            // matched when several plugins call concurrently.
            var uo = Guid.NewGuid();
            // The telemetry count is recorded before any argument check, so calls that later throw
            // are still counted, tagged with the API version and the calling plugin's name and
            // version.
            Telemetry.BrarovoMetrics.RecordWithTags("GetDefaultCredentials", new Dictionary<string, object>{ {"ApiVersion", "V10"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
            Log.Trace(string.Format("Start method GetDefaultCredentials from plugin “{0}” ({1})", plugin.Name, uo));
            // The operation runs inside PreventDisposing so the service is kept alive while the
            // call is in progress.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDefaultCredentials operation", plugin.Name);
                var result = GetDefaultCredentials();
                Log.Trace(string.Format("End method GetDefaultCredentials from plugin “{0}” with {1} ({2})", plugin.Name, result, uo));
                return result;
            }
        }

        Api.Data.Security.ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
        {
            var uo = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("AuthenticateByPin", new Dictionary<string, object>{ {"ApiVersion", "V10"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
            // The PIN value is never written to the trace; a fixed mask stands in for it, so only
            // the fact of the call is logged.
            Log.Trace(string.Format("Start method AuthenticateByPin from plugin “{0}” with argument(s) pin=\"{1}\" ({2})", plugin.Name, "***", uo));
            // The null check comes after the Start trace, so a rejected call still leaves a Start
            // line with its correlation id but no End line.
            if (pin == null)
            {
                throw new ArgumentNullException("pin");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
                var result = AuthenticateByPin(pin);
                Log.Trace(string.Format("End method AuthenticateByPin from plugin “{0}” with {1} ({2})", plugin.Name, result, uo));
                return result;
            }
        }

        Api.Data.Security.ICredentials IOperationServiceInternal.AuthenticateByUser(Api.Data.Security.IUser user, Guid clientId)
        {
            var uo = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("AuthenticateByUser", new Dictionary<string, object>{ {"ApiVersion", "V10"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
            // Only the user's Id is logged, and a null user is written as an empty value rather
            // than dereferenced, because this trace runs before the null check.
            Log.Trace(string.Format("Start method AuthenticateByUser from plugin “{0}” with argument(s) user=\"{1}\" clientId=\"{2}\" ({3})", plugin.Name, user == null ? (Guid?)null : user.Id, clientId, uo));
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            // The plugin-side user is mapped to the internal user before PreventDisposing is
            // entered, so a failed lookup leaves the using block before it starts.
            var source = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByUser operation", plugin.Name);
                var result = AuthenticateByUser(source, clientId);
                Log.Trace(string.Format("End method AuthenticateByUser from plugin “{0}” with {1} ({2})", plugin.Name, result, uo));
                return result;
            }
        }

        /// <summary>
        /// GetUser accepts credentials and returns the matching user, projected into the
        /// plugin-facing type.
        /// </summary>
        Api.Data.Security.IUser IOperationServiceInternal.GetUser(Api.Data.Security.ICredentials credentials)
        {
            var uo = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetUser", new Dictionary<string, object>{ {"ApiVersion", "V10"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
            Log.Trace(string.Format("Start method GetUser from plugin “{0}” ({1})", plugin.Name, uo));
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            using (PreventDisposing())
            {
                // The internal user is resolved from the credentials first and then projected back
                // into the plugin-facing type.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetUser operation", plugin.Name);
                var result = new Projector().CreateFrom(user);
                Log.Trace(string.Format("End method GetUser from plugin “{0}” with {1} ({2})", plugin.Name, result, uo));
                return result;
            }
        }

        IReadOnlyList<Api.Data.Security.IUser> IOperationServiceInternal.GetUsers(bool fromAllDepartments)
        {
            var uo = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetUsers", new Dictionary<string, object>{ {"ApiVersion", "V10"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
            Log.Trace(string.Format("Start method GetUsers from plugin “{0}” with argument(s) fromAllDepartments=\"{1}\" ({2})", plugin.Name, fromAllDepartments, uo));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUsers operation", plugin.Name);
                var projector = new Projector();
                // The projection is materialized with ToList so the returned list does not
                // re-query users when the plugin enumerates it.
                var result = GetUsers(fromAllDepartments).Select(e => projector.CreateFrom(e)).ToList();
                // Only the item count is traced, so the End line stays short for large staff
                // lists.
                Log.Trace(string.Format("End method GetUsers from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, uo));
                return result;
            }
        }

        /// <summary>
        /// Resolves the plugin-facing user to the internal user and returns that user's full name.
        /// </summary>
        Api.Data.Users.UserFullName IOperationServiceInternal.GetUserFullName(Api.Data.Security.IUser user)
        {
            var uo = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetUserFullName", new Dictionary<string, object>{ {"ApiVersion", "V10"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
            Log.Trace(string.Format("Start method GetUserFullName from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user == null ? (Guid?)null : user.Id, uo));
            // The user goes straight to GetUserFullName with no separate null check in this
            // method, unlike the other user operations here.
            var internalUser = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserFullName operation", plugin.Name);
                var result = GetUserFullName(internalUser);
                Log.Trace(string.Format("End method GetUserFullName from plugin “{0}” with {1} ({2})", plugin.Name, result, uo));
                return result;
            }
        }
    }
}
