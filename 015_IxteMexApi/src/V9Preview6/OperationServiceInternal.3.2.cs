/*
 * Exposes host operations to a plugin through explicit IOperationServiceInternal members, each
 * forwarding to a same-named or similarly named member of this partial class. Each method traces
 * its arguments and throws ArgumentNullException for required references that are null. Some then
 * apply an extension-point or license guard and turn interface-typed arguments into host objects
 * with the Get…Source helpers. The real call runs inside the scope returned by PreventDisposing,
 * and results are returned as produced or passed through Data.Projector. The plugin field supplies
 * the name for debug logging, the license flags and the resource list that registrations are
 * attached to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using IxteMex.Api.Attributes;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V9Preview6
{
	#region Внутренний класс OperationServiceInternal
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Методы интерфейса IOperationServiceInternal
		/// <summary>
		/// All three arguments are checked before any registration is attempted. The caller
		/// receives a RemotableDisposable built around the same handle that is added to the
		/// plugin's resources.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, RemotableFunc<(byte[] request, string login, int licensedPluginOrganizationId, Guid sessionToken), byte[]> callback)
		{
			Log.Trace($"Start method RegisterExternalOperation with argument(s) serviceName={serviceName} operationName={operationName} callback={callback} ");
			if (serviceName == null)
			{
				throw new ArgumentNullException(nameof(serviceName));
			}
			if (operationName == null)
			{
				throw new ArgumentNullException(nameof(operationName));
			}
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}
			// The using block disposes the PreventDisposing scope even when
			// RegisterExternalOperation or AddResource throws. If registration itself throws,
			// nothing is added to the plugin's resources and no handle is returned.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
				var result = RegisterExternalOperation(serviceName, operationName, callback);
				// The handle goes onto the plugin's resource list before it is wrapped. If
				// AddResource throws, the caller gets no handle to the registration just made.
				plugin.AddResource(result);
				var rresult = new RemotableDisposable(result);
				Log.Trace($"End method RegisterExternalOperation with {rresult}");
				return rresult;
			}
		}

		/// <summary>
		/// pluginModuleId and request are forwarded unchanged. Only serviceName, operationName and
		/// request are required, while terminal may be null.
		/// </summary>
		byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal)
		{
			Log.Trace($"Start method CallExternalOperation with argument(s) pluginModuleId={pluginModuleId} serviceName={serviceName} operationName={operationName} request within {request.Count()} items terminal={terminal} ");
			if (serviceName == null)
			{
				throw new ArgumentNullException(nameof(serviceName));
			}
			if (operationName == null)
			{
				throw new ArgumentNullException(nameof(operationName));
			}
			if (request == null)
			{
				throw new ArgumentNullException(nameof(request));
			}
			// A null terminal stays null, so the inner call receives no terminal source. A
			// non-null terminal is resolved before the PreventDisposing scope opens, so a failed
			// lookup throws before any logging of the plugin call.
			var sterminal = terminal != null ? GetTerminalSource(terminal) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
				var result = CallExternalOperation(pluginModuleId, serviceName, operationName, request, sterminal);
				Log.Trace($"End method CallExternalOperation with {result}");
				return result;
			}
		}

		/// <summary>
		/// Returns the list produced by the inner GetExternalOperations without projection. Each
		/// tuple carries a module id, a service name and an operation name, the same triple
		/// CallExternalOperation takes.
		/// </summary>
		IReadOnlyList<(int pluginModuleId, string serviceName, string operationName)> IOperationServiceInternal.GetExternalOperations()
		{
			Log.Trace("Start method GetExternalOperations");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetExternalOperations operation", plugin.Name);
				var result = GetExternalOperations();
				Log.Trace($"End method GetExternalOperations with {result}");
				return result;
			}
		}

		/// <summary>
		/// Unlike most methods here this one writes no plugin debug line. The settings read from
		/// Services.RmsConfig go through Data.Projector.CreateFrom, and the projected
		/// ITransportSettings is what the caller receives.
		/// </summary>
		ITransportSettings IOperationServiceInternal.GetTransportSettings()
		{
			Log.Trace("Start method GetTransportSettings");
			using (PreventDisposing())
			{
				var result = new Data.Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
				Log.Trace($"End method GetTransportSettings with {result}");
				return result;
			}
		}

		void IOperationServiceInternal.ExecuteContinuousOperation(RemotableAction<IOperationService> continuousOperation)
		{
			Log.Trace($"Start method ExecuteContinuousOperation with argument(s) continuousOperation={continuousOperation} ");
			if (continuousOperation == null)
			{
				throw new ArgumentNullException(nameof(continuousOperation));
			}
			// The guard passes when extensionPoint is None or when its AllowContinuousOperations
			// flag is set. For example, a service handed to an event handler whose flags lack that
			// bit throws InvalidOperationException naming that extension point, before the
			// callback runs. StartService and StopService use the same guard.
			if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.AllowContinuousOperations) == 0)
			{
				throw new System.InvalidOperationException($@"Method “{nameof(ExecuteContinuousOperation)}” cannot be called using operation service of {extensionPoint} event handler.");
			}
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
				ExecuteContinuousOperation(continuousOperation);
				Log.Trace("End method ExecuteContinuousOperation");
			}
		}

		ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
		{
			Log.Trace($"Start method TryGetCafeSessionByCashRegister with argument(s) cashRegister={cashRegister} ");
			if (cashRegister == null)
			{
				throw new ArgumentNullException(nameof(cashRegister));
			}
			// The cash register is resolved to its host object outside the PreventDisposing scope,
			// so a failed lookup never enters it.
			var scashRegister = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetCafeSessionByCashRegister operation", plugin.Name);
				// The session found for the host cash register is wrapped by a fresh
				// Data.Projector before it is returned.
				var result = new Data.Projector().CreateFrom(GetCafeSessionByCashRegister(scashRegister));
				Log.Trace($"End method TryGetCafeSessionByCashRegister with {result}");
				return result;
			}
		}


		string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType)
		{
			Log.Trace($"Start method GetPaymentSystemKey with argument(s) paymentType={paymentType} ");
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			// The payment type is resolved to its host object first. The key string from
			// GetPaymentSystemKey is returned unchanged.
			var spaymentType = GetPaymentTypeSource(paymentType);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetPaymentSystemKey operation", plugin.Name);
				var result = GetPaymentSystemKey(spaymentType);
				Log.Trace($"End method GetPaymentSystemKey with {result}");
				return result;
			}
		}

		/// <summary>
		/// orderId is a Guid and cannot be null, so only the three strings are checked. Empty
		/// strings are not rejected and are forwarded as given.
		/// </summary>
		void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
		{
			Log.Trace($"Start method SendHrsCardTransactionToServer with argument(s) orderId={orderId} guestName={guestName} guestId={guestId} roomNumber={roomNumber} ");
			if (guestName == null)
			{
				throw new ArgumentNullException(nameof(guestName));
			}
			if (guestId == null)
			{
				throw new ArgumentNullException(nameof(guestId));
			}
			if (roomNumber == null)
			{
				throw new ArgumentNullException(nameof(roomNumber));
			}
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SendHrsCardTransactionToServer operation", plugin.Name);
				SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
				Log.Trace("End method SendHrsCardTransactionToServer");
			}
		}

		/// <summary>
		/// The past-order lookups do no argument validation. This one and the next two write no
		/// plugin debug line, and they return PastOrder objects as produced, without projection.
		/// </summary>
		PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId)
		{
			Log.Trace($"Start method GetPastOrder with argument(s) orderId={orderId} ");
			using (PreventDisposing())
			{
				var result = GetPastOrder(orderId);
				Log.Trace($"End method GetPastOrder with {result}");
				return result;
			}
		}

		IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
		{
			Log.Trace($"Start method GetPastOrders with argument(s) orderNumber={orderNumber} minCloseTime={minCloseTime} maxCloseTime={maxCloseTime} isEndOfOrderNumber={isEndOfOrderNumber} ");
			using (PreventDisposing())
			{
				// The optional order number, the close-time bounds and isEndOfOrderNumber are
				// forwarded unchanged to GetPastOrderByCloseTimeIntervalAndNumber. That method
				// alone decides how a null bound or number is treated.
				var result = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
				Log.Trace($"End method GetPastOrders with {result}");
				return result;
			}
		}

		IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime)
		{
			Log.Trace($"Start method GetPastOrdersBySum with argument(s) minPaymentSum={minPaymentSum} maxPaymentSum={maxPaymentSum} minCloseTime={minCloseTime} maxCloseTime={maxCloseTime} ");
			using (PreventDisposing())
			{
				// The sum bounds are not compared here. A minimum above the maximum, for example
				// 500 and 100, is forwarded exactly as given.
				var result = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);
				Log.Trace($"End method GetPastOrdersBySum with {result}");
				return result;
			}
		}

		IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersByExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
		{
			Log.Trace($"Start method GetPastOrdersByExternalNumber with argument(s) externalNumber={externalNumber} minCloseTime={minCloseTime} maxCloseTime={maxCloseTime} isPartOfExternalNumber={isPartOfExternalNumber} ");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetPastOrdersByExternalNumber operation", plugin.Name);
				// externalNumber is not null-checked. It is forwarded with isPartOfExternalNumber,
				// which selects partial or whole matching inside
				// GetPastOrderByCloseTimeIntervalAndExternalNumber.
				var result = GetPastOrderByCloseTimeIntervalAndExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber);
				Log.Trace($"End method GetPastOrdersByExternalNumber with {result}");
				return result;
			}
		}

		void IOperationServiceInternal.StornoPastOrder(PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
		{
			// credentials are left out of the trace line, while every other argument is written to
			// it.
			Log.Trace($@"Start method StornoPastOrder with argument(s) pastOrder={pastOrder} paymentType={paymentType} removalType={removalType} restaurantSection={restaurantSection} orderType={orderType} chequeAdditionalInfo={chequeAdditionalInfo} taxationSystem={taxationSystem} organizationDetailsInfo={organizationDetailsInfo} ");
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
			// The check runs only after every required argument has passed its null check, so a
			// null argument is reported before a missing license. A plugin whose AllowedOperations
			// lacks the Finance bit gets LicenseRestrictionException, and nothing is resolved or
			// executed.
			if ((plugin.AllowedOperations & LicensedOperation.Finance) == 0)
			{
				throw new LicenseRestrictionException(@"Method “StornoPastOrder” isn't licensed.");
			}
			// The past order is passed on as received, with no Get…Source lookup. The
			// interface-typed payment type, removal type, section and order type are resolved to
			// host objects.
			var sorder = pastOrder;
			var spaymentType = GetPaymentTypeSource(paymentType);
			var sremovalType = GetRemovalTypeSource(removalType);
			var srestaurantSection = GetRestaurantSectionSource(restaurantSection);
			// orderType is optional, and a null value reaches StornoPastOrder as null.
			// chequeAdditionalInfo, taxationSystem and organizationDetailsInfo are likewise
			// forwarded unchecked.
			var sorderType = orderType != null ? GetOrderTypeSource(orderType) : null;
			using (PreventDisposing())
			{
				// Credentials are turned into a user only inside the scope, after the source
				// lookups have succeeded. A bad payment type or section therefore fails before
				// GetUser runs.
				var suser = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);
				StornoPastOrder(suser, sorder, spaymentType, sremovalType, srestaurantSection, sorderType, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
				Log.Trace("End method StornoPastOrder");
			}
		}

		/// <summary>
		/// Follows StornoPastOrder step for step: the same null checks, the same Finance license
		/// bit and the same optional orderType. The items list itself is forwarded without per-item
		/// lookup.
		/// </summary>
		void IOperationServiceInternal.StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
		{
			Log.Trace($@"Start method StornoPastOrderItems with argument(s) items within {items.Count()} items paymentType={paymentType} removalType={removalType} restaurantSection={restaurantSection} orderType={orderType} chequeAdditionalInfo={chequeAdditionalInfo} taxationSystem={taxationSystem} organizationDetailsInfo={organizationDetailsInfo} ");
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
			if ((plugin.AllowedOperations & LicensedOperation.Finance) == 0)
			{
				throw new LicenseRestrictionException(@"Method “StornoPastOrderItems” isn't licensed.");
			}
			var spaymentType = GetPaymentTypeSource(paymentType);
			var sremovalType = GetRemovalTypeSource(removalType);
			var srestaurantSection = GetRestaurantSectionSource(restaurantSection);
			var sorderType = orderType != null ? GetOrderTypeSource(orderType) : null;
			using (PreventDisposing())
			{
				var suser = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name);
				StornoPastOrderItems(suser, items, spaymentType, sremovalType, srestaurantSection, sorderType, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
				Log.Trace("End method StornoPastOrderItems");
			}
		}

		IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems()
		{
			Log.Trace("Start method GetRemovalTypesToStornoPastOrderItems");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetRemovalTypesToStornoPastOrderItems operation", plugin.Name);
				var projector = new Data.Projector();
				// A single projector is reused for every element. ToList materialises the
				// projected sequence, so the count can be traced and the same list returned as the
				// IReadOnlyList.
				var result = GetRemovalTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetRemovalTypesToStornoPastOrderItems with {result.Count} items");
				return result;
			}
		}

		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
		{
			Log.Trace("Start method GetPaymentTypesToStornoPastOrderItems");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToStornoPastOrderItems operation", plugin.Name);
				var projector = new Data.Projector();
				// Same projection pattern as the removal types: one projector and a materialised
				// list whose count is logged.
				var result = GetPaymentTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetPaymentTypesToStornoPastOrderItems with {result.Count} items");
				return result;
			}
		}

		IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
		{
			Log.Trace("Start method GetTaxationSystemsToStornoPastOrderItems");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetTaxationSystemsToStornoPastOrderItems operation", plugin.Name);
				// Taxation systems are plain enum values, so the inner result is returned without
				// projection.
				var result = GetTaxationSystemsToStornoPastOrderItems();
				Log.Trace($"End method GetTaxationSystemsToStornoPastOrderItems with {result}");
				return result;
			}
		}

		/// <summary>
		/// Credentials are checked first, then order and service, then the continuous-operation
		/// guard.
		/// </summary>
		void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials)
		{
			Log.Trace($"Start method StartService with argument(s) order={order} service={service} ");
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
			if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.AllowContinuousOperations) == 0)
			{
				throw new System.InvalidOperationException($@"Method “{nameof(StartService)}” cannot be called using operation service of {extensionPoint} event handler.");
			}
			// Only the order is resolved to its host object. The service item is passed to
			// StartService exactly as received.
			var sorder = GetOrderSource(order);
			using (PreventDisposing())
			{
				var suser = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StartService operation", plugin.Name);
				StartService(suser, sorder, service);
				Log.Trace("End method StartService");
			}
		}

		/// <summary>
		/// Mirrors StartService with the same argument order, guard and resolution, but forwards to
		/// StopService.
		/// </summary>
		void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials)
		{
			Log.Trace($"Start method StopService with argument(s) order={order} service={service} ");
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
			if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.AllowContinuousOperations) == 0)
			{
				throw new System.InvalidOperationException($@"Method “{nameof(StopService)}” cannot be called using operation service of {extensionPoint} event handler.");
			}
			var sorder = GetOrderSource(order);
			using (PreventDisposing())
			{
				// Here too the user is resolved inside the scope, after the order lookup has
				// succeeded.
				var suser = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StopService operation", plugin.Name);
				StopService(suser, sorder, service);
				Log.Trace("End method StopService");
			}
		}

		byte[] IOperationServiceInternal.GetOrganizationFingerprint()
		{
			Log.Trace("Start method GetOrganizationFingerprint");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
				// The fingerprint bytes from the inner call are returned as produced.
				var result = GetOrganizationFingerprint();
				Log.Trace($"End method GetOrganizationFingerprint with {result}");
				return result;
			}
		}

		/// <summary>
		/// This overload takes a kitchen order object and resolves it to its host source before the
		/// scope opens. newStatus is nullable and forwarded unchanged, null included.
		/// </summary>
		void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, KitchenOrderProcessingStatus? newStatus)
		{
			Log.Trace($"Start method SetKitchenOrderProcessingStatus with argument(s) order={order} newStatus={newStatus} ");
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			var sorder = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
				SetKitchenOrderProcessingStatus(sorder, newStatus);
				Log.Trace("End method SetKitchenOrderProcessingStatus");
			}
		}

		/// <summary>
		/// This overload identifies the kitchen order by id, so no lookup happens here. The id and
		/// the nullable status both go straight to the inner SetKitchenOrderProcessingStatus.
		/// </summary>
		void IOperationServiceInternal.SetKitchenOrderProcessingStatus(Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus)
		{
			Log.Trace($"Start method SetKitchenOrderProcessingStatus with argument(s) kitchenOrderId={kitchenOrderId} newStatus={newStatus} ");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
				SetKitchenOrderProcessingStatus(kitchenOrderId, newStatus);
				Log.Trace("End method SetKitchenOrderProcessingStatus");
			}
		}
		#endregion

	}
	#endregion

}
