/*
 * Exposes to internal extensions, as explicit IOperationServiceInternal members of this partial
 * class, queries for child product groups, credentials, users, orders, reserves, change sets and
 * delivery settings. All but the first member follow one path: record a metric tagged with API
 * version V9 and the calling plugin's name and version, trace the call, reject null arguments,
 * turn API objects into server-side sources, then call the class's own matching member inside a
 * PreventDisposing scope and return its value. Some members hand server entities back through a
 * fresh Projector and others return the value as is. Shared state is the plugin field, Log and
 * Services.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Users;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IProductGroup = IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductGroup;
using IUser = IxteMexApiV9::IxteMex.Api.Data.Security.IUser;
using ICredentials = IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    /// <summary>
    /// Методы, используемые внутренними расширениями
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the direct child groups of a product group as API objects, or null when the
        /// group can't be matched to a server group. Unlike the other members in this file, it
        /// records no metric and runs outside any PreventDisposing scope.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            Log.Trace("Start method TryGetChildGroupsByProductGroup with " + productGroup);

            // Only null is rejected here; a group that exists on the API side but has no server
            // counterpart is handled below by returning null rather than throwing.
            if (productGroup == null) { throw new ArgumentNullException("productGroup"); }

            // Maps the API group to its server-side entity; the result is the reference compared
            // against each candidate's Parent below.
            var groupSrc = TryGetProductGroupSource(productGroup);
            if (groupSrc == null)
            {
                // Returning null rather than an empty list lets the caller tell an unresolved
                // group from a group that has no children.
                return null;
            }

            // One Projector serves every child in the query below.
            var projector = new Projector();
            // Keeps only groups whose Parent is the resolved group, so grandchildren are left out;
            // sorts by Position, then by Name within equal positions. For example, children
            // (Position 1, "B"), (1, "A"), (0, "C") come out as C, A, B. ToList runs the whole
            // query once and returns a list, so a group with no children yields an empty list.
            var childrenGroups = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => subGroup.Parent == groupSrc).OrderBy(subGroup => subGroup.Position)
                .ThenBy(subGroup => subGroup.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList<IProductGroup>();

            Log.Trace("End method TryGetChildGroupsByProductGroup with " + childrenGroups);

            return childrenGroups;
        }

        #region Copy-paste from OperationService

        /// <summary>
        /// Returns the default credentials from the class's own GetDefaultCredentials unchanged,
        /// with no projection step.
        /// </summary>
        ICredentials IOperationServiceInternal.GetDefaultCredentials()
        {
            // The metric is named after the IOperationService member, not the internal interface
            // member, and is recorded before any argument check, so calls that then fail are still
            // counted.
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetDefaultCredentials), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetDefaultCredentials));
            // Everything that touches server data runs inside the scope returned by
            // PreventDisposing; the using block disposes that scope when the method returns or
            // throws.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDefaultCredentials operation", plugin.Name);
                // The credentials object goes to the plugin exactly as the class method returns
                // it; the end trace relies on its ToString.
                ICredentials credentials = GetDefaultCredentials();
                Log.Trace("End method GetDefaultCredentials with " + credentials);
                return credentials;
            }
        }

        /// <summary>
        /// Authenticates by PIN through the class's own AuthenticateByPin and returns its
        /// credentials as is.
        /// </summary>
        ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.AuthenticateByPin), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            // The PIN is written as *** so its value never reaches the trace log.
            Log.Trace("Start method " + nameof(IOperationServiceInternal.AuthenticateByPin) + " with argument(s) pin=*** ");

            // Only null is rejected; an empty or malformed PIN passes on to AuthenticateByPin,
            // which decides the outcome.
            if (pin == null) { throw new ArgumentNullException("pin"); }


            // The null check runs before the scope is entered, so an ArgumentNullException leaves
            // PreventDisposing untouched.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
                ICredentials credentials = AuthenticateByPin(pin);
                Log.Trace("End method AuthenticateByPin with " + credentials);
                return credentials;
            }
        }

        /// <summary>
        /// Authenticates as a given user for a given client id: the API user is first turned into
        /// its server source, then passed with the id to the class's own AuthenticateByUser.
        /// </summary>
        ICredentials IOperationServiceInternal.AuthenticateByUser(IUser user, Guid clientId)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.AuthenticateByUser), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            // User and clientId are formatted through their ToString into the trace message.
            Log.Trace(string.Format("Start method " + nameof(IOperationServiceInternal.AuthenticateByUser) +
                " with argument(s) user={0} clientId={1} ", user, clientId));

            // The null check must come before GetUserSource, which is given the user on the next
            // step.
            if (user == null) { throw new ArgumentNullException("user"); }

            // The user is resolved before the PreventDisposing scope opens, so any failure in this
            // lookup happens outside that scope.
            var userSrc = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByUser operation", plugin.Name);
                // clientId is passed on unchanged; Guid.Empty is not rejected here.
                ICredentials credentials = AuthenticateByUser(userSrc, clientId);
                Log.Trace("End method AuthenticateByUser with " + credentials);
                return credentials;
            }
        }

        /// <summary>
        /// Looks up the user behind a set of credentials and returns it as an API object built by a
        /// Projector.
        /// </summary>
        IUser IOperationServiceInternal.GetUser(ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetUser), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetUser));

            if (credentials == null) { throw new ArgumentNullException("credentials"); }

            using (PreventDisposing())
            {
                // The debug entry is written after this call, so if GetUser throws, only the start
                // trace and the metric remain in the logs.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetUser operation", plugin.Name);

                // Unlike the credentials methods, the server user is not returned directly; a
                // Projector builds the API-side IUser from it.
                var projector = new Projector();
                var retUser = projector.CreateFrom(user);

                Log.Trace("End method GetUser with " + retUser);
                return retUser;
            }
        }

        /// <summary>
        /// Returns all users as API objects; the fromAllDepartments flag goes straight through to
        /// the class's own GetUsers.
        /// </summary>
        IReadOnlyList<IUser> IOperationServiceInternal.GetUsers(bool fromAllDepartments)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetUsers), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetUsers) + " with argument(s) fromAllDepartments=" + fromAllDepartments + " ");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUsers operation", plugin.Name);
                var projector = new Projector();
                // ToList runs the lazy Select inside the PreventDisposing scope, so every user is
                // projected before the scope is disposed; returning the bare query would defer
                // projection until after disposal.
                var result = GetUsers(fromAllDepartments).Select(e => projector.CreateFrom(e)).ToList<IUser>();
                Log.Trace("End method GetUsers with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// Returns a user's full name by resolving the API user to its server source and passing
        /// that to the class's own GetUserFullName.
        /// </summary>
        UserFullName IOperationServiceInternal.GetUserFullName(IUser user)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetUserFullName), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetUserFullName) + " with argument(s) user=" + user + " ");


            // The user is resolved before the scope opens, as in AuthenticateByUser.
            var userSrc = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserFullName operation", plugin.Name);
                var retUserName = GetUserFullName(userSrc);
                Log.Trace("End method GetUserFullName with " + retUserName);
                return retUserName;
            }
        }

        /// <summary>
        /// Returns orders projected to API objects; both flags are passed unchanged to the class's
        /// own GetOrders, and the end trace records only the item count.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetOrders), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetOrders) + " with argument(s) includeDeleted=" +
                      includeDeleted + " excludeDeliveryOrders=" + excludeDeliveryOrders + " ");


            using (PreventDisposing())
            {
                var projector = new Projector();
                // Materializing with ToList keeps all projection work inside the PreventDisposing
                // scope.
                var result = GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e))
                    .ToList<IOrder>();
                Log.Trace("End method GetOrders with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// Returns delivery orders projected to API objects, with includeDeleted passed through
        /// unchanged.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetDeliveryOrders), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetDeliveryOrders) + " with argument(s) includeDeleted=" +
                      includeDeleted + " ");
            using (PreventDisposing())
            {
                var projector = new Projector();
                // Each projected item is cast to IDeliveryOrder, so an item of another type would
                // throw InvalidCastException while ToList runs, still inside the scope.
                var result = GetDeliveryOrders(includeDeleted).Select(e => (IDeliveryOrder)projector.CreateFrom(e))
                    .ToList<IDeliveryOrder>();

                Log.Trace("End method GetDeliveryOrders with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// Returns all reserves, each projected to an API object, and traces only their count.
        /// </summary>
        IReadOnlyList<IReserve> IOperationServiceInternal.GetReserves()
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetReserves), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetReserves));
            using (PreventDisposing())
            {
                var projector = new Projector();
                var result = GetReserves().Select(e => projector.CreateFrom(e)).ToList<IReserve>();
                Log.Trace("End method GetReserves with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// Fetches organization details for the given id from the class's own
        /// GetOrganizationDetailsById and returns them without projection; the id is not checked
        /// here.
        /// </summary>
        OrganizationDetailsInfo IOperationServiceInternal.GetOrganizationDetailsById(Guid eInvoiceOrganizationId)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetOrganizationDetailsById), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetOrganizationDetailsById) + " with argument(s) " +
                      nameof(eInvoiceOrganizationId) + "=" + eInvoiceOrganizationId + " ");
            using (PreventDisposing())
            {
                var organizationDetailsInfo = GetOrganizationDetailsById(eInvoiceOrganizationId);
                Log.Trace("End method GetOrganizationDetailsById with " + organizationDetailsInfo);
                return organizationDetailsInfo;
            }
        }

        /// <summary>
        /// Returns the orders changed since revisionFrom as the ChangedEntities value built by the
        /// class's own GetChangedOrders, with no projection step here.
        /// </summary>
        ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetChangedOrders), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetChangedOrders) + " with argument(s) " + nameof(revisionFrom) +
                      "=" + revisionFrom + " " + nameof(excludeDeliveryOrders) + "=" + excludeDeliveryOrders + " ");


            using (PreventDisposing())
            {
                // revisionFrom is passed on as given; no range check happens in this method, so
                // zero or negative values reach GetChangedOrders unchanged.
                var result = GetChangedOrders(revisionFrom, excludeDeliveryOrders);
                Log.Trace("End method GetChangedOrders with " + result);
                return result;
            }
        }

        /// <summary>
        /// Returns delivery orders changed since revisionFrom, passing the revision through
        /// unchanged and returning the result as is.
        /// </summary>
        ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetChangedDeliveryOrders), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetChangedDeliveryOrders) + " with argument(s) " +
                      nameof(revisionFrom) + "=" + revisionFrom + " ");

            using (PreventDisposing())
            {
                var result = GetChangedDeliveryOrders(revisionFrom);
                Log.Trace("End method GetChangedDeliveryOrders with " + result);
                return result;
            }
        }

        /// <summary>
        /// Returns kitchen orders changed since revisionFrom in the same way: no checks and no
        /// projection, only metric, trace and scope.
        /// </summary>
        ChangedEntities<IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetChangedKitchenOrders), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetChangedKitchenOrders) + " with argument(s) " +
                      nameof(revisionFrom) + "=" + revisionFrom + " ");


            using (PreventDisposing())
            {
                var result = GetChangedKitchenOrders(revisionFrom);
                Log.Trace("End method GetChangedKitchenOrders with " + result);
                return result;
            }
        }

        /// <summary>
        /// Returns reserves changed since revisionFrom; the ChangedEntities result comes straight
        /// from GetChangedReserves.
        /// </summary>
        ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetChangedReserves), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetChangedReserves) + " with argument(s) " +
                      nameof(revisionFrom) + "=" + revisionFrom + " ");


            using (PreventDisposing())
            {
                var result = GetChangedReserves(revisionFrom);
                Log.Trace("End method GetChangedReserves with " + result);
                return result;
            }
        }

        /// <summary>
        /// Returns stop-list changes since revisionFrom as the ChangedStopListItemsDto built by
        /// GetChangedStopListItems.
        /// </summary>
        ChangedStopListItemsDto IOperationServiceInternal.GetChangedStopListItems(int revisionFrom)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetChangedStopListItems), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetChangedStopListItems) + " with argument(s) " +
                      nameof(revisionFrom) + "=" + revisionFrom + " ");


            using (PreventDisposing())
            {
                var result = GetChangedStopListItems(revisionFrom);
                Log.Trace("End method GetChangedStopListItems with " + result);
                return result;
            }
        }

        /// <summary>
        /// Reports whether a discount type is active for deliveries by resolving it to its server
        /// source and passing that to IsActiveForDeliveriesImpl.
        /// </summary>
        bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.IsActiveForDeliveries), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.IsActiveForDeliveries) + " with argument(s) " +
                      nameof(discountType) + "=" + discountType + " ");

            if (discountType == null) { throw new ArgumentNullException("discountType"); }

            // Resolution happens after the null check and before the scope, matching the order
            // used for users.
            var discountTypeSource = GetDiscountTypeSource(discountType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);

                var result = IsActiveForDeliveriesImpl(discountTypeSource);
                Log.Trace("End method IsActiveForDeliveries with " + result);
                return result;
            }
        }

        /// <summary>
        /// Computes the delivery terminal workload and hands it back through a new Projector as an
        /// API object.
        /// </summary>
        IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.CalculateDeliveryTerminalWorkload), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.CalculateDeliveryTerminalWorkload));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation", plugin.Name);
                // The server result is projected inside the scope, so the returned object is the
                // projected one, not the server entity.
                var deliveryWorkload = new Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
                Log.Trace("End method CalculateDeliveryTerminalWorkload with " + deliveryWorkload);
                return deliveryWorkload;
            }
        }

        /// <summary>
        /// Returns the delivery section, built by GetDeliverySectionImpl and projected to an API
        /// object inside the scope.
        /// </summary>
        IRestaurantSection IOperationServiceInternal.GetDeliverySection()
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetDeliverySection), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.GetDeliverySection));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);
                var section = new Projector().CreateFrom(GetDeliverySectionImpl());
                Log.Trace("End method GetDeliverySection with " + section);
                return section;
            }
        }

        /// <summary>
        /// Returns the flag from the class's own IsDeliveryActive unchanged.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryActive()
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.IsDeliveryActive), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.IsDeliveryActive));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation", plugin.Name);
                var retValue = IsDeliveryActive();
                Log.Trace("End method IsDeliveryActive with " + retValue);
                return retValue;
            }
        }

        /// <summary>
        /// Checks whether the order with the given id has a VAT invoice; orderId is passed through
        /// as given, including Guid.Empty.
        /// </summary>
        bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.IsOrderHasVatInvoice), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.IsOrderHasVatInvoice) + " with argument(s) " +
                      nameof(orderId) + "=" + orderId + " ");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);
                var retValue = IsOrderHasVatInvoice(orderId);
                Log.Trace("End method IsOrderHasVatInvoice with " + retValue);
                return retValue;
            }
        }

        /// <summary>
        /// Returns the flag from the class's own IsDeliveryConfirmationActive, wrapped in the same
        /// metric, trace and scope steps as the other members.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryConfirmationActive()
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.IsDeliveryConfirmationActive), new Dictionary<string, object>
                {
                    {"ApiVersion", "V9"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            Log.Trace("Start method " + nameof(IOperationServiceInternal.IsDeliveryConfirmationActive));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation", plugin.Name);
                var retValue = IsDeliveryConfirmationActive();
                Log.Trace("End method IsDeliveryConfirmationActive with " + retValue);
                return retValue;
            }
        }

        #endregion
    }
}
