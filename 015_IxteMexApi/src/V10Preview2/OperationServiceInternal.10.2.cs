/*
 * Gives plugins the V10Preview2 operation service. Each explicit interface method records a metric
 * tagged with the API version and the calling plugin's name and version, writes a Start trace
 * marked with a per-call Guid, and converts API-side arguments into host-side objects through the
 * Get...Source helpers. It then calls a class member inside a PreventDisposing scope and writes an
 * End trace marked with the same Guid. Read methods either return host results as they come or map
 * them through a fresh Data.Projector. The three delivery-changing methods need credentials and
 * non-null arguments, and they run only on an instance whose extensionPoint is None. All methods
 * share the plugin and extensionPoint fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Api.V10Preview2
{
    sealed internal partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Forwards a user-name lookup to the host. There is no null check here: a null user is
        /// traced with an empty id and passed to GetUserSource unchanged, so that helper decides
        /// what a null user leads to.
        /// </summary>
        UserFullName IOperationServiceInternal.GetUserFullName(IxteMex.Api.Data.Security.IUser user)
        {
            // A new Guid for each call goes into both the Start and End trace lines, so the two
            // can be paired when calls from several plugins interleave in the log.
            var calculationGuid = Guid.NewGuid();

            // The metric is recorded before any argument is looked at, so calls that later throw
            // are counted too.
            BrarovoMetrics.RecordWithTags("GetUserFullName", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            // The ?. operator keeps the trace line itself from throwing when user is null.
            Log.Trace($"Start method GetUserFullName from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({calculationGuid})");

            // The conversion runs before the scope opens, so an exception here leaves this method
            // before PreventDisposing is called.
            IUser userSource = GetUserSource(user);

            // The using statement disposes the scope returned by PreventDisposing when the block
            // ends, whether by return or by exception, so the host call and the End trace both run
            // inside it.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserFullName operation", plugin.Name);
                // An explicit interface implementation cannot be called by its simple name, so
                // this call resolves to a class member that takes the host user, not back to this
                // method.
                var result = GetUserFullName(userSource);

                // The result is written into the trace through its ToString.
                Log.Trace($"End method GetUserFullName from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Returns orders mapped into API objects. The two flags are passed unchanged to the class
        /// member GetOrders, which does the filtering.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetOrders", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetOrders from plugin “{plugin.Name}” with argument(s) includeDeleted=\"{includeDeleted}\" excludeDeliveryOrders=\"{excludeDeliveryOrders}\" ({calculationGuid})");

            using (PreventDisposing())
            {
                // A new Projector is created for each call, so no projector instance is shared
                // between calls.
                var projector = new Data.Projector();
                // ToList makes the lazy Select run now, inside the PreventDisposing scope; a
                // lazily returned sequence would be projected only after the scope was disposed.
                // Cast<IOrder> throws InvalidCastException if a projected item does not implement
                // IOrder. An empty source gives an empty list.
                var result = GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e)).Cast<IOrder>().ToList();

                // Only the count is traced, for example "with 0 items" for an empty list, never
                // the orders themselves.
                Log.Trace($"End method GetOrders from plugin “{plugin.Name}” with {result.Count} items ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Works like GetOrders for delivery orders, with only the includeDeleted flag.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetDeliveryOrders", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetDeliveryOrders from plugin “{plugin.Name}” with argument(s) includeDeleted=\"{includeDeleted}\" ({calculationGuid})");

            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // The explicit cast inside the Select does the same job as Cast in GetOrders and
                // fails the same way, with InvalidCastException.
                var result = GetDeliveryOrders(includeDeleted).Select(e => (IDeliveryOrder)projector.CreateFrom(e)).ToList();

                Log.Trace($"End method GetDeliveryOrders from plugin “{plugin.Name}” with {result.Count} items ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Returns all reserves mapped through a fresh Projector; it takes no filter arguments.
        /// </summary>
        IReadOnlyList<IReserve> IOperationServiceInternal.GetReserves()
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetReserves", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetReserves from plugin “{plugin.Name}” ({calculationGuid})");

            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // No cast is needed here. The List can be returned as IReadOnlyList<IReserve> only
                // because that interface is covariant and CreateFrom's result for a reserve is a
                // reference type implementing IReserve.
                var result = GetReserves().Select(e => projector.CreateFrom(e)).ToList();

                Log.Trace($"End method GetReserves from plugin “{plugin.Name}” with {result.Count} items ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Looks up organization details by id. The result is returned exactly as the host member
        /// produces it, with no projection.
        /// </summary>
        OrganizationDetailsInfo IOperationServiceInternal.GetOrganizationDetailsById(Guid eInvoiceOrganizationId)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetOrganizationDetailsById", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetOrganizationDetailsById from plugin “{plugin.Name}” with argument(s) eInvoiceOrganizationId=\"{eInvoiceOrganizationId}\" ({calculationGuid})");

            using (PreventDisposing())
            {
                // eInvoiceOrganizationId is passed on without any check.
                var result = GetOrganizationDetailsById(eInvoiceOrganizationId);

                Log.Trace($"End method GetOrganizationDetailsById from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Returns orders changed since a revision. revisionFrom is passed on with no range check,
        /// and the ChangedEntities result is not projected here.
        /// </summary>
        ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetChangedOrders", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetChangedOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" excludeDeliveryOrders=\"{excludeDeliveryOrders}\" ({calculationGuid})");

            using (PreventDisposing())
            {
                var result = GetChangedOrders(revisionFrom, excludeDeliveryOrders);

                // The End trace shows the ChangedEntities object through its ToString, not an item
                // count as the list methods do.
                Log.Trace($"End method GetChangedOrders from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Same pattern as GetChangedOrders for delivery orders, without the exclusion flag.
        /// </summary>
        ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetChangedDeliveryOrders", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetChangedDeliveryOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({calculationGuid})");

            using (PreventDisposing())
            {
                var result = GetChangedDeliveryOrders(revisionFrom);

                Log.Trace($"End method GetChangedDeliveryOrders from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Same pattern for kitchen orders; revisionFrom is forwarded as is.
        /// </summary>
        ChangedEntities<IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetChangedKitchenOrders", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetChangedKitchenOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({calculationGuid})");

            using (PreventDisposing())
            {
                var result = GetChangedKitchenOrders(revisionFrom);

                Log.Trace($"End method GetChangedKitchenOrders from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Same pattern for reserves; revisionFrom is forwarded as is.
        /// </summary>
        ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetChangedReserves", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetChangedReserves from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({calculationGuid})");

            using (PreventDisposing())
            {
                var result = GetChangedReserves(revisionFrom);

                Log.Trace($"End method GetChangedReserves from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Same pattern for stop-list items, except that the host member returns a
        /// ChangedStopListItemsDto, which is passed through as is.
        /// </summary>
        ChangedStopListItemsDto IOperationServiceInternal.GetChangedStopListItems(int revisionFrom)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetChangedStopListItems", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetChangedStopListItems from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({calculationGuid})");

            using (PreventDisposing())
            {
                var result = GetChangedStopListItems(revisionFrom);

                Log.Trace($"End method GetChangedStopListItems from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Unlike GetUserFullName, this method rejects a null argument, but only after the metric
        /// and the Start trace, so a null call is still counted and logged.
        /// </summary>
        bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("IsActiveForDeliveries", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method IsActiveForDeliveries from plugin “{plugin.Name}” with argument(s) discountType=\"{discountType?.Id}\" ({calculationGuid})");

            if (discountType == null)
                throw new ArgumentNullException("discountType");

            // The discount type is converted before the scope opens.
            var discountTypeSource = GetDiscountTypeSource(discountType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);
                // This calls a differently named member, IsActiveForDeliveriesImpl, with the
                // converted host object.
                var result = IsActiveForDeliveriesImpl(discountTypeSource);

                Log.Trace($"End method IsActiveForDeliveries from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Asks the host for the delivery terminal workload and maps the single result through a
        /// new Projector before returning it.
        /// </summary>
        IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("CalculateDeliveryTerminalWorkload", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” ({calculationGuid})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation", plugin.Name);
                // The host result is projected inside the scope, so the API object is complete
                // before the scope is disposed.
                var result = (new Data.Projector().CreateFrom(CalculateDeliveryTerminalWorkload()));

                Log.Trace($"End method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Gets the delivery section from GetDeliverySectionImpl and projects it into an
        /// IRestaurantSection.
        /// </summary>
        IRestaurantSection IOperationServiceInternal.GetDeliverySection()
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetDeliverySection", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetDeliverySection from plugin “{plugin.Name}” ({calculationGuid})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);
                var result = (new Data.Projector().CreateFrom(GetDeliverySectionImpl()));

                Log.Trace($"End method GetDeliverySection from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Reports whether delivery is active. There are no arguments, so there is nothing to check
        /// or convert.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryActive()
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("IsDeliveryActive", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method IsDeliveryActive from plugin “{plugin.Name}” ({calculationGuid})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation", plugin.Name);
                // This resolves to a parameterless class member with the same name, because the
                // explicit implementation cannot be reached by its simple name.
                var result = IsDeliveryActive();

                Log.Trace($"End method IsDeliveryActive from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Reports whether the given order has a VAT invoice; orderId goes to the host member
        /// unchecked and without conversion.
        /// </summary>
        bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("IsOrderHasVatInvoice", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method IsOrderHasVatInvoice from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({calculationGuid})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);
                var result = IsOrderHasVatInvoice(orderId);

                Log.Trace($"End method IsOrderHasVatInvoice from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Reports whether delivery confirmation is active, using the same pattern as
        /// IsDeliveryActive.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryConfirmationActive()
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("IsDeliveryConfirmationActive", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method IsDeliveryConfirmationActive from plugin “{plugin.Name}” ({calculationGuid})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation", plugin.Name);
                var result = IsDeliveryConfirmationActive();

                Log.Trace($"End method IsDeliveryConfirmationActive from plugin “{plugin.Name}” with {result} ({calculationGuid})");

                return result;
            }
        }

        /// <summary>
        /// Cancels a new delivery for a user. The checks run in a fixed order: credentials,
        /// delivery, cancelCause, then the extension point. When several are wrong, the first in
        /// that order decides the exception. cancelComment is not checked and may be null. It is
        /// written into the trace as given, while credentials never appear in any trace.
        /// </summary>
        void IOperationServiceInternal.CancelNewDelivery(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("CancelNewDelivery", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method CancelNewDelivery from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" cancelCause=\"{cancelCause?.Id}\" cancelComment=\"{cancelComment}\" ({calculationGuid})");


            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (delivery == null)
                throw new ArgumentNullException("delivery");
            if (cancelCause == null)
                throw new ArgumentNullException("cancelCause");
            // Only an instance whose extensionPoint is None may run this method. Any other
            // instance throws InvalidOperationException before any conversion or host call, so
            // nothing changes.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.");

            // Both arguments are converted before the scope opens, so a failed conversion stops
            // the call before the credentials are resolved.
            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);

            using (PreventDisposing())
            {
                // The acting user is resolved from the credentials inside the scope, and the
                // result is passed first to the host call.
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
                // The host member returns nothing, so the End trace has no result to show. An
                // exception from it skips the End trace but still disposes the scope.
                CancelNewDelivery(userSource, deliverySource, cancelCauseSource, cancelComment);

                Log.Trace($"End method CancelNewDelivery from plugin “{plugin.Name}” ({calculationGuid})");
            }
        }

        /// <summary>
        /// Uses the same guard order as CancelNewDelivery, without a cancel cause. throwOnChanges
        /// is traced and passed unchanged to the host member, which decides what it does.
        /// </summary>
        void IOperationServiceInternal.PrepareDeliveryForSending(IDeliveryOrder delivery, ICredentials credentials, bool throwOnChanges)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("PrepareDeliveryForSending", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method PrepareDeliveryForSending from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" throwOnChanges=\"{throwOnChanges}\" ({calculationGuid})");


            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (delivery == null)
                throw new ArgumentNullException("delivery");
            // As in CancelNewDelivery, an instance with any extensionPoint other than None is
            // refused before any conversion.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.");

            var deliverySource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);
                // The argument order differs from this method's own: the user comes first, then
                // the delivery, then the flag.
                PrepareDeliveryForSending(userSource, deliverySource, throwOnChanges);

                Log.Trace($"End method PrepareDeliveryForSending from plugin “{plugin.Name}” ({calculationGuid})");
            }
        }

        /// <summary>
        /// Sends a delivery for a user. It checks credentials, then delivery, then the extension
        /// point, and then follows the same convert, resolve and call sequence as the other
        /// delivery-changing methods.
        /// </summary>
        void IOperationServiceInternal.SendDelivery(IDeliveryOrder delivery, ICredentials credentials)
        {
            var calculationGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("SendDelivery", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method SendDelivery from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({calculationGuid})");


            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (delivery == null)
                throw new ArgumentNullException("delivery");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.");

            // The delivery is converted before the scope opens, as in the other delivery-changing
            // methods.
            var deliverySource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                // Credentials are resolved only after all checks and the conversion have passed.
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);
                SendDelivery(userSource, deliverySource);

                Log.Trace($"End method SendDelivery from plugin “{plugin.Name}” ({calculationGuid})");
            }
        }
    }
}
