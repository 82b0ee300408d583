/*
 * Explicit implementations of IOperationServiceInternal members that take API-level products,
 * product groups, users and credentials, resolve them to server-side sources, and project the
 * results back through Data.Projector. The assortment methods come in pairs: the Get form uses the
 * resolved source directly, while the Try form returns null when TryGetProductSource or
 * TryGetProductGroupSource yields nothing. The security operations share a different sequence:
 * record a telemetry metric tagged with the API version and the plugin's name and version, trace
 * the start under a fresh Guid, run the work inside a PreventDisposing scope, then trace the end
 * under the same Guid. Each reference-type argument is checked for null and throws
 * ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Throws on a null product but returns null when the product cannot be resolved. A
        /// resolved product with no sections yields an empty list instead, so callers can tell the
        /// two cases apart.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal
            .TryGetIncludedInMenuSectionsByProduct(IxteMex.Api.Data.Assortment.IProduct product) {
            Log.Trace($"Start method TryGetIncludedInMenuSectionsByProduct with {product}");
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            var productSource = TryGetProductSource(product);
            if (productSource == null) {
                return null;
            }
            // One projector instance is created per call and shared by every element in the Select
            // below.
            var projector = new Data.Projector();

            // ToList enumerates the sections once, before the end trace, so the returned list
            // holds what the source had at call time.
            var result = productSource.GetIncludedInMenuSections()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            Log.Trace($"End method TryGetIncludedInMenuSectionsByProduct with {result}");
            return result;
        }

        /// <summary>
        /// Non-Try counterpart of TryGetDisabledSizesByProduct. GetProductSource's result is used
        /// without a null branch, so this method has no null return path of its own.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Assortment.IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(
            IxteMex.Api.Data.Assortment.IProduct product) {
            Log.Trace($"Start method GetDisabledSizesByProduct with {product}");
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            var productSource = GetProductSource(product);
            var projector = new Data.Projector();

            var result = productSource.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();

            Log.Trace($"End method GetDisabledSizesByProduct with {result}");
            return result;
        }

        /// <summary>
        /// Same projection as GetDisabledSizesByProduct, except an unresolved product returns null
        /// instead of reaching GetDisabledSizes.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Assortment.IProductSize> IOperationServiceInternal
            .TryGetDisabledSizesByProduct(IxteMex.Api.Data.Assortment.IProduct product) {
            Log.Trace($"Start method TryGetDisabledSizesByProduct with {product}");
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            var productSource = TryGetProductSource(product);
            if (productSource == null) {
                return null;
            }
            var projector = new Data.Projector();

            var result = productSource.GetDisabledSizes()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            Log.Trace($"End method TryGetDisabledSizesByProduct with {result}");
            return result;
        }

        /// <summary>
        /// Reads the ModifierSchemaAdditions property of the resolved product and projects each
        /// entry to an ITemplatedModifierParams.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Assortment.ITemplatedModifierParams> IOperationServiceInternal
            .GetTemplatedModifiersParamsByProduct(IxteMex.Api.Data.Assortment.IProduct product) {
            Log.Trace($"Start method GetTemplatedModifiersParamsByProduct with {product}");
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            var productSource = GetProductSource(product);
            var projector = new Data.Projector();

            var result = productSource.ModifierSchemaAdditions
                .Select(e => projector.CreateFrom(e))
                .ToList();

            Log.Trace($"End method GetTemplatedModifiersParamsByProduct with {result}");
            return result;
        }

        /// <summary>
        /// Try form of GetTemplatedModifiersParamsByProduct. It returns null when the product
        /// source cannot be found, and otherwise returns a list that may be empty.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Assortment.ITemplatedModifierParams> IOperationServiceInternal
            .TryGetTemplatedModifiersParamsByProduct(IxteMex.Api.Data.Assortment.IProduct product) {
            Log.Trace($"Start method TryGetTemplatedModifiersParamsByProduct with {product}");
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            var productSource = TryGetProductSource(product);
            if (productSource == null) {
                return null;
            }
            var projector = new Data.Projector();

            var result = productSource.ModifierSchemaAdditions
                .Select(e => projector.CreateFrom(e))
                .ToList();

            Log.Trace($"End method TryGetTemplatedModifiersParamsByProduct with {result}");
            return result;
        }

        /// <summary>
        /// Returns the projected Parent of the resolved group, or null when the group itself cannot
        /// be resolved.
        /// </summary>
        IxteMex.Api.Data.Assortment.IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(
            IxteMex.Api.Data.Assortment.IProductGroup productGroup) {
            Log.Trace($"Start method TryGetParentByProductGroup with {productGroup}");
            if (productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null) {
                return null;
            }

            // A fresh projector is created inline because only one value is projected here.
            var result = new Data.Projector().CreateFrom(productGroupSource.Parent);
            Log.Trace($"End method GetParentByProductGroup with {result}");
            return result;
        }

        /// <summary>
        /// Lists the group's products with deleted ones removed, ordered by Position and then by
        /// Name.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Assortment.IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(
            IxteMex.Api.Data.Assortment.IProductGroup productGroup) {
            Log.Trace($"Start method GetChildProductsByProductGroup with {productGroup}");
            if (productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            var productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();

            // Example: children at positions 2, 1 and 1 named B, C and A come out as A, C, B. The
            // two position-1 entries are ordered by name, and position 2 comes last.
            var result = Services.Products.GetChildProducts(productGroupSource)
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position)
                .ThenBy(product => product.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();

            Log.Trace($"End method GetChildProductsByProductGroup with {result}");
            return result;
        }

        /// <summary>
        /// Same filter and ordering as GetChildProductsByProductGroup. The only difference is a
        /// null return when the group source is missing.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Assortment.IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(
            IxteMex.Api.Data.Assortment.IProductGroup productGroup) {
            Log.Trace($"Start method TryGetChildProductsByProductGroup with {productGroup}");
            if (productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null) {
                return null;
            }
            var projector = new Data.Projector();

            var result = Services.Products.GetChildProducts(productGroupSource)
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position)
                .ThenBy(product => product.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();

            Log.Trace($"End method TryGetChildProductsByProductGroup with {result}");
            return result;
        }

        /// <summary>
        /// Returns only the direct subgroups of the group, ordered by Position then Name.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Assortment.IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(
            IxteMex.Api.Data.Assortment.IProductGroup productGroup) {
            Log.Trace($"Start method GetChildGroupsByProductGroup with {productGroup}");
            if (productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            var productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();

            // Loads every not-deleted server product group and keeps those whose Parent is this
            // source. The == on these interface-typed values is reference equality, so a match
            // needs the same instance. Grandchildren are not included, and the cost grows with the
            // total number of groups.
            var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                            .Where(subGroup => subGroup.Parent == productGroupSource)
                            .OrderBy(subGroup => subGroup.Position)
                            .ThenBy(subGroup => subGroup.Name)
                            .Select(e => projector.CreateFrom(e))
                            .ToList();

            Log.Trace($"End method GetChildGroupsByProductGroup with {result}");
            return result;
        }

        /// <summary>
        /// Try form of GetChildGroupsByProductGroup. It returns null rather than an empty list when
        /// the parent group cannot be resolved.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Assortment.IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(
            IxteMex.Api.Data.Assortment.IProductGroup productGroup) {
            Log.Trace($"Start method TryGetChildGroupsByProductGroup with {productGroup}");
            if (productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null) {
                return null;
            }

            var projector = new Data.Projector();

            var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                            .Where(subGroup => subGroup.Parent == productGroupSource)
                            .OrderBy(subGroup => subGroup.Position)
                            .ThenBy(subGroup => subGroup.Name)
                            .Select(e => projector.CreateFrom(e))
                            .ToList();

            Log.Trace($"End method TryGetChildGroupsByProductGroup with {result}");
            return result;
        }

        /// <summary>
        /// First of the plugin-facing security operations. Each one follows the telemetry, trace,
        /// PreventDisposing, trace sequence and shares its fields with the others.
        /// </summary>
        IxteMex.Api.Data.Security.ICredentials IOperationServiceInternal.GetDefaultCredentials() {
            // The operation name is taken from nameof, so the telemetry key and the log text
            // follow any rename of the member.
            const string operationName = nameof(GetDefaultCredentials);

            // A new Guid per call ties this call's start and end trace lines together when calls
            // overlap in the log.
            var operationSessionId = Guid.NewGuid();

            // Telemetry is recorded before any other work, so a call that later throws is still
            // counted.
            Telemetry.BrarovoMetrics.RecordWithTags(operationName, new Dictionary<string, object> {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version,
            });

            Log.Trace($"Start method {operationName} from plugin “{plugin.Name}” ({operationSessionId})");

            // The underlying call runs inside this scope, and the using block closes it on both
            // return and exception.
            using (PreventDisposing()) {
                Log.DebugFormat(
                    "Plugin “{0}” is calling {1} operation",
                    plugin.Name, operationName);

                // An explicit interface implementation cannot be called by its simple name, so
                // this call binds to the class's own GetDefaultCredentials member, not back to
                // this method.
                var result = GetDefaultCredentials();

                Log.Trace(
                    $"End method {operationName} from plugin “{plugin.Name}” with {result} ({operationSessionId})");

                return result;
            }
        }

        /// <summary>
        /// Authenticates from a PIN string and returns the credentials produced by the class's own
        /// AuthenticateByPin.
        /// </summary>
        IxteMex.Api.Data.Security.ICredentials IOperationServiceInternal.AuthenticateByPin(string pin) {
            const string operationName = nameof(AuthenticateByPin);

            var operationSessionId = Guid.NewGuid();

            Telemetry.BrarovoMetrics.RecordWithTags(operationName, new Dictionary<string, object> {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version,
            });

            // The PIN is written as *** so its value never reaches the trace log.
            Log.Trace(
                $"Start method {operationName} from plugin “{plugin.Name}” with argument(s) pin=\"***\" ({operationSessionId})");

            // The null check comes after telemetry and the start trace, so a null PIN is still
            // counted and traced before it throws.
            if (pin == null) {
                throw new ArgumentNullException(nameof(pin));
            }

            using (PreventDisposing()) {
                Log.DebugFormat(
                    "Plugin “{0}” is calling {1} operation",
                    plugin.Name, operationName);

                var result = AuthenticateByPin(pin);

                Log.Trace(
                    $"End method {operationName} from plugin “{plugin.Name}” with {result} ({operationSessionId})");

                return result;
            }
        }

        /// <summary>
        /// Resolves the API user to its server-side source and authenticates it together with the
        /// given client id.
        /// </summary>
        IxteMex.Api.Data.Security.ICredentials IOperationServiceInternal.AuthenticateByUser(
            IxteMex.Api.Data.Security.IUser user,
            Guid clientId) {
            const string operationName = nameof(AuthenticateByUser);

            var operationSessionId = Guid.NewGuid();

            Telemetry.BrarovoMetrics.RecordWithTags(operationName, new Dictionary<string, object> {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version,
            });

            // The trace uses user?.Id because it runs before the null check below. A null user
            // therefore logs an empty id instead of throwing here.
            Log.Trace(
                $"Start method {operationName} from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" clientId=\"{clientId}\" ({operationSessionId})");

            if (user == null) {
                throw new ArgumentNullException(nameof(user));
            }

            // The user is resolved before the PreventDisposing scope is entered, so a resolution
            // failure happens outside that scope.
            var userSource = GetUserSource(user);

            using (PreventDisposing()) {
                Log.DebugFormat(
                    "Plugin “{0}” is calling {1} operation",
                    plugin.Name, operationName);

                // Binds to the class's AuthenticateByUser overload that takes the resolved user
                // source, not to this interface member.
                var result = AuthenticateByUser(userSource, clientId);

                Log.Trace(
                    $"End method {operationName} from plugin “{plugin.Name}” with {result} ({operationSessionId})");

                return result;
            }
        }

        /// <summary>
        /// Maps credentials to the user they belong to and returns that user in API form.
        /// </summary>
        IxteMex.Api.Data.Security.IUser IOperationServiceInternal.GetUser(IxteMex.Api.Data.Security.ICredentials credentials) {
            const string operationName = nameof(GetUser);

            var operationSessionId = Guid.NewGuid();

            Telemetry.BrarovoMetrics.RecordWithTags(operationName, new Dictionary<string, object> {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version,
            });

            // Unlike AuthenticateByPin and AuthenticateByUser, no argument values are written in
            // the start trace here.
            Log.Trace(
                $"Start method {operationName} from plugin “{plugin.Name}” ({operationSessionId})");

            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            // In this method the lookup itself runs inside the PreventDisposing scope, before the
            // debug message.
            using (PreventDisposing()) {
                // Calls the class's own GetUser member. Its result is a server-side user, which is
                // projected below.
                var userSource = GetUser(credentials);

                Log.DebugFormat(
                    "Plugin “{0}” is calling {1} operation",
                    plugin.Name, operationName);

                var result = new Data.Projector().CreateFrom(userSource);
                Log.Trace(
                    $"End method {operationName} from plugin “{plugin.Name}” with {result} ({operationSessionId})");

                return result;
            }
        }

        /// <summary>
        /// Returns all users projected to the API form. The fromAllDepartments flag is passed
        /// through unchanged to the class's own GetUsers.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Security.IUser> IOperationServiceInternal.GetUsers(
            bool fromAllDepartments) {
            const string operationName = nameof(GetUsers);

            var operationSessionId = Guid.NewGuid();

            Telemetry.BrarovoMetrics.RecordWithTags(operationName, new Dictionary<string, object> {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version,
            });

            Log.Trace(
                $"Start method {operationName} from plugin “{plugin.Name}” with argument(s) fromAllDepartments=\"{fromAllDepartments}\" ({operationSessionId})");

            using (PreventDisposing()) {
                Log.DebugFormat(
                    "Plugin “{0}” is calling {1} operation",
                    plugin.Name, operationName);

                var projector = new Data.Projector();

                // The list is fully built here, inside the scope, so no lazy enumeration is left
                // to run after PreventDisposing ends.
                var result = GetUsers(fromAllDepartments).Select(e => projector.CreateFrom(e)).ToList();
                // The end trace records only the number of users returned, not their details.
                Log.Trace(
                    $"End method {operationName} from plugin “{plugin.Name}” with {result.Count} items ({operationSessionId})");

                return result;
            }
        }
    }
}
