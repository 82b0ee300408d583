/*
 * Implements the V10Preview1 operation-service calls that plugins make, as explicit
 * IOperationServiceInternal members that mostly hand the work to same-named helpers. Every member
 * follows the same path: record a metric tagged with the API version and the calling plugin's name
 * and version, write a start trace, check arguments and permissions, do the work inside a
 * PreventDisposing scope, then write an end trace. Plugin-side values such as payment, removal,
 * section, order type and cash register are turned into their matching sources before use, and
 * some results go back through a Projector. The extern alias keeps the V10Preview1 build of the
 * API types apart from the unaliased types that the using aliases below select.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Helpers;
using Brarovo.Telemetry;
using IOrderType = IxteMex.Api.Data.Organization.IOrderType;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;
using IRemovalType = IxteMex.Api.Data.Orders.IRemovalType;
using IRestaurantSection = IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IRestaurantKitchenSettings = IxteMex.Api.Data.Kitchen.IRestaurantKitchenSettings;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the kitchen settings read from Services.Config.CafeSetup, converted by a new
        /// Projector into the plugin-facing IRestaurantKitchenSettings type.
        /// </summary>
        IRestaurantKitchenSettings IOperationServiceInternal.GetRestaurantKitchenSettings()
        {
            // A fresh id for each call goes into both the start and end trace lines, so the two
            // lines can be matched. If the work throws, no end line is written.
            var methodInvocationId = Guid.NewGuid();
            // The metric is recorded before any check, so calls that later fail validation are
            // still counted.
            BrarovoMetrics.RecordWithTags("GetRestaurantKitchenSettings", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetRestaurantKitchenSettings from plugin “{plugin.Name}” ({methodInvocationId})");
            // The work runs inside the scope returned by PreventDisposing. The using statement
            // releases that scope on every exit path, including exceptions.
            using (PreventDisposing())
            {
                // The settings are read and projected inside the scope, so the plugin receives the
                // projected object rather than the config object itself.
                var result = new Projector().CreateFrom(Services.Config.CafeSetup.GetRestaurantKitchenSettings());
                Log.Trace($"End method GetRestaurantKitchenSettings from plugin “{plugin.Name}” with {result} ({methodInvocationId})");
                return result;
            }
        }

        /// <summary>
        /// Runs a plugin-supplied continuous operation. It is accepted only from a service with no
        /// extension point, or from one that includes the FilterHandlers flag.
        /// </summary>
        void IOperationServiceInternal.ExecuteContinuousOperation(IRemotableAction<IOperationService> continuousOperation)
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("ExecuteContinuousOperation", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            // The argument is logged before the null check, so a null still shows up in the trace
            // before the exception is thrown.
            Log.Trace($"Start method ExecuteContinuousOperation from plugin “{plugin.Name}” with argument(s) continuousOperation=\"{continuousOperation}\" ({methodInvocationId})");

            if (continuousOperation == null)
                throw new ArgumentNullException(nameof(continuousOperation));

            // Bitwise test on the extensionPoint flags. For example, None passes. FilterHandlers
            // combined with any other flag passes. A value with only other flags set fails the AND
            // test and throws InvalidOperationException.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.FilterHandlers) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “{nameof(ExecuteContinuousOperation)}” cannot be called using operation service of {extensionPoint} event handler.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
                // InvokeRemotable is called on the action, and its result is passed to the
                // ExecuteContinuousOperation overload.
                ExecuteContinuousOperation(continuousOperation.InvokeRemotable());
                Log.Trace($"End method ExecuteContinuousOperation from plugin “{plugin.Name}” ({methodInvocationId})");
            }
        }

        /// <summary>
        /// Looks up the cafe session for the given cash register and returns it through a
        /// Projector. Null cashRegister throws.
        /// </summary>
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetCafeSessionByCashRegister", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            // The ?. operator keeps this trace from throwing on null, so the ArgumentNullException
            // below is the error the caller sees.
            Log.Trace($"Start method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({methodInvocationId})");

            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            // The cash register is resolved to its source after the null check and before the
            // scope is entered. Any failure in that lookup happens before the scope is taken.
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCafeSessionByCashRegister operation", plugin.Name);
                // The session returned by the helper is passed through Projector.CreateFrom before
                // it goes back to the plugin.
                var result = new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterInfoSource));
                Log.Trace($"End method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with {result} ({methodInvocationId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the payment system key string for a payment type. The plugin's payment type is
        /// first resolved to its source.
        /// </summary>
        string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType)
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPaymentSystemKey", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method GetPaymentSystemKey from plugin “{plugin.Name}” with argument(s) paymentType=\"{paymentType?.Id}\" ({methodInvocationId})");

            // A null paymentType throws here, before GetPaymentTypeSource is reached.
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentSystemKey operation", plugin.Name);
                // The helper's string is returned as is, with no projection.
                var result = GetPaymentSystemKey(paymentTypeSource);
                Log.Trace($"End method GetPaymentSystemKey from plugin “{plugin.Name}” with {result} ({methodInvocationId})");
                return result;
            }
        }

        /// <summary>
        /// Forwards an Hrs card transaction for an order to the same-named helper. orderId is a
        /// Guid and is not checked. The three strings must be non-null, but empty strings are
        /// accepted.
        /// </summary>
        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("SendHrsCardTransactionToServer", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            // All four arguments, guest fields included, are written into the start trace before
            // any of them is checked.
            Log.Trace($"Start method SendHrsCardTransactionToServer from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" guestName=\"{guestName}\" guestId=\"{guestId}\" roomNumber=\"{roomNumber}\" ({methodInvocationId})");

            if (guestName == null)
                throw new ArgumentNullException(nameof(guestName));

            if (guestId == null)
                throw new ArgumentNullException(nameof(guestId));

            if (roomNumber == null)
                throw new ArgumentNullException(nameof(roomNumber));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SendHrsCardTransactionToServer operation", plugin.Name);
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
                Log.Trace($"End method SendHrsCardTransactionToServer from plugin “{plugin.Name}” ({methodInvocationId})");
            }
        }

        /// <summary>
        /// Returns the past order with the given id. The helper's PastOrder is returned without
        /// projection.
        /// </summary>
        PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId)
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPastOrder", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            // There is no argument check here, because a Guid cannot be null. Guid.Empty is passed
            // on unchanged.
            Log.Trace($"Start method GetPastOrder from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({methodInvocationId})");
            using (PreventDisposing())
            {
                var result = GetPastOrder(orderId);
                Log.Trace($"End method GetPastOrder from plugin “{plugin.Name}” with {result} ({methodInvocationId})");
                return result;
            }
        }

        /// <summary>
        /// Searches past orders by an optional order number and an optional close-time range. Each
        /// nullable filter is passed on as given. The call is logged and made with no further
        /// checks.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPastOrders", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method GetPastOrders from plugin “{plugin.Name}” with argument(s) orderNumber=\"{orderNumber}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" isEndOfOrderNumber=\"{isEndOfOrderNumber}\" ({methodInvocationId})");
            using (PreventDisposing())
            {
                // isEndOfOrderNumber is passed on unchanged to the helper, which decides how the
                // order number is matched.
                var result = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
                Log.Trace($"End method GetPastOrders from plugin “{plugin.Name}” with {result} ({methodInvocationId})");
                return result;
            }
        }

        /// <summary>
        /// Searches past orders by a payment-sum range and an optional close-time range.
        /// minPaymentSum is not checked against maxPaymentSum, so an inverted range is passed on as
        /// is.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime)
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPastOrdersBySum", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method GetPastOrdersBySum from plugin “{plugin.Name}” with argument(s) minPaymentSum=\"{minPaymentSum}\" maxPaymentSum=\"{maxPaymentSum}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" ({methodInvocationId})");
            using (PreventDisposing())
            {
                var result = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);
                Log.Trace($"End method GetPastOrdersBySum from plugin “{plugin.Name}” with {result} ({methodInvocationId})");
                return result;
            }
        }

        /// <summary>
        /// Searches past orders by external number within an optional close-time range.
        /// externalNumber is not null-checked here, and isPartOfExternalNumber is handed to the
        /// helper unchanged.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersByExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPastOrdersByExternalNumber", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method GetPastOrdersByExternalNumber from plugin “{plugin.Name}” with argument(s) externalNumber=\"{externalNumber}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" isPartOfExternalNumber=\"{isPartOfExternalNumber}\" ({methodInvocationId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPastOrdersByExternalNumber operation", plugin.Name);
                var result = GetPastOrderByCloseTimeIntervalAndExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber);
                Log.Trace($"End method GetPastOrdersByExternalNumber from plugin “{plugin.Name}” with {result} ({methodInvocationId})");
                return result;
            }
        }

        /// <summary>
        /// Stornos a whole past order for the given user. The order of steps is: required-argument
        /// checks, licence check, conversion of API types to sources, then user lookup and the
        /// storno inside the scope.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrder(
            PastOrder pastOrder,
            IPaymentType paymentType,
            IRemovalType removalType,
            IRestaurantSection restaurantSection,
            IOrderType orderType,
            ICredentials credentials,
            ChequeAdditionalInfo chequeAdditionalInfo,
            TaxationSystem? taxationSystem,
            OrganizationDetailsInfo organizationDetailsInfo)
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("StornoPastOrder", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            // Optional values such as orderType, chequeAdditionalInfo, taxationSystem and
            // organizationDetailsInfo may be null. Credentials are left out of the trace.
            Log.Trace($"Start method StornoPastOrder from plugin “{plugin.Name}” with argument(s) pastOrder=\"{pastOrder}\" paymentType=\"{paymentType?.Id}\" removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({methodInvocationId})");

            // Credentials are checked first. A call missing both credentials and pastOrder
            // therefore reports credentials.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (pastOrder == null)
                throw new ArgumentNullException(nameof(pastOrder));

            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            if (removalType == null)
                throw new ArgumentNullException(nameof(removalType));

            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            // The plugin must hold the IncomeTransactions licence flag. If the AND of its
            // AllowedOperations with that flag is None, LicenseRestrictionException is thrown
            // before any source lookup.
            if ((plugin.AllowedOperations & AllowedOperations.IncomeTransactions) == AllowedOperations.None)
                throw new LicenseRestrictionException($"Method “{nameof(StornoPastOrder)}” isn't licensed.");

            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            var removalTypeSource = GetRemovalTypeSource(removalType);

            var sectionSource = GetRestaurantSectionSource(restaurantSection);

            // orderType is optional. When it is null, a null source is passed to the helper
            // instead of calling GetOrderTypeSource.
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;

            using (PreventDisposing())
            {
                // The user is resolved from the credentials inside the scope, right before the
                // storno that acts on that user's behalf.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);
                StornoPastOrder(user, pastOrder, paymentTypeSource, removalTypeSource, sectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                Log.Trace($"End method StornoPastOrder from plugin “{plugin.Name}” ({methodInvocationId})");
            }
        }

        /// <summary>
        /// Same flow as StornoPastOrder, but it stornos a list of past order items rather than a
        /// whole order. The same null checks, licence rule and optional orderType handling apply.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrderItems(
            IReadOnlyList<PastOrderItem> items,
            IPaymentType paymentType,
            IRemovalType removalType,
            IRestaurantSection restaurantSection,
            IOrderType orderType,
            ICredentials credentials,
            ChequeAdditionalInfo chequeAdditionalInfo,
            TaxationSystem? taxationSystem,
            OrganizationDetailsInfo organizationDetailsInfo)
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("StornoPastOrderItems", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            // Only the number of items is traced, not their contents. The literal "null" is
            // written when items is null, so this line cannot throw before the null check.
            Log.Trace($"Start method StornoPastOrderItems from plugin “{plugin.Name}” with argument(s) items within {(items != null ? items.Count().ToString() : "null")} items paymentType=\"{paymentType?.Id}\" removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({methodInvocationId})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // An empty items list passes this check and goes on to the helper.
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            if (removalType == null)
                throw new ArgumentNullException(nameof(removalType));

            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            // Uses the same IncomeTransactions licence rule as the whole-order storno, with this
            // method's name in the message.
            if ((plugin.AllowedOperations & AllowedOperations.IncomeTransactions) == AllowedOperations.None)
                throw new LicenseRestrictionException($"Method “{nameof(StornoPastOrderItems)}” isn't licensed.");

            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            var removalTypeSource = GetRemovalTypeSource(removalType);

            var sectionSource = GetRestaurantSectionSource(restaurantSection);

            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name);
                // The items list goes to the helper unchanged. Only the payment, removal, section
                // and order type arguments are converted to sources first.
                StornoPastOrderItems(user, items, paymentTypeSource, removalTypeSource, sectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                Log.Trace($"End method StornoPastOrderItems from plugin “{plugin.Name}” ({methodInvocationId})");
            }
        }

        /// <summary>
        /// Lists the removal types offered for storno of past order items, each projected into the
        /// plugin-facing IRemovalType.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems()
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetRemovalTypesToStornoPastOrderItems", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetRemovalTypesToStornoPastOrderItems from plugin “{plugin.Name}” ({methodInvocationId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetRemovalTypesToStornoPastOrderItems operation", plugin.Name);
                // One Projector is created and reused for every element of the result.
                var projector = new Projector();
                // ToList runs the projection inside the scope. A deferred Select would instead be
                // enumerated by the caller after the scope had been released. The list also
                // provides the Count used in the end trace.
                var result = GetRemovalTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetRemovalTypesToStornoPastOrderItems from plugin “{plugin.Name}” with {result.Count} items ({methodInvocationId})");
                return result;
            }
        }

        /// <summary>
        /// Lists the payment types offered for storno of past order items. It uses the same
        /// single-projector, materialize-inside-the-scope pattern as the removal-type list.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPaymentTypesToStornoPastOrderItems", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetPaymentTypesToStornoPastOrderItems from plugin “{plugin.Name}” ({methodInvocationId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToStornoPastOrderItems operation", plugin.Name);
                var projector = new Projector();
                var result = GetPaymentTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetPaymentTypesToStornoPastOrderItems from plugin “{plugin.Name}” with {result.Count} items ({methodInvocationId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the taxation systems offered for storno of past order items, straight from the
        /// helper with no projection.
        /// </summary>
        IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
        {
            var methodInvocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetTaxationSystemsToStornoPastOrderItems", new Dictionary<string, object>
            {
                { "ApiVersion", "V10Preview1" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method GetTaxationSystemsToStornoPastOrderItems from plugin “{plugin.Name}” ({methodInvocationId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTaxationSystemsToStornoPastOrderItems operation", plugin.Name);
                var result = GetTaxationSystemsToStornoPastOrderItems();
                // The end trace formats the list object itself, not its item count as the two list
                // methods above do.
                Log.Trace($"End method GetTaxationSystemsToStornoPastOrderItems from plugin “{plugin.Name}” with {result} ({methodInvocationId})");
                return result;
            }
        }
    }
}
