extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using log4net.Core;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Common;
using IxteMexApiV8::IxteMex.Api.Data.Search;
using IxteMexApiV8::IxteMex.Api.Editors;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
#if REPEAT_OF_OperationServiceInternal_CallExternalOperation // a repeat: OperationServiceInternal.CallExternalOperation is built in OperationServiceInternal.PrintersAndPastOrders.cs
		private byte[] CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, Brarovo.CashServer.Services.Data.ITerminal terminal) =>
			ServiceProviderFactory.ExternalOperations.Call(pluginModuleId,
				serviceName,
				operationName,
				terminal,
				request,
				plugin.Name,
				plugin.ModuleId,
				Services.LocalDevices.LocalTerminal.Id,
				(moduleId, message) => new InvalidOperationException(message));
#endif

#if REPEAT_OF_OperationServiceInternal_GetExternalOperations // a repeat: OperationServiceInternal.GetExternalOperations is built in OperationServiceInternal.PrintersAndPastOrders.cs
		private IReadOnlyList<(int PluginModuleId, string ServiceName, string OperationName)> GetExternalOperations() =>
			ServiceProviderFactory.ExternalOperations.GetOperationNames();
#endif
        
#if REPEAT_OF_OperationServiceInternal_CreateEditSession // a repeat: OperationServiceInternal.CreateEditSession is built in OperationServiceInternal.EditSessionsAndBills.cs
        public IEditSession CreateEditSession()
		    => new EditSession(Interlocked.Increment(ref editSessionCounter));
#endif

