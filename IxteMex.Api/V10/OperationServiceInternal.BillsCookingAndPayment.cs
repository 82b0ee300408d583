/*
 * Handles billing, bill cancellation, delayed cooking starts, banquet and reserve cheque printing,
 * and payment of orders. Most operations take a silent lock on the entity, check it with
 * CheckLock, and build an order builder. A precheck then throws on the first violated constraint
 * or missing permission, and only after that are Services.Orders and PrintManager called with the
 * locked objects. Payment is different: it first runs the before-payment notification hook and
 * re-reads the order. It then pays either inside the lock on this server or through the main cash
 * service after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Framework.Exceptions;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using IOrderCookingItem = IxteMex.Api.Data.Orders.IOrderCookingItem;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using Brarovo.Common.Localization;

namespace IxteMex.Api.V10 {
internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
{
	/// <summary>
	/// Bills the order unless it is already in Bill status, then prints the bill cheque. The last
	/// PrintBill argument is true for every printer selection mode except DirectCashiers.
	/// </summary>
	private void PrintBillCheque(IUser user, IBaseOrderEntity order, PrinterSelectionMode printerSelectionMode)
	{
		using (ILockHolder lockHolder = this.GetLockSilent(new ILockable[]
		{
			order
		}))
		{
			CheckLock(lockHolder);
			IBaseOrderBuilder baseOrderBuilder;
			// One builder is created here and shared by the precheck, Bill and PrintBill, so
			// printing works on the same builder that Bill was given.
			this.PrecheckBillOperation(user, baseOrderBuilder = order.CreateBuilder());
			// An order already in Bill status is not billed again, only printed. isReprint tells
			// the print manager that the order was billed before this call.
			bool isReprint = order.Status == OrderStatus.BILL;
			if (!isReprint)
			{
				try
				{
					// Passing lockHolder.LockedObjects lets the billing service act under the lock
					// this method already holds.
					Services.Orders.Bill(baseOrderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects, null, null, null, needPrintProducts: true);
				}
				catch (BillOperationException ex)
				{
					// A BillOperationException is rewrapped as an EntityUsingException that
					// carries the order id, with the original message appended after "Can't bill
					// order.".
					throw new EntityUsingException(order.Id, "Can't bill order. " + ex.Message, Array.Empty<object>());
				}
			}
			PrintManager.Instance.PrintBill(baseOrderBuilder, user, isReprint, printerSelectionMode != PrinterSelectionMode.DirectCashiers);
		}
	}

	/// <summary>
	/// Returns bill cheque text laid out for tapeWidth instead of printing it. Unlike
	/// PrintBillCheque, it calls Bill even when the order is already in Bill status.
	/// </summary>
	private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth)
	{
		string billChequeText;
		using (ILockHolder lockHolder = this.GetLockSilent(new ILockable[]
		{
			order
		}))
		{
			CheckLock(lockHolder);
			IBaseOrderBuilder baseOrderBuilder = order.CreateBuilder();
			this.PrecheckBillOperation(user, baseOrderBuilder);
			// Billing an already billed order again is allowed only with CAN_PRINT_BILL_AGAIN. The
			// exception carries that permission's code and local name.
			if (baseOrderBuilder.Status == OrderStatus.BILL)
			{
				if (!user.Allowed(Permission.CAN_PRINT_BILL_AGAIN))
				{
					throw new PermissionDeniedException(string.Format("Printing bill cheque for order in status {0} requires permission {1}", IxteMex.Api.Data.Orders.OrderStatus.Bill, Permission.CAN_PRINT_BILL_AGAIN), new string[]
					{
						Permission.CAN_PRINT_BILL_AGAIN.Code
					}, new string[]
					{
						Permission.CAN_PRINT_BILL_AGAIN.GetLocalName()
					});
				}
			}
			try
			{
				Services.Orders.Bill(baseOrderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects, null, null, null, needPrintProducts: true);
			}
			catch (BillOperationException ex)
			{
				throw new EntityUsingException(order.Id, "Can't bill order. " + ex.Message, Array.Empty<object>());
			}
			billChequeText = PrintManager.Instance.GetBillChequeText(baseOrderBuilder, user, tapeWidth);
		}
		return billChequeText;
	}

	private void CancelBill(IUser user, IBaseOrderEntity order)
	{
		using (ILockHolder lockHolder = this.GetLockSilent(new ILockable[]
		{
			order
		}))
		{
			CheckLock(lockHolder);
			IBaseOrderBuilder baseOrderBuilder = order.CreateBuilder();
			// The config flag is read once and passed to both the precheck and the cancellation,
			// so both steps use the same value.
			bool doNotAuthorizeBillCancellation = Services.Config.DoNotAuthorizeBillCancellation;
			this.PrecheckCancelBillOperation(user, baseOrderBuilder, doNotAuthorizeBillCancellation);
			// The cash register call comes before CancelBill, while the order is still in Bill
			// status.
			Services.CashRegister.PrintBillOnCashRegisterAsync(baseOrderBuilder, user, false, true);
			Services.Orders.CancelBill(baseOrderBuilder, user, doNotAuthorizeBillCancellation, lockHolder.LockedObjects);
		}
	}

	/// <summary>
	/// Checks run in order and the first failure throws. So, for example, a delivery order is
	/// rejected as a delivery before any permission is examined.
	/// </summary>
	private void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder)
	{
		EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
		if (orderBuilder is IDeliveryOrderBuilder)
		{
			throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
		}
		// A user who is neither the order's waiter nor on the waiter's team needs
		// CAN_PRINT_OTHERS_TABLES_BILL. CAN_PRINT_BILL below is still required of every user.
		if (user != orderBuilder.Waiter && !WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter) && !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL))
		{
			throw new PermissionDeniedException("Access denied. User must have " + Permission.CAN_PRINT_OTHERS_TABLES_BILL.GetLocalName() + " permission to bill others orders.", new string[]
			{
				Permission.CAN_PRINT_OTHERS_TABLES_BILL.Code
			}, new string[]
			{
				Permission.CAN_PRINT_OTHERS_TABLES_BILL.GetLocalName()
			});
		}
		if (!user.Allowed(Permission.CAN_PRINT_BILL))
		{
			throw new PermissionDeniedException("Access denied. User must have " + Permission.CAN_PRINT_BILL.GetLocalName() + " permission to bill order.", new string[]
			{
				Permission.CAN_PRINT_BILL.Code
			}, new string[]
			{
				Permission.CAN_PRINT_BILL.GetLocalName()
			});
		}
		// Order access permissions are checked only for the order's own waiter. Team members and
		// holders of the others-tables permission pass without this check.
		if (user == orderBuilder.Waiter)
		{
			EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
		}
		if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty<IRootOrderItemBuilder>())
		{
			throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
		}
		// Any not-deleted product that lacks its commodity mark blocks billing. The first such
		// product is named in the message.
		IProductOrderItemBuilder productOrderItemBuilder = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault<IProductOrderItemBuilder>();
		if (productOrderItemBuilder != null)
		{
			throw new ConstraintViolationException(string.Concat(new string[]
			{
				"Cannot print bill cheque for order (",
				orderBuilder.ToLogString(),
				") with unscanned product's mark (",
				productOrderItemBuilder.ToLogString(),
				")."
			}));
		}
		if (Services.Orders.GetNotPrintedItems(orderBuilder).Any<IRootOrderItemBuilder>())
		{
			throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");
		}
		// Guid.Empty means the order has no reserve. Only banquet reserves are checked, and only
		// the Pay status passes.
		if (orderBuilder.ReserveId != Guid.Empty)
		{
			IReserveEntity reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
			if (reserve.IsBanquet && reserve.Status != ReserveStatus.Pay)
			{
				throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.", new object[]
				{
					reserve.Status.ToApiReserveStatus()
				});
			}
		}
		if (orderBuilder.Waiter == null)
		{
			throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
		}
		EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.Bill);
		// Called here with null prices and discounts. PayOrderAndPayOutOnUser calls it with
		// calculated ones.
		EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user, null, null);
	}

	/// <summary>
	/// Takes IBaseOrder but rejects delivery orders by testing for IDeliveryOrderBuilder. The order
	/// must be in Bill status.
	/// </summary>
	private void PrecheckCancelBillOperation(IUser user, IBaseOrder orderBuilder, bool unconfirmedBillCancellation)
	{
		if (orderBuilder is IDeliveryOrderBuilder)
		{
			throw new ConstraintViolationException("Cannot cancel bill for delivery order.");
		}
		if (orderBuilder.Status != OrderStatus.BILL)
		{
			throw new ConstraintViolationException(string.Format("Cannot cancel bill for order in status {0}.", orderBuilder.Status));
		}
		// When unconfirmedBillCancellation is true, CAN_CANCEL_BILL is not required. Access
		// permissions and the fiscalization error check below still apply to every user.
		if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL))
		{
			throw new PermissionDeniedException("Access denied. User must have " + Permission.CAN_CANCEL_BILL.GetLocalName() + " permission to cancel bill.", new string[]
			{
				Permission.CAN_CANCEL_BILL.Code
			}, new string[]
			{
				Permission.CAN_CANCEL_BILL.GetLocalName()
			});
		}
		EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
		EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);
		if (orderBuilder.ReserveId != Guid.Empty)
		{
			IReserveEntity reserveEntity = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
			// Bill cancellation requires Pay status for a linked banquet only.
			if (reserveEntity.IsBanquet && reserveEntity.Status != ReserveStatus.Pay)
			{
				throw new ConstraintViolationException(string.Format("Cannot cancel bill cheque for banquet in status {0}.", reserveEntity.Status.ToApiReserveStatus()));
			}
		}
		if (orderBuilder.Waiter == null)
		{
			throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
		}
	}

	/// <summary>
	/// Converts the requested items into this order's cooking item builders and validates all of
	/// them. It prints the serve cheque and then marks cooking as started.
	/// </summary>
	private void StartProductsCooking(IUser user, IBaseOrderEntity order, IEnumerable<IOrderCookingItem> products)
	{
		using (ILockHolder lockHolder = this.GetLockSilent(new ILockable[]
		{
			order
		}))
		{
			CheckLock(lockHolder);
			EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
			IBaseOrderBuilder orderBuilder = order.CreateBuilder();
			// ToList materializes the conversion once, so the checks and both calls below reuse
			// the same list.
			List<ICookingOrderItemBuilder> cookingItems = EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder).ToList<ICookingOrderItemBuilder>();
			if (cookingItems.Count == 0)
			{
				// An empty conversion result is reported as an ArgumentException naming the
				// products parameter.
				throw new ArgumentException("Products list is empty", "products");
			}
			EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			// Each check rejects the whole batch if any single item fails, so either all items
			// start or none do.
			if (cookingItems.Any((ICookingOrderItemBuilder cookingOrderItem) => cookingOrderItem.IsDeleted()))
			{
				throw new ConstraintViolationException("One or more products are deleted.");
			}
			// A null print time marks an item that has not been printed yet.
			if (cookingItems.Any((ICookingOrderItemBuilder cookingOrderItem) => cookingOrderItem.PrintTime == null))
			{
				throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
			}
			if (cookingItems.Any((ICookingOrderItemBuilder cookingOrderItem) => cookingOrderItem.CookingStartTime != null))
			{
				throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");
			}
			// The bounds are inclusive: courses 2 and 20 pass, while 1 and 21 are rejected.
			if (cookingItems.Any((ICookingOrderItemBuilder cookingOrderItem) => cookingOrderItem.Course < 2 || cookingOrderItem.Course > 20))
			{
				throw new ConstraintViolationException("One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.", new object[]
				{
					20
				});
			}
			// If printing the serve cheque throws, StartProductsCooking is never reached, so
			// cooking is not recorded as started.
			PrintManager.Instance.PrintProductsServeCheque(order, cookingItems, Services.Orders.CreatePrinterCounter(orderBuilder));
			Services.Orders.StartProductsCooking(orderBuilder, cookingItems, true, lockHolder.LockedObjects);
		}
	}

	/// <summary>
	/// The course range is validated before the lock is taken, so an invalid course fails without
	/// locking the order.
	/// </summary>
	private void StartCourseCooking(IUser user, IBaseOrderEntity order, IxteMex.Api.Data.Orders.OrderItemCourse course)
	{
		// The same course range as StartProductsCooking: delayed start is for courses 2 through 20.
		int courseNumber = (int)course;
		if (courseNumber < 2 || courseNumber > 20)
		{
			throw new ConstraintViolationException("Invalid course {0}. Delayed cooking start is supported for courses [2; {1}] only.", new object[]
			{
				courseNumber,
				20
			});
		}
		using (ILockHolder lockHolder = this.GetLockSilent(new ILockable[]
		{
			order
		}))
		{
			CheckLock(lockHolder);
			EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
			IBaseOrderBuilder orderBuilder = order.CreateBuilder();
			EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			// The course's items already printed to the kitchen whose cooking has not started.
			List<ICookingOrderItemBuilder> cookingItems = orderBuilder.Items.OfType<ICookingOrderItemBuilder>()
				.Where((ICookingOrderItemBuilder cookingOrderItem) => cookingOrderItem.Course == courseNumber && !cookingOrderItem.IsDeleted()
					&& cookingOrderItem.PrintTime.HasValue && cookingOrderItem.CookingStartTime == null)
				.ToList();
			// Deleted, unprinted or already started items of the course are skipped rather than
			// rejected, unlike in StartProductsCooking. The call fails only when nothing remains.
			if (cookingItems.Count == 0)
			{
				throw new ConstraintViolationException("Order has no printed products of course {0} whose cooking hasn't started yet.", new object[]
				{
					courseNumber
				});
			}
			PrintManager.Instance.PrintProductsServeCheque(order, cookingItems, Services.Orders.CreatePrinterCounter(orderBuilder));
			Services.Orders.StartProductsCooking(orderBuilder, cookingItems, true, lockHolder.LockedObjects);
		}
	}

	/// <summary>
	/// Only the reserve is locked; its order is read by id without a lock of its own. The reserve
	/// must be in Eating status, be a banquet, and have an order with included items.
	/// </summary>
	private void PrintBanquet(IUser user, IReserveEntity reserve)
	{
		using (ILockHolder lockHolder = this.GetLockSilent(new ILockable[]
		{
			reserve
		}))
		{
			CheckLock(lockHolder);
			// Status is checked before IsBanquet, so a non-banquet reserve in another status gets
			// the status message.
			if (reserve.Status != ReserveStatus.Eating)
			{
				throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", new object[]
				{
					reserve.Status
				});
			}
			if (!reserve.IsBanquet)
			{
				throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");
			}
			if (reserve.OrderId == Guid.Empty)
			{
				throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");
			}
			IBaseOrderEntity order = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
			if (Services.Orders.GetIncludedItems(order).IsEmpty<IRootOrderItem>())
			{
				throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");
			}
			PrintManager.Instance.PrintBanquetPreliminaryCheque(reserve);
		}
	}

	/// <summary>
	/// Static and lock-free. It requires only Eating status and does not check IsBanquet or the
	/// reserve's order.
	/// </summary>
	private static void PrintTableReservedCheque(IUser user, IReserve reserve)
	{
		if (reserve.Status != ReserveStatus.Eating)
		{
			throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", new object[]
			{
				reserve.Status
			});
		}
		PrintManager.Instance.PrintTablesReserveInfo(reserve);
	}

	/// <summary>
	/// Returns true when no before-payment handlers are registered. Otherwise it returns true only
	/// if the handlers report no errors for the order.
	/// </summary>
	private bool ProceedBeforeOrderPayment(IBaseOrderEntity order, ILockedObjectsToken token)
	{
		bool result;
		if (!Services.ApiExtensions.Notifications.HasBeforeProceedOrderPaymentHandlers)
		{
			result = true;
		}
		else
		{
			Log.Debug(string.Format("{0} call {1} for order #{2} ({3}).", new object[]
			{
				"ProceedBeforeOrderPayment",
				"OnBeforeProceedOrderPaymentHasErrors",
				order.Number,
				order.Id
			}));
			result = !Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors(order.Id, token, null);
		}
		return result;
	}

	/// <summary>
	/// Pays the order with an optional payment type and sum. Payment runs locally inside the lock
	/// when requested or when this is the main cash, and otherwise runs through the main cash after
	/// the lock is released.
	/// </summary>
	private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, bool isPaymentLocal, IPaymentType paymentType, decimal sum, IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
	{
		// The hook runs before the main cash connection check and before any lock is taken, using
		// this.lockedObjectsToken.
		if (!this.ProceedBeforeOrderPayment(order, this.lockedObjectsToken))
		{
			throw new BeforeProceedOrderPaymentOperationException();
		}
		Services.MainCash.CheckMainCashConnected();
		// The order is fetched again by id after the hook, so the checks below use the stored
		// entity rather than the instance passed in.
		order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);
		bool askCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
		bool isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;
		// For example, isPaymentLocal false on the main cash pays here, while isPaymentLocal false
		// elsewhere pays remotely.
		bool isPaidHere = isPaymentLocal || isMainCash;
		ChequeAdditionalInfo chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
		using (ILockHolder lockHolder = this.GetLockSilent(new ILockable[]
		{
			order
		}))
		{
			CheckLock(lockHolder);
			// Payment type checks run only when a type is given; PayOrder passes null and skips
			// them.
			if (paymentType != null)
			{
				if (order is IDeliveryOrder)
				{
					throw new PaymentActionFailedException("Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.", false);
				}
				EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);
				if (!paymentType.IsPayOnWaiterAllowed(false))
				{
					throw new EntityUsingException(paymentType.Id, string.Format("Using payment type {0} ({1}) is disabled for remote payment.", paymentType.Name, paymentType.Id), Array.Empty<object>());
				}
			}
			EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.Bill);
			// Prices and discounts are calculated or taken as fixed, then passed to the result-sum
			// check.
			IOrderPrices prices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
			List<IAppliedDiscountItem> discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, prices).ToList<IAppliedDiscountItem>();
			EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, prices, discounts);
			if (isPaidHere)
			{
				Log.Info("Local payment of order " + order.ToLogString() + " is possible.");
				try
				{
					Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, askCashierForMultiCashRegisterPayment, chequeAdditionalInfo, lockHolder.LockedObjects, PluginCallerDeterminator.Instance, true);
				}
				catch (OperationFaultException<RemotePaymentFailure> ex)
				{
					throw this.CreatePaymentExceptionWithDetails(ex);
				}
				Log.Info("Local payment of order " + order.ToLogString() + " completed.");
			}
		}
		// Remote payment sends ids only, with Guid.Empty standing for no payment type, and runs
		// outside the lock.
		if (!isPaidHere)
		{
			Log.Info("Remote payment of order " + order.ToLogString() + " is possible.");
			try
			{
				Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, (paymentType != null) ? paymentType.Id : Guid.Empty, sum, askCashierForMultiCashRegisterPayment, chequeAdditionalInfo, PluginCallerDeterminator.Instance, true);
			}
			catch (FrontConnectionException ex)
			{
				Log.Error("Remote payment of order " + order.ToLogString() + " failed. " + ex.Message);
				throw new PaymentActionFailedException(ex.Message, false);
			}
			catch (OperationFaultException<RemotePaymentFailure> ex)
			{
				throw this.CreatePaymentExceptionWithDetails(ex);
			}
			Log.Info("Remote payment of order " + order.ToLogString() + " completed.");
		}
	}

	/// <summary>
	/// Pays with no payment type and a zero sum, delegating all checks to PayOrderAndPayOutOnUser.
	/// </summary>
	private void PayOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
	{
		this.PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, 0m, apiChequeAdditionalInfo);
	}
}
}
