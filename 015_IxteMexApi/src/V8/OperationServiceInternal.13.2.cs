/*
 * Exposes the V8 operation-service calls to a plugin by wrapping each one in a fixed sequence. The
 * sequence runs: a start trace tagged with a fresh GUID, argument null checks, then license or
 * extension-point checks. Next, plugin-side API objects are resolved to server-side source
 * objects. Finally, inside a PreventDisposing scope, a metrics event tagged with the API version
 * and the plugin's name and version is recorded, the work is delegated to a same-named overload
 * taking server-side arguments, and an end trace carrying the same GUID is written. The plugin
 * field supplies the name, version and AllowedOperations, and the extensionPoint field limits the
 * service calls.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Data.Timestamped;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using IRestaurantSection = IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using IOrderType = IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType;
using IKitchenOrder = IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IPaymentType = IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType;
using IRemovalType = IxteMexApiV8::IxteMex.Api.Data.Orders.IRemovalType;
using IRole = IxteMexApiV8::IxteMex.Api.Data.Security.IRole;
using IUser = IxteMexApiV8::IxteMex.Api.Data.Security.IUser;
using PastOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.PastOrder;
using PastOrderItem = IxteMexApiV8::IxteMex.Api.Data.Orders.PastOrderItem;
using TaxationSystem = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.TaxationSystem;
using Brarovo.Telemetry;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	/// <summary>
	/// Each member is an explicit IOperationServiceInternal implementation, so it can only be
	/// reached through the interface. The unqualified calls inside each body go to other members
	/// taking already-resolved arguments, not back to these wrappers.
	/// </summary>
	internal sealed class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal members

		/// <summary>
		/// None of the filters are required, so no argument is validated. All four values,
		/// including isEndOfOrderNumber, go unchanged to GetPastOrderByCloseTimeIntervalAndNumber.
		/// </summary>
		IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
		{
			// The GUID appears in both the start and end trace lines, so the pair for one call can
			// be matched when calls from several plugins interleave in the log.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method {nameof(GetPastOrders)} from plugin “{plugin.Name}” with argument(s) {nameof(orderNumber)}=\"{orderNumber}\" {nameof(minCloseTime)}=\"{minCloseTime}\" " +
				$"{nameof(maxCloseTime)}=\"{maxCloseTime}\" {nameof(isEndOfOrderNumber)}=\"{isEndOfOrderNumber}\" ({guid})");
			// Both the metrics record and the delegated call sit inside this using block, so the
			// scope from PreventDisposing is disposed on every exit, including when the delegated
			// call throws.
			using (PreventDisposing())
			{
				// Every method records one event named after itself with the same three tag keys.
				// A new method should copy the keys exactly so its events group with the others.
				BrarovoMetrics.RecordWithTags("GetPastOrders", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				// The result is written into the end trace through string interpolation, so the
				// log shows whatever the collection's ToString returns, not its individual orders.
				var result = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
				Log.Trace($"End method {nameof(GetPastOrders)} from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		/// <summary>
		/// There is no check that minPaymentSum is at most maxPaymentSum, and no null check. The
		/// bounds and the optional close-time range go unchanged to GetPastOrdersByPaymentSum.
		/// </summary>
		IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime)
		{
			var guid = Guid.NewGuid();
			Log.Trace($"Start method {nameof(GetPastOrdersBySum)} from plugin “{plugin.Name}” with argument(s) {nameof(minPaymentSum)}=\"{minPaymentSum}\" " +
				$"{nameof(maxPaymentSum)}=\"{maxPaymentSum}\" {nameof(minCloseTime)}=\"{minCloseTime}\" {nameof(maxCloseTime)}=\"{maxCloseTime}\" ({guid})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetPastOrdersBySum", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				var result = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);
				Log.Trace($"End method {nameof(GetPastOrdersBySum)} from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		/// <summary>
		/// The required arguments are credentials, pastOrder, paymentType, removalType and
		/// restaurantSection. orderType, chequeAdditionalInfo, taxationSystem and
		/// organizationDetailsInfo may be null and are passed on as given.
		/// </summary>
		void IOperationServiceInternal.StornoPastOrder(PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
		{
			var guid = Guid.NewGuid();
			// The trace runs before validation, so it uses ?.Id on each argument. A null argument
			// shows as an empty value in the log instead of throwing there.
			Log.Trace(
				$"Start method {nameof(StornoPastOrder)} from plugin “{plugin.Name}” with argument(s) {nameof(pastOrder)}=\"{pastOrder}\" {nameof(paymentType)}=\"{paymentType?.Id}\" " +
				$"{nameof(removalType)}=\"{removalType?.Id}\" {nameof(restaurantSection)}=\"{restaurantSection?.Id}\" {nameof(orderType)}=\"{orderType?.Id}\" {nameof(chequeAdditionalInfo)}=\"{chequeAdditionalInfo}\" {nameof(taxationSystem)}=\"{taxationSystem}\" {nameof(organizationDetailsInfo)}=\"{organizationDetailsInfo}\" ({guid})");
			// The checks run in a fixed order, and only the first failure is reported. If both
			// credentials and pastOrder are null, the exception names credentials.
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (pastOrder == null)
			{
				throw new ArgumentNullException(nameof(pastOrder));
			}
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			if (removalType == null)
			{
				throw new ArgumentNullException(nameof(removalType));
			}
			if (restaurantSection == null)
			{
				throw new ArgumentNullException(nameof(restaurantSection));
			}

			// AllowedOperations is a flag set. Masking with the StornoPastOrder bit gives zero
			// only when that bit is missing. Because this test follows the null checks, an
			// unlicensed plugin passing a null argument gets ArgumentNullException, not
			// LicenseRestrictionException.
			if ((plugin.AllowedOperations & AllowedOperations.StornoPastOrder) == 0)
			{
				throw new LicenseRestrictionException("Method “StornoPastOrder” isn't licensed.");
			}
			// Resolution happens before the PreventDisposing scope and before metrics. If any
			// lookup throws, no metric is recorded and the scope is never entered. A null
			// orderType skips its lookup and yields a null source.
			var paymentTypeSource = GetPaymentTypeSource(paymentType);
			var removalTypeSource = GetRemovalTypeSource(removalType);
			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("StornoPastOrder", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				// The credentials are turned into a user only after the metric is recorded. A call
				// with unusable credentials is therefore still counted.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(StornoPastOrder));
				// The resolved sources are passed in place of the plugin's objects. pastOrder
				// itself and the optional info values go through as received.
				StornoPastOrder(user, pastOrder, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
				Log.Trace($"End method {nameof(StornoPastOrder)} from plugin “{plugin.Name}” ({guid})");
			}
		}

		/// <summary>
		/// This method is gated by the same StornoPastOrder license bit as the whole-order
		/// reversal. Only a null items list is rejected; an empty list passes validation and
		/// reaches the delegated call.
		/// </summary>
		void IOperationServiceInternal.StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
		{
			var guid = Guid.NewGuid();
			// Only the item count is logged, not the items. The null test is needed because the
			// trace runs before the null check. For example, three items log as "items within 3
			// items".
			Log.Trace($"Start method {nameof(StornoPastOrderItems)} from plugin “{plugin.Name}” with argument(s) items within {( items == null ? "null" : items.Count().ToString() )} items " +
			          $"{nameof(paymentType)}=\"{paymentType?.Id}\" {nameof(removalType)}=\"{removalType?.Id}\" {nameof(restaurantSection)}=\"{restaurantSection?.Id}\" " +
			          $"{nameof(orderType)}=\"{orderType?.Id}\" {nameof(chequeAdditionalInfo)}=\"{chequeAdditionalInfo}\" {nameof(taxationSystem)}=\"{taxationSystem}\" {nameof(organizationDetailsInfo)}=\"{organizationDetailsInfo}\" ({guid})");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (items == null)
			{
				throw new ArgumentNullException(nameof(items));
			}
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			if (removalType == null)
			{
				throw new ArgumentNullException(nameof(removalType));
			}
			if (restaurantSection == null)
			{
				throw new ArgumentNullException(nameof(restaurantSection));
			}

			// The flag test matches the one in StornoPastOrder, but the message names
			// StornoPastOrderItems so the caller can tell which method was refused.
			if ((plugin.AllowedOperations & AllowedOperations.StornoPastOrder) == 0)
			{
				throw new LicenseRestrictionException("Method “StornoPastOrderItems” isn't licensed.");
			}

			// Sources are resolved outside the scope, in the same order as in StornoPastOrder:
			// payment type, removal type, section, then the optional order type.
			var paymetTypeSource = GetPaymentTypeSource(paymentType);
			var removalTypeSource = GetRemovalTypeSource(removalType);
			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("StornoPastOrderItems", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(StornoPastOrderItems));
				StornoPastOrderItems(user, items, paymetTypeSource, removalTypeSource,
				                     restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
				Log.Trace($"End method {nameof(StornoPastOrderItems)} from plugin “{plugin.Name}” ({guid})");
			}
		}

		/// <summary>
		/// No arguments, credentials or license bit are checked before the list is fetched.
		/// </summary>
		IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems()
		{
			var guid = Guid.NewGuid();
			Log.Trace($"Start method {nameof(GetRemovalTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” ({guid})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetRemovalTypesToStornoPastOrderItems", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				var projector = new Data.Projector();
				// Each server-side removal type is converted to an API object by a single
				// Projector instance. ToList runs the whole conversion inside the PreventDisposing
				// scope, before the count is logged and the list is returned. Five source entries
				// give a list of five and a trace reading "with 5 items".
				var result = GetRemovalTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method {nameof(GetRemovalTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
				return result;
			}
		}

		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
		{
			var guid = Guid.NewGuid();
			Log.Trace($"Start method {nameof(GetPaymentTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” ({guid})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetPaymentTypesToStornoPastOrderItems", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				var projector = new Data.Projector();
				// The conversion works as it does for removal types. The list is built eagerly, so
				// the caller receives a complete list, not a deferred query.
				var result = GetPaymentTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method {nameof(GetPaymentTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
				return result;
			}
		}

		/// <summary>
		/// TaxationSystem is a value type, as its nullable use elsewhere shows. The list from the
		/// delegated call is returned as is, with no projection step.
		/// </summary>
		IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
		{
			var guid = Guid.NewGuid();
			Log.Trace($"Start method {nameof(GetTaxationSystemsToStornoPastOrderItems)} from plugin “{plugin.Name}” ({guid})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetTaxationSystemsToStornoPastOrderItems", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				var result = GetTaxationSystemsToStornoPastOrderItems();
				Log.Trace($"End method {nameof(GetTaxationSystemsToStornoPastOrderItems)} from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		/// <summary>
		/// The order and the service must both be non-null, along with the credentials. Only the
		/// order is resolved to a server-side source; service is forwarded as the plugin's own
		/// object.
		/// </summary>
		void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials)
		{
			var guid = Guid.NewGuid();
			Log.Trace($"Start method {nameof(StartService)} from plugin “{plugin.Name}” with argument(s) {nameof(order)}=\"{order?.Id}\" {nameof(service)}=\"{service?.Id}\" ({guid})");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (service == null)
			{
				throw new ArgumentNullException(nameof(service));
			}
			// The call is allowed when extensionPoint is None or includes ServiceStarting or
			// ServiceStopping. For example, a service obtained in a ServiceStopping handler may
			// call StartService, but one from a handler for any other single point throws
			// InvalidOperationException before any lookup or metric.
			if (extensionPoint != Api.ExtensionPoints.None && (extensionPoint & (Api.ExtensionPoints.ServiceStarting | Api.ExtensionPoints.ServiceStopping)) == 0)
			{
				throw new InvalidOperationException($"Method “{nameof(StartService)}” cannot be called using operation service of {extensionPoint} event handler.");
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("StartService", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				var user = GetUser(credentials);
				StartService(user, orderSource, service);
				Log.Trace($"End method {nameof(StartService)} from plugin “{plugin.Name}” ({guid})");
			}
		}

		/// <summary>
		/// This mirrors StartService, with the same required arguments and the same extension-point
		/// condition. Both service-control calls are therefore permitted from either service event
		/// handler.
		/// </summary>
		void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials)
		{
			var guid = Guid.NewGuid();
			Log.Trace($"Start method {nameof(StopService)} from plugin “{plugin.Name}” with argument(s) {nameof(order)}=\"{order?.Id}\" {nameof(service)}=\"{service?.Id}\" ({guid})");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (service == null)
			{
				throw new ArgumentNullException(nameof(service));
			}
			// The condition is identical to the one in StartService. Changing the set of allowed
			// extension points for one method without the other would let a handler start a
			// service it cannot stop, or the reverse.
			if (extensionPoint != Api.ExtensionPoints.None && (extensionPoint & (Api.ExtensionPoints.ServiceStarting | Api.ExtensionPoints.ServiceStopping)) == 0)
			{
				throw new InvalidOperationException($"Method “{nameof(StopService)}” cannot be called using operation service of {extensionPoint} event handler.");
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("StopService", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				var user = GetUser(credentials);
				StopService(user, orderSource, service);
				Log.Trace($"End method {nameof(StopService)} from plugin “{plugin.Name}” ({guid})");
			}
		}

		/// <summary>
		/// There are no arguments and no license or extension-point checks. The fingerprint bytes
		/// come straight from the delegated call.
		/// </summary>
		byte[] IOperationServiceInternal.GetOrganizationFingerprint()
		{
			var guid = Guid.NewGuid();
			Log.Trace($"Start method {nameof(GetOrganizationFingerprint)} from plugin “{plugin.Name}” ({guid})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetOrganizationFingerprint", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetOrganizationFingerprint));
				var result = GetOrganizationFingerprint();
				// Interpolating a byte array writes its type name, not its contents, so the
				// fingerprint value itself never reaches the trace.
				Log.Trace($"End method {nameof(GetOrganizationFingerprint)} from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		/// <summary>
		/// Neither credentials nor a license bit is required here. The order and both item lists
		/// must be non-null, but either list may be empty. The bool returned by the delegated call
		/// is passed back unchanged.
		/// </summary>
		bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
		{
			var guid = Guid.NewGuid();
			// Both lists are logged by count, with a null test on each, because the trace runs
			// before the null checks below.
			Log.Trace($"Start method {nameof(ChangeKitchenOrderItemsProcessingStatus)} from plugin “{plugin.Name}” with argument(s) {nameof(order)}=\"{order?.Id}\" " +
			          $"{nameof(cookingItems)} within {( cookingItems == null ? "null" : cookingItems.Count().ToString() )} items {nameof(separateModifiers)} within {( separateModifiers == null ? "null" : separateModifiers.Count().ToString() )} items {nameof(newStatus)}=\"{newStatus}\" ({guid})");
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (cookingItems == null)
			{
				throw new ArgumentNullException(nameof(cookingItems));
			}
			if (separateModifiers == null)
			{
				throw new ArgumentNullException(nameof(separateModifiers));
			}

			// The kitchen order goes through its own resolver, not GetOrderSource. The cooking
			// items and separate modifiers are forwarded without resolution.
			var orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("ChangeKitchenOrderItemsProcessingStatus", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(ChangeKitchenOrderItemsProcessingStatus));
				var result = ChangeKitchenOrderItemsProcessingStatus(orderSource, cookingItems, separateModifiers, newStatus);
				Log.Trace($"End method {nameof(ChangeKitchenOrderItemsProcessingStatus)} from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		/// <summary>
		/// Only the section is required. Its resolved source chooses which statuses the delegated
		/// call returns.
		/// </summary>
		IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
		{
			var guid = Guid.NewGuid();
			Log.Trace($"Start method {nameof(GetAvailableKitchenStatuses)} from plugin “{plugin.Name}” with argument(s) {nameof(restaurantSection)}=\"{restaurantSection?.Id}\" ({guid})");
			if (restaurantSection == null)
			{
				throw new ArgumentNullException(nameof(restaurantSection));
			}

			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetAvailableKitchenStatuses", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetAvailableKitchenStatuses));
				var result = GetAvailableKitchenStatuses(restaurantSectionSource);
				Log.Trace($"End method {nameof(GetAvailableKitchenStatuses)} from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		/// <summary>
		/// The credentials identify the caller, while role and user are optional targets. When
		/// either is null, its lookup is skipped and null is passed on, so the delegated call
		/// receives only the parts the plugin supplied.
		/// </summary>
		bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
		{
			var guid = Guid.NewGuid();
			Log.Trace($"Start method {nameof(OpenPersonalSession)} from plugin “{plugin.Name}” with argument(s) {nameof(role)}=\"{role?.Id}\" {nameof(user)}=\"{user?.Id}\" ({guid})");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}

			var roleSource = role != null ? GetRoleSource(role) : null;
			var userSource = user != null ? GetUserSource(user) : null;
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("OpenPersonalSession", new Dictionary<string, object>
					{
						["ApiVersion"] = $"V8",
						["Plugin.name"] = plugin.Name,
						["Plugin.version"] = plugin.Version,
					}
				);
				// currentUser comes from the credentials and is separate from the user argument.
				// The delegated call receives both the caller and the optional target user.
				var currentUser = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(OpenPersonalSession));
				var result = OpenPersonalSession(currentUser, roleSource, userSource);
				Log.Trace($"End method {nameof(OpenPersonalSession)} from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		#endregion
	}
}