#if REPEAT_OF_OperationServiceInternal_SubmitChanges // a repeat: OperationServiceInternal.SubmitChanges is built in OperationServiceInternal.EditSessionsAndBills.cs
        internal ISubmittedEntities SubmitChanges(IUser user, IEditSession editSession)
		{
			if (user == null)
			    throw new ArgumentNullException(nameof(user));
			if (editSession == null)
			    throw new ArgumentNullException(nameof(editSession));
			var ies = (EditSession) editSession;

            Log.Debug($"Submitting edit session #{ies.Number} for plugin “{plugin.Name}” with {ies.Actions.Count} actions: " +
				String.Join(", ", ies.Actions.Select(a => a.Description)));
			if (Log.Logger.IsEnabledFor(Level.Trace))
				Log.Trace($"Edit session with actions:{Environment.NewLine}" +
					String.Join(Environment.NewLine, ies.Actions.Select(a => a.ToString())));

			using (var ew = new EditSessionWriter(user, ies, plugin.AllowedOperations))
			{
				IDictionary<int, object> userEventsParams;
				try
				{
					// validate and lock

					ew.PreCheckEditSession();
					// Locking happens after the pre-check but before the full check, so the full
					// check sees the entities while they are held.
					ew.LockEntities(lockedObjectsToken);
					ew.CheckEditSession();

					// do changes

					userEventsParams = ew.WriteChanges();

					// The post-check and auto-changes run inside the try, so a failure there is
					// logged as a cancelled session like any earlier failure.
					ew.PostCheckEditSession();
					ew.ApplyAutoChanges();
				}
				catch (DataException e)
				{
					Log.Debug($"Cancelled submitting edit session #{ies.Number} for plugin “{plugin.Name}”: {e}");
					// Database errors are logged with full detail but surface to the plugin only
					// as a generic exception; other exceptions are rethrown unchanged.
					throw new UnexpectedInternalException("An unexpected database exception occured.");
				}
				catch (Exception e)
				{
					Log.Debug($"Cancelled submitting edit session #{ies.Number} for plugin “{plugin.Name}”: {e}");
					throw;
				}

				// Submit runs only after every check and write has succeeded; user events are
				// generated and saved only after a successful submit.
				var submittedEntities = ew.Submit();
				Log.DebugFormat("Submitted edit session #{0} for plugin “{1}”",
				                ies.Number, plugin.Name);

				// user events
				ew.GenerateUserEvents(userEventsParams);
				ew.SaveUserEvents();
				
				// locks
				if (continuousLocks != null)
				{
					var submittedUserLocks = ew.ExtractLocks();
					continuousLocks.AddRange(submittedUserLocks);
					// Each submit prepends the newly extracted lock holders' objects to the
					// existing token, so later sessions lock against everything held so far.
					lockedObjectsToken = submittedUserLocks.Select(lockHolder => lockHolder.LockedObjects).ContinueWith(lockedObjectsToken).Concat();
				}

				return submittedEntities;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_PreventDisposing // a repeat: OperationServiceInternal.PreventDisposing is built in OperationServiceInternal.ClientsAndEditSessionHelpers.cs
		private ReaderWriterLockSlimExtensions.ReadLock PreventDisposing()
		{
			// The read lock is taken before testing Disposed, so disposal cannot start between the
			// test and the caller's work; the caller must dispose the returned lock.
			var rl = disposingLock.GetReadLock();
			if (Disposed)
			{
				// The lock is released before throwing, since the caller never receives it.
				rl.Dispose();
				throw new ObjectDisposedException($"{GetType().Name} ({extensionPoint})");
			}
			return rl;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_SearchCustomers // another version (a product SearchType no caller passes): SearchCustomers/SearchStreets are built in OperationServiceInternal.ClientsAndEditSessionHelpers.cs
		private IReadOnlyCollection<Brarovo.CashServer.Services.Data.ICustomerEntity> SearchCustomers(IUser user, string query,
			Brarovo.Data.SearchType searchType, ClientFields fields)
		{
			EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);
			EditSessionWriter.CheckSearchQuery(query);
			// ClientFields may only combine the five lowest bits; any higher bit makes the OR
			// differ from 31. Example: 33 | 31 = 63, so it is rejected.
			if (((int)fields | 31) != 31)
                throw new ArgumentOutOfRangeException(nameof(fields), $"\"{(int)fields}\" is not valid value of enum ClientFields");
            return Services.Search.SearchCustomers(query,
				searchType.FromApi(), fields.FromApi(),
				Services.Config.CashServerConfig.MaxSearchResults,
				Brarovo.CashServer.Services.Search.SearchCustomersType.All);
		}

		private IReadOnlyCollection<IStreetEntity> SearchStreets(string query, Brarovo.Data.SearchType searchType, StreetFields fields, IReadOnlyCollection<ICity> cities)
	    {
            EditSessionWriter.CheckSearchQuery(query);
		    // StreetFields may only combine the two lowest bits. Example: 4 | 3 = 7, not 3, so it
		    // is rejected.
		    if (((int) fields | 3) != 3)
                 throw new ArgumentOutOfRangeException(nameof(fields), $"\"{(int)fields}\" is not valid value of enum StreetFields");
            // Null means all cities; an empty list is rejected rather than treated as "no cities".
            if (cities != null && cities.IsEmpty())
		        throw new ArgumentException("Cities filter must be either null (search in all cities) or non-empty list (seach in specified cities).", nameof(cities));
            return Services.Search.SearchStreets(query, cities, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckOrderCanBePermanentRemove // a repeat: OperationServiceInternal.CheckOrderCanBePermanentRemove is built in OperationServiceInternal.ClientsAndEditSessionHelpers.cs
	    private static void CheckOrderCanBePermanentRemove(IBaseOrder order)
	    {
	        // An order is blocked only when some item was printed and also has a real deletion
	        // method (one that is not NO_METHOD).
	        if (order.Items.Any(i => i.PrintTime.HasValue && i.DeletionMethod != null && i.DeletionMethod.DeletionMethodType != DeletionMethodType.NO_METHOD))
	            throw new ConstraintViolationException("Cannot remove order with writeoff printed items.");
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteOrderAndHideItemsFromOlap // a repeat: OperationServiceInternal.DeleteOrderAndHideItemsFromOlap is built in OperationServiceInternal.DonationsAndOpenCafeSession.cs
		private void DeleteOrderAndHideItemsFromOlap(IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order)
		{
			// Delivery orders must go through the cancellation path so that a cancel cause is
			// recorded.
			if (order is IDeliveryOrder)
				throw new EntityUsingException(order.Id, $"Delivery orders cannot be removed. Use “{nameof(CancelNewDeliveryAndHideItemsFromOlap)}” method to remove them.");

			using (var lockHolder = GetLockSilent(order))
			{
				// The lock is taken silently and checked here, so a lock held elsewhere fails
				// before any other check runs.
				CheckLock(lockHolder);
				CheckOrderCanBeDeleted(order, user, false);
                CheckOrderCanBePermanentRemove(order);

				try
				{
					Services.Orders.DeleteOrderWithoutEvents(order, lockHolder.LockedObjects, user, PluginCallerDeterminator.Instance);
				}
				catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException e)
				{
					throw new EntityUsingException(order.Id, "Can't delete order. " + e.Message);
				}
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CancelNewDeliveryAndHideItemsFromOlap // a repeat: OperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap is built in OperationServiceInternal.DonationsAndOpenCafeSession.cs
		private void CancelNewDeliveryAndHideItemsFromOlap(IUser user, Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause)
		{
			if (cancelCause.Deleted)
				throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");

			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				CheckDeliveryCanBeCanceled(order, user);
				CheckOrderCanBeDeleted(order, user, false);
				CheckOrderCanBePermanentRemove(order);
				// No extra comment is passed, and the current local time is used as the
				// cancellation time.
				var deliveryCancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);
				try
				{
					Services.Orders.DeleteOrderWithoutEvents(order, lockHolder.LockedObjects,
						user, PluginCallerDeterminator.Instance, deliveryCancellationParams);
				}
				catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException e)
				{
					throw new EntityUsingException(order.Id, "Can't delete order. " + e.Message);
				}
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ProcessPrepay // a repeat: OperationServiceInternal.ProcessPrepay is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		private void ProcessPrepay(IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem,
			IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (apiPaymentItem == null)
				throw new ArgumentNullException(nameof(apiPaymentItem));

			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				var orderBuilder = order.CreateBuilder();
				// The payment item is looked up on the builder, not on the API object, so later
				// changes apply to the builder copy that is saved.
				var paymentItem = orderBuilder.GetPaymentItems().SingleOrDefault(i => i.Id == apiPaymentItem.Id);
				if (paymentItem == null)
					throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain payment item ({apiPaymentItem.Id}).");

				if (paymentItem.Status != PaymentItemStatus.NEW)
					throw new ConstraintViolationException($"Cannot process payment item in status {paymentItem.Status}.");
				if (paymentItem.Prepay)
					throw new ConstraintViolationException("Cannot process prepay.");
				if (!paymentItem.Type.IsPrepayAllowed())
					throw new ConstraintViolationException($"Cannot process payment item of type “{paymentItem.Type.Name}”.");

				EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
				EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

				// A payment item fiscalized externally must also be both external and processed
				// externally.
				if (paymentItem.IsFiscalizedExternally)
				{
					if (!(paymentItem.IsExternal && paymentItem.IsProcessedExternally))
						throw new ConstraintViolationException("Fiscalized externally payment item should simultaneously be both external and processed externally.");
				}
				
				// Only preliminary (delivery-only, non-external, silently payable) or external
				// items can become prepays; any other kind is rejected below.
				if (paymentItem.IsPreliminary)
				{
					if (!(orderBuilder is IDeliveryOrderBuilder))
						throw new ArgumentException("Preliminary payment items can only be used for delivery orders.");

					if (paymentItem.IsExternal)
						throw new ConstraintViolationException("Payment item can't be simultaneously external and preliminary.");
					if (!paymentItem.CanPaySilently(orderBuilder))
						throw new ConstraintViolationException("Cannot process payment item that doesn't support silent processing.");
				}
				else if (paymentItem.IsExternal)
				{
					// An external item needs either external processing or silent payment support.
					if (!(paymentItem.IsProcessedExternally || paymentItem.CanPaySilently(orderBuilder)))
						throw new ConstraintViolationException("Cannot process external payment item that is not processed externally and doesn't support silent processing.");
				}
				else
					throw new ConstraintViolationException("The payment item must be a preliminary or external.");

				var cashRegister = Services.LocalDevices.DefaultCashRegister;
				// With per-order-type fiscal groups, the order type's cash register replaces the
				// terminal default; the null check below covers either source.
				if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE
				    && order.OrderType != null)
					cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
				if (cashRegister == null)
					throw new ConstraintViolationException("Default cash register is not configured.");
				if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
					throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);

				EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

				// Unless cross-terminal prepay is allowed, all existing prepays of a delivery must
				// be on this terminal's cash registers.
				if (order is IDeliveryOrderEntity && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
				{
					var currentTerminalCashRegisters = Services.LocalDevices.CashRegisters;
					if (order.GetPrepayDictionary().Any(pi => !currentTerminalCashRegisters.Contains(pi.Key)))
						throw new ConstraintViolationException("Delivery order can not contain prepays on different cash registers due to settings.");
				}

				EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);

				// Prices, then discounts, then taxes are computed in this order, because each step
				// uses the results of the previous ones; the same three values are passed to
				// AddPrepays.
				var infos = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
				var discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, infos).ToList();
				var taxInfos = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, infos, discounts);

				var resultSum = Services.Orders.GetResultSum(order, infos, discounts, taxInfos);

				// The paid sum covers preliminary items, externally unprocessed items, items
				// waiting to be sent to prepay, and visible prepays. It may include the item being
				// processed, so an equal total means this payment completes the order. Example:
				// result 500, paid 300 + 200 = 500.
				var paidSum = order.GetPaymentItems().Where(p => p.IsPreliminary || p.IsExternalNonProcessedInternally()  || p.Status == PaymentItemStatus.WAIT_FOR_SENDING_TO_PREPAY).Concat(order.GetPrepayItems().Where(p => p.IsVisibleInPrepayments())).Sum(p => p.Sum);
				var isSimpleOrderCloseWithOnePaymentInFull = resultSum == paidSum;
				using (var op = Services.CafeSessions.TryUseCafeSession(cashRegister))
				{
					// A null result means other cash operations are holding the register's
					// session.
					if (op == null)
					{
						throw new CafeSessionException(
							"Cannot process payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
					}

					Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()}...");

					if (paymentItem.IsPreliminary)
					{
						// The item is removed from its preliminary or external list before being
						// flagged as a prepay, so it is not counted twice.
						Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder) orderBuilder, paymentItem);
						paymentItem.IsPreliminary = false;
					}
					else if (paymentItem.IsExternal)
					{
						Services.Orders.RemoveExternalPaymentItemForce(orderBuilder, paymentItem);
						paymentItem.IsExternal = false;
					}
					
					paymentItem.SetIsPrepay(true);
					paymentItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(orderBuilder.OrderType);

					var authData = Services.DataFactory.CreateAuthData(user);
					var cafeSession = Services.CafeSessions[cashRegister];
					if (cafeSession == null)
						throw new InvalidOperationException("Cafe session can't be null while payment operation");
					
					try
					{
						Services.Orders.CheckAndProcessPrepay(orderBuilder, paymentItem, cafeSession, authData.User,
							lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);

						Services.Orders.AddPrepays(orderBuilder, cafeSession, new[] { paymentItem }, authData, lockHolder.LockedObjects,
							null, ServiceBackgroundRunner.SilentAction, chequeAdditionalInfo.ConvertFromApi(), paymentItem.TaxationSystem,
							organizationDetailsInfo.ConvertFromApi(), null, false, discounts, infos, taxInfos,
							PluginCallerDeterminator.Instance, true);
						// The cash memo is printed only when payment now covers the whole order
						// and the payment type asks for copies.
						if (isSimpleOrderCloseWithOnePaymentInFull && paymentItem.Type.CashMemoChequeCopiesCount > 0)
						{
							PrintManager.Instance.PrintCashMemo(orderBuilder, cafeSession, paymentItem.Type.CashMemoChequeCopiesCount);
							Services.FrontEvents.FireOrderCashMemoPrinted(orderBuilder, user, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id);
						}
					}
					catch (BrarovoException e)
					{
						Log.Warn(e);
						throw new EntityUsingException(order.Id, "Can't process prepay for order. " + e.Message);
					}

					// Clearing the failure marker and saving happen only after the prepay
					// succeeded, because any exception above leaves this method first.
					orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;
					orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

					Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()} completed.");
				}

			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_IsPrepayReturnFiscal // a repeat: OperationServiceInternal.IsPrepayReturnFiscal is built in OperationServiceInternal.Prepayments.cs
		/// <summary>
		/// Returns true only for cheque-printing payment types when the refund may be fiscal.
		/// Non-cheque types always return false.
		/// </summary>
		private bool IsPrepayReturnFiscal(Brarovo.CashServer.Services.Data.IPaymentItem paymentItem, PrepayStatus status, bool isDeliveryOrder, bool isReturnUnfiscalWhenCannotReturnFiscal)
		{
			// Deliveries that are not allowed to be prepaid and closed on different terminals can
			// never be refunded from another session.
			var sendPrepaymentsToSeparateCafeSessions = isDeliveryOrder && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
			var canReturnPrepayInAnotherCafeSession = Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession;
			var isReturnFiscal = false;
			if (paymentItem.Type.PrintCheque)
			{
				switch (status)
				{
					// A refund for a prepay from a closed session is fiscal only if cross-session
					// refunds are allowed; otherwise the caller must accept an unfiscal refund or
					// the call throws.
					case PrepayStatus.CLOSED_CAFE_SESSION:
						if (sendPrepaymentsToSeparateCafeSessions)
							throw new CafeSessionException("Prepay was made in closed cafe session. Unable to return prepay.");
						if (canReturnPrepayInAnotherCafeSession)
							isReturnFiscal = true;
						else if (!isReturnUnfiscalWhenCannotReturnFiscal)
							throw new CafeSessionException($"Prepay was made in closed cafe session. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {false}.");
						break;
					case PrepayStatus.ANOTHER_CAFE_SESSION:
						if (sendPrepaymentsToSeparateCafeSessions)
							throw new CafeSessionException($"Prepay was made in active cafe session on another terminal. Unable to return prepay. Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
						if (canReturnPrepayInAnotherCafeSession)
							isReturnFiscal = true;
						else if (!isReturnUnfiscalWhenCannotReturnFiscal)
							throw new CafeSessionException($"Prepay was made in active cafe session on another terminal. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {false}. Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
						break;
					// In the current cafe session or with no active cafe session the refund is always fiscal.
					case PrepayStatus.CURRENT_CAFE_SESSION:
					case PrepayStatus.NO_ACTIVE_CAFE_SESSION:
						isReturnFiscal = true;
						break;
					default:
						throw new NotSupportedException($"Prepay status {status} is not supported.");
				}
			}

			return isReturnFiscal;
		}
#endif
	}
}
