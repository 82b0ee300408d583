/*
 * Reverses (storns) closed orders, turns failures into PaymentActionFailedException, registers
 * plugin-supplied providers, and deletes orders. Storno runs a fixed chain of checks on the order,
 * its cafe session and its payments. It then locks the order, takes a clone number, builds a
 * clone, locks the clone and hands everything to the order service's Storno call. Every lock taken
 * along the way is appended to the shared lockedObjectsToken, which is what that call receives.
 * The Register* methods adapt plugin callbacks between API and cash-server types, and each returns
 * the IDisposable it gets from the integration registry. Deletion rejects delivery and
 * reserve-bound orders, strips non-prepay payments and delegates to the order service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Orders;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Payment;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Device;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using IxteMex.Api.V10.Payment;
using Brarovo.Framework.Common;

using OperationException = IxteMex.Api.Exceptions.OperationException;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using ExternalCompanyInfo = IxteMex.Api.Data.Brd.ExternalCompanyInfo;
using DeliveryPoint = IxteMex.Api.Data.Brd.DeliveryPoint;
using DeliveryOfferChooserDialogResult = IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult;
using IxteMex.Api.Data.Brd;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Comments;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Exceptions;
using Brarovo.Data.V3;
using IxteMex.Api.RemotingHelpers;
using DeliveryStatus = Brarovo.Data.DeliveryStatus;

namespace IxteMex.Api.V10
{
	#region  Implementation hidden from public API

	/// <summary>
	/// Internal version of <see cref="IOperationService"/>.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region  Storno

		/// <summary>
		/// Returns the storned clone rather than the original order. Each failed check throws
		/// through CreateStornoException, which logs the reason first. Register support, main cash
		/// connection and permission are checked before any lock is taken.
		/// </summary>
		private IBaseOrderEntity StornoOrder(IUser user, IBaseOrderEntity order, ChequeAdditionalInfo apiChequeAdditionalInfo)
	    {
	        Log.Info($"Storno of order {order.ToLogString()} started.");
	        // A register without storno support fails at once with PaymentsAreNotSupported, and
	        // nothing gets locked.
	        if (!Services.CashRegister.IsStornoSupported)
	        {
	            throw CreateStornoException(order, RemotePaymentState.PaymentsAreNotSupported);
	        }
			Services.MainCash.CheckMainCashConnected();
			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);
			
			// CheckLock is called on the result of GetLockSilent, and the token lives only until
			// this using block ends.
			using (var token = GetLockSilent(order))
			{
				CheckLock(token);
				// Adds the original order's locks to the shared token so the Storno call below
				// receives them together with the clone's locks added later.
				lockedObjectsToken = lockedObjectsToken.Concat(token.LockedObjects);

				if (!order.Status.IsClosedStatus())
				{
					throw CreateStornoException(order, RemotePaymentState.StornoNotAvailableForNotClosedOrders);
				}
				
				var deliveryOrder = order as IDeliveryOrderEntity;
				if (deliveryOrder != null && deliveryOrder.Delivery.Status == DeliveryStatus.DELETED)
				{
					throw CreateStornoException(order, RemotePaymentState.StornoNotAvailableForDeletedDeliveries);
				}

				// A null result means the order's session is not among the front entities, so the
				// order is reported as not from an opened session.
				var session = Services.FrontEntities.TryGet<ICafeSession>(order.SessionId);
				if (session == null)
				{
					throw CreateStornoException(order, RemotePaymentState.StornoOrderNotFromOpenedSession);
				}

				if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.StornoNotAvailableForOrderFromAnotherTerminal);
				}

				if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.StornoNotAvailableForDeliveryOrderFromAnotherTerminal);
				}

				// Врубаем очень глупую проверку -- на наличие StornedItemSaleEvent для данных конкретных блюд заказа
				var dishOrderItemsToStorn = order.Items.OfType<IDishOrderEntry>();
				// Only dish entries are checked. If any dish already has storned item sale events,
				// the whole storno is refused.
				foreach(var dishOrderItem in dishOrderItemsToStorn)
				{
					var itemSaleEvents = ServiceFactory.Instance.Orders.TryGetStornedItemSaleEventsById(dishOrderItem.ItemSaleEventId)?.ToArray();
					if (itemSaleEvents != null && itemSaleEvents.Any())
					{
						Log.Warn($"Item already returned - id: '{dishOrderItem.Id}', itemSaleEventId: '{dishOrderItem.ItemSaleEventId}', dishName: '{dishOrderItem.Dish.Name}', countReturnEvents: '{itemSaleEvents.Length}'");
						throw CreateStornoException(order, RemotePaymentState.StornoOrderAlreadyStorned);
					}
				}

				IPaymentItem unsilentPaymentItem;
				try
				{
					// Looks for a payment that was processed here (not externally), has PROCESSED
					// status and cannot be reversed silently. CanPaySilently may throw, which is
					// reported as GeneralError.
					unsilentPaymentItem = order.Payments.FirstOrDefault(i => !i.IsProcessedExternally && i.Status == PaymentItemStatus.PROCESSED && !i.CanPaySilently(order));
				}
				catch (BrarovoException ex)
				{
					throw CreateStornoException(order, RemotePaymentState.GeneralError, null, ex);
				}
				// The custom message names the first blocking payment item and its payment type
				// id.
				if (unsilentPaymentItem != null)
				{
					throw CreateStornoException(order, RemotePaymentState.RefundNotAvailableForNotClosedOrders,
						$"Storno of order {order.ToLogString()} failed. Cannot unprocess not “silent” payment item {unsilentPaymentItem.Id} of payment type {unsilentPaymentItem.Type.Id}.");
				}
				
				// TryUseCafeSession yields null when the register's session can't be used. If the
				// register's current session is a different instance from the order's session, the
				// order belongs to an older session and is rejected the same way.
				using (var handler = Services.CafeSessions.TryUseCafeSession(session.CashRegister))
				{
					if ((handler == null) || !ReferenceEquals(session, Services.CafeSessions[session.CashRegister]))
					{
						throw CreateStornoException(order, RemotePaymentState.StornoOrderNotFromOpenedSession);
					}
					
					if (session == null)
					{
						throw new InvalidOperationException($"Cafe session for cash register {session.CashRegister.Id} doesn't exist despite of successful blocking.");
					}

					// Storno is refused unless every cafe session is open, not only this
					// register's session.
					if (!Services.CafeSessions.IsAllCafeSessionsOpen)
					{
						throw CreateStornoException(order, RemotePaymentState.StornoNotAvailableForOrdersOutsideCafeSession);
					}

					// A null conversion result skips the checks below. Each non-empty contact
					// field (phone, email, settlement place) needs matching support on the
					// session's cash register.
					var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
					if (chequeAdditionalInfo != null)
					{
						if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() && !session.CashRegister.IsSmsSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.StornoNotAvailableForCashRegistersWithNotSupportedSmsSending);
						}

						if (!chequeAdditionalInfo.Email.IsNullOrEmpty() && !session.CashRegister.IsEmailSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.StornoNotAvailableForCashRegistersWithNotSupportedEmailSending);
						}

						if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() && !session.CashRegister.IsSettlementPlaceSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.StornoNotAvailableForCashRegistersWithNotSupportedSettlementPlace);
						}
					}

					// Stays null unless some payment type opens the drawer on pay and cash drawer
					// mapping is enabled. Without mapping no drawer is chosen, even for such
					// payments.
					ICashDrawer drawerToOpen = null;
					if (order.GetPaymentItems().Any(payment => payment.Type.OpenCashDrawerOnPay))
					{
						if (Services.CashDrawers.UseCashDrawersMapping)
						{
							var drawer = Services.CashDrawers.GetFirstCashDrawer(session.CashRegister, user);
							if (drawer == null)
							{
								throw CreateStornoException(order, RemotePaymentState.NotFoundCashDrawer);
							}
							drawerToOpen = drawer.CashDrawer;
						}
					}

					// Cash to give back is the sum of this order's CASH transactions that are not
					// fiscalized externally, not discounts and not closed prepayments, and whose
					// payment type prints a cheque. Example: a 500 cash payment plus a 300 card
					// payment gives 500.
					var orderCashPayment = order.CloseInfo.GetPaymentTransactions(order.Id)
						.Where(t => !t.IsFiscalizedExternally)
						.Where(t => !t.IsProcessedAsDiscount() && !(t is IOrderPrepayClosedTransaction) && t.PaymentType.PrintCheque && t.Type == TransactionType.CASH)
						.Sum(t => t.Sum);

					// Guid.Empty means no register was recorded as having a failed payment for
					// this order.
					var isPaymentFailed = order.CashRegisterIdPaymentFailed != Guid.Empty;

					// The repayment limit is checked only for orders that were not shut down on
					// closing and had no failed payment. A non-null message means the register or
					// drawer cannot pay out that sum.
					if (!order.IsShutdownOnClosing && !isPaymentFailed)
					{
						var errorMessage = Services.Orders.CheckAvailableRepaymentSum(session, drawerToOpen, orderCashPayment);
						if (errorMessage != null)
						{
							Log.Warn(errorMessage);
							throw CreateStornoException(order, RemotePaymentState.StornoPaymentSumLimitExceeded);
						}
					}
					
					int cloneNumber;
					try
					{
						// Delivery orders keep their own number. Other clones get the next number
						// from the main cash, and a lost front connection aborts with
						// FrontConnectionError.
						cloneNumber = order is IDeliveryOrderEntity ? order.Number : Services.MainCashInfo.GetNextOrderNumber();
					}
					catch (FrontConnectionException)
					{
						Log.Warn($"Cannot get number for clone storned order {order.ToLogString()}.");
						throw CreateStornoException(order, RemotePaymentState.FrontConnectionError);
					}

					// The same builder is the source of the clone and is also passed to Storno.
					var storneBuilder = order.CreateBuilder();

					Dictionary<Guid, Guid> itemSaleEventIds;
					var orderClone = Services.Orders.CreateNewOrderBasedOn(storneBuilder, cloneNumber, out itemSaleEventIds);

					// The clone is locked before Storno so the call works on locked copies of both
					// orders.
					using (var cloneToken = GetLockSilent(orderClone.ToBaseOrder()))
					{
						CheckLock(cloneToken);
						lockedObjectsToken = lockedObjectsToken.Concat(cloneToken.LockedObjects);
						
						try
						{
							// Called with payments not processed, warnings ignored, fiscal receipt
							// sent first and no forced printing. The acting user is passed as
							// courier.
							ServiceFactory.Instance.Orders.Storno(storneBuilder,
							                session,
							                Services.DataFactory.CreateAuthData(user),
							                orderClone,
							                drawerToOpen,
							                lockedObjectsToken,
							                addabillIdSetter: null,
							                processPayments: false,
							                ignoreWarnings: true,
							                forcePrinting: false,
							                chequeAdditionalInfo: chequeAdditionalInfo,
							                shouldPrintFiscalCheck: false,
							                allowReturnFiscalChequeAfterClosingCashShift: false,
											courier: user,
											pluginCallerDeterminator: PluginCallerDeterminator.Instance,
											sendFiscalReceiptFirst: true);
						}
						catch (BrarovoException ex)
						{
							// The first matching exception type picks the state, and any other
							// BrarovoException becomes StornoGeneralError. Exceptions that are not
							// BrarovoException pass through unchanged.
							var remotePaymentState = ((ex is PaymentProcessorActionCanceledException ? RemotePaymentState.CanceledByUser :
													   ex is PaymentProcessorActionFailedException ? RemotePaymentState.StornoPaymentProcessorActionFailed :
													   ex is BeforeDoChequeOperationException ? RemotePaymentState.StornoBeforeDoChequeOperationException :
													   ex is ChequeTaskProcessorException ? RemotePaymentState.StornoChequeTaskProcessorException :
													   ex is CashRegisterOperationException ? RemotePaymentState.StornoCashRegisterOperationException :
													   RemotePaymentState.StornoGeneralError));
							throw CreateStornoException(order, remotePaymentState, null, ex);
						}
					}

					Log.Info($"Storno of order {order.ToLogString()} completed.");
					return orderClone.ToBaseOrder();
				}
			}
	    }

	    /// <summary>
	    /// Builds the exception but does not throw it, so callers write throw
	    /// CreateStornoException(...). Example without an inner exception, state
	    /// StornoOrderAlreadyStorned: details are that state's error message, and the logged
	    /// message is the default prefix plus " Reason: StornoOrderAlreadyStorned.".
	    /// </summary>
	    private PaymentActionFailedException CreateStornoException(IBaseOrder order, RemotePaymentState state, string logMessage = null, Exception e = null)
		{
			// A caller-supplied logMessage replaces the default prefix, as in the unsilent payment
			// case above.
			if (logMessage == null)
			{
				logMessage = $"Storno of order {order.ToLogString()} failed.";
			}

			string message, details;
			if (e == null)
			{
				details = state.GetErrorMessage();
				message = $"{logMessage} Reason: {state}.";
				Log.Error(message);
			}
			else
			{
				// With an inner exception its message becomes the details, and the exception is
				// logged along with the text.
				details = e.Message;
				message = $"{logMessage} Reason: {state}. Details: {details}";
				Log.Error(message, e);
			}

			return new PaymentActionFailedException(message, state.ToPaymentActionFailedExceptionReason(), details);
		}

		/// <summary>
		/// Converts a remote payment fault into the local exception. The numeric state from the
		/// fault detail is cast to RemotePaymentState, and the state's own error message stands in
		/// for blank or whitespace-only failure details.
		/// </summary>
		private PaymentActionFailedException CreatePaymentExceptionWithDetails(OperationFaultException<RemotePaymentFailure> e)
		{
			var remotePaymentState = (RemotePaymentState) e.Detail.RemotePaymentState;
			var failureDetails = e.Detail.FailureDetails;
			var details = failureDetails.IsNullOrWhiteSpace() ? remotePaymentState.GetErrorMessage() : failureDetails;

			Log.Error($"{e.Message} Reason: {remotePaymentState}. Details: {details}");
			return new PaymentActionFailedException(e.Message, remotePaymentState.ToPaymentActionFailedExceptionReason(), details);
		}
		
		/// <summary>
		/// Turns PermissionDeniedException into false. Any other exception from the permission
		/// check propagates.
		/// </summary>
		private static bool CheckCanEditOrder(IUser user, IBaseOrder order)
		{
			try
			{
				EditSessionWriter.CheckOrderAccessPermissions(order, user);
			}
			catch (PermissionDeniedException)
			{
				return false;
			}
			return true;
		}
		#endregion

		#region External payment processors support

		/// <summary>
		/// A key already used by a not-deleted payment system is accepted only if that system is
		/// external. An unknown key is first registered on the server synchronously, and a false
		/// reply or BrarovoServiceException becomes PaymentSystemRegistrationException. The
		/// processor is then wrapped and registered under its key.
		/// </summary>
		private IDisposable RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder,
			FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
		{
			var key = paymentProcessor.PaymentSystemKey;
			var name = paymentProcessor.PaymentSystemName;

			// Deleted payment systems are ignored here, so a key that belongs only to a deleted
			// system goes through server registration again.
			var paymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(s => s.Key == key);
			if (paymentSystem != null)
			{
				if (!paymentSystem.IsExternal)
				{
					throw new PaymentSystemRegistrationException(
						"Payment processor '{0}' ({1}) already registered as not external.", key, name);
				}
			}
			else
			{
				try
				{
					var isRegisteredExternalPaymentSystem = ServiceClientFactory.FrontUpdateService
						.RegisterPaymentSystem(key, name).CallSync();
					if (!isRegisteredExternalPaymentSystem)
					{
						throw new PaymentSystemRegistrationException(
							"Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
					}
				}
				catch (BrarovoServiceException e)
				{
					throw new PaymentSystemRegistrationException(e.Message);
				}
			}
			return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey,
				new PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder, 
				externalFiscalPaymentTypeGroup.ToBrarovoType()));
		}
		#endregion

		#region  Courier dispatching systems support

		/// <summary>
		/// Simpler overload. Each service becomes a tuple with empty=false, the empty icon and an
		/// empty tooltip. The offer callback always answers Cancel with a null result.
		/// </summary>
		private IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<(Guid id, string name)[]> getServicesCallback)
		{
			return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
				providerId,
				delegate { return getServicesCallback().Select(s => (s.id, s.name, false, LoadIcon.EmptyIcon, "")).ToArray();},
				(deliveryPoint, courierServiceId, changeState) => new Brarovo.CashServer.Services.Data.Deliveries.DeliveryOfferChooserDialogResult(Brarovo.CashServer.Services.Data.Deliveries.ChooserDialogResult.Cancel, null));
		}

		/// <summary>
		/// Services are passed through as returned. For offers, the delivery point is converted to
		/// the API type, the state callback is wrapped in ViewManagerWrapper, and the plugin's
		/// answer is converted back.
		/// </summary>
		private IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<(Guid id, string name, bool empty, byte[] icon, string tooltip)[]> getServicesCallback, Func<(DeliveryPoint deliveryPoint, Guid activeHiredCourierServiceId, IViewManager viewManager), DeliveryOfferChooserDialogResult> getOfferCallback)
		{
			return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
				providerId,
				delegate { return getServicesCallback(); },
				(deliveryPoint, courierServiceId, changeState) =>
				getOfferCallback((deliveryPoint.ConvertFromCashServer(), courierServiceId,
					new ViewManagerWrapper(changeState))).ConvertToCashServer());
		}
		#endregion

		#region External address search providers

		private IDisposable RegisterExternalAddressSearchProvider(
			Func<string, (string cityFullName, string cityCode, string streetFullName, string streetCode, decimal latitude, decimal longitude, string district, (string city, string street, string regFiasGuid, string aoGuid, string house, string housingEntrance, int? KLADR))[]> getAddressesCallback)
		{
			// The callback is registered unchanged, tagged with the plugin's name.
			return ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(
					getAddressesCallback,
					plugin.Name);
		}
		#endregion

		#region External company info search providers
		private IDisposable RegisterExternalCompanyInfoSearchProvider(
			Func<string, ExternalCompanyInfo> getCompanyInfoCallback)
		{
			// A null company info from the plugin stays null because of the null-conditional
			// conversion.
			return ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(
					inn => getCompanyInfoCallback.Invoke(inn)?.ConvertToCashServer(),
					plugin.Name);
		}
		#endregion

		#region  Delivery restriction providers support
		private IDisposable RegisterWebDeliveryRestrictionsProvider(Func<IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMex.Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult> handler)
		{
			var disposable = ServiceProviderFactory.Integrations.RegisterWebDeliveryRestrictionsProvider(
				deliveryOrder =>
				{
					// An entity is projected directly. Anything else must be an
					// IDeliveryOrderBuilder converted with ToBaseOrder, and the cast throws for
					// other types.
					var projector = new Data.Projector();
					var builder = deliveryOrder as IDeliveryOrderEntity ?? ((IDeliveryOrderBuilder)deliveryOrder).ToBaseOrder();
					var apiDeliveryOrder = projector.CreateFrom(builder);
					return handler(apiDeliveryOrder).ConvertFromApi();
				}, plugin.Name);

			// A null registration result means a restrictions handler is already registered, which
			// is reported as an error.
			if (disposable == null)
			{
				throw new InvalidOperationException("RegisterWebDeliveryRestrictions handler has already been registered.");
			}
			return disposable;
		}
		#endregion

		#region  External device support

		private IDisposable RegisterCashRegisterFactory(IRemotableCashRegisterFactory cashRegisterFactory)
		{
			// The cash register wrapper also receives the plugin, while the scale wrapper below
			// does not.
			return RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory, plugin));
		}

		private IDisposable RegisterScaleFactory(IRemotableScaleFactory scaleFactory)
		{
			return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
		}

		private IDisposable RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor)
		{
			// Null is rejected before wrapping, so no wrapper is created around a missing
			// processor.
			if (chequeTaskProcessor == null)
				throw new ArgumentNullException(nameof(chequeTaskProcessor));

			return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(
			    new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log, plugin));
		}
		#endregion

		/// <summary>
		/// Both arguments are required. The result is true unless the payment type is marked
		/// incompatible with the product.
		/// </summary>
		private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)	{
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));

			return !paymentType.IsIncompatibleWithProduct(product);
		}

		/// <summary>
		/// Delivery orders are always refused here. Reserve-bound orders are refused only while
		/// their reserve still exists, so an order with a ReserveId whose reserve is gone can still
		/// be deleted.
		/// </summary>
		private void DeleteOrder(IUser user, IBaseOrderEntity order)
		{
			if (order is IDeliveryOrder)
			{
				throw new EntityUsingException(order.Id, $"Delivery orders cannot be deleted. Use “{nameof(CancelNewDelivery)}” method to cancel them.");
			}

			using (var token = GetLockSilent(order))
			{
				CheckLock(token);

				if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null)
				{
					throw new EntityUsingException(order.Id, $"Order is binded to reserve and can't be deleted directly. Use “{nameof(CancelReserve)}” method to cancel reserve and delete order as atomic operation.");
				}

				// Runs after the lock check so the deletability check sees the locked order.
				CheckOrderCanBeDeleted(order, user, true);

				DeleteOrderImpl(user, order.CreateBuilder(), token.LockedObjects);
			}
		}

		/// <summary>
		/// Removes every non-prepay payment from the builder before deletion, so only prepayments
		/// reach the order service. The permission checker turns a denial message into
		/// PermissionDeniedException.
		/// </summary>
		private static void DeleteOrderImpl(IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, DeliveryCancellationParams cancellationParams=null)
		{
			orderBuilder.Payments.RemoveAll(i => !i.Prepay);

			try
			{
				var permissionChecker = new PluginPermissionChecker(user, message => throw new PermissionDeniedException(message));

				Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, permissionChecker, ServiceBackgroundRunner.Silent, pluginCallerDeterminator: Common.PluginCallerDeterminator.Instance);
			}
			catch (DeleteOperationException ex)
			{
				throw new EntityUsingException(orderBuilder.Id, $"Can't delete order. {ex.Message}");
			}
		}

		
	}

	#endregion
}
