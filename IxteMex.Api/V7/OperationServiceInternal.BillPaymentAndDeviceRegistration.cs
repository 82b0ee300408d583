extern alias IxteMexApiV7;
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
using Brarovo.Data.V3;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;
using IxteMex.Api.Common;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V7.Device;
using IxteMex.Api.V7.Editors;
using IxteMex.Api.V7.Extensions;
using ChequeAdditionalInfo = IxteMexApiV7::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IOrderCookingItem = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCookingItem;
using ProductsSellingPossibility = IxteMexApiV7::IxteMex.Api.Data.Orders.ProductsSellingPossibility;
using ProductsSellingRestrictions = IxteMexApiV7::IxteMex.Api.Data.Orders.ProductsSellingRestrictions;

namespace IxteMex.Api.V7 {
	using IxteMexApiV7::IxteMex.Api;
	using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
	using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
	using Brarovo.Common.Localization;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

		#region Orders: (part of V6) Methods for printer and orders states control

		private void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder) {
			EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);

			if (orderBuilder is IDeliveryOrderBuilder) {
				throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
			}

			// A user who is neither the waiter nor in the waiter's team needs
			// CAN_PRINT_OTHERS_TABLES_BILL; order access permissions are checked only when the
			// user is the waiter.
			if (user != orderBuilder.Waiter && !WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter)
				&& !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL)) {
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_PRINT_OTHERS_TABLES_BILL.GetLocalName()} permission to bill others orders.",
					new[] { Permission.CAN_PRINT_OTHERS_TABLES_BILL.Code }, new[] { Permission.CAN_PRINT_OTHERS_TABLES_BILL.GetLocalName() });
			}

			if (user == orderBuilder.Waiter) {
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			}

			if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty()) {
				throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
			}

			IProductOrderItemBuilder itemWithoutMark = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault();
			if (itemWithoutMark != null) {
				throw new ConstraintViolationException($"Cannot print bill cheque for order ({orderBuilder.ToLogString()}) with unscanned product's mark ({itemWithoutMark.ToLogString()}).");
			}

			if (Services.Orders.GetNotPrintedItems(orderBuilder).Any()) {
				throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");
			}

			if (orderBuilder.ReserveId != Guid.Empty) {
				IReserveEntity reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				// Only banquets block billing, and only until guests are seated; ordinary
				// reservations do not.
				if (reserve.IsBanquet && reserve.Status != ReserveStatus.Eating) {
					throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.", reserve.Status.ToApiReserveStatus());
				}
			}

			// Runs after the permission checks, which compare the user with this waiter, so those
			// checks also run when the waiter is null.
			if (orderBuilder.Waiter == null) {
				throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
			}

			EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.FillOnPrecheque);
			// Passing null prices, discounts and taxes lets the callee take them itself; the
			// payment path passes precomputed values.
			EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user, null, null, null);
		}

#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.PaymentAndRegistration.cs
		private void PrecheckCancelBillOperation(IUser user, IBaseOrder orderBuilder, bool unconfirmedBillCancellation) {
			if (orderBuilder is IDeliveryOrderBuilder) {
				throw new ConstraintViolationException("Cannot cancel bill for delivery order.");
			}

			// Only an order in Bill status can have its bill cancelled.
			if (orderBuilder.Status != OrderStatus.Bill) {
				throw new ConstraintViolationException($"Cannot cancel bill for order in status {orderBuilder.Status}.");
			}

			// A cancellation flagged as unconfirmed skips the CAN_CANCEL_BILL check; access
			// permissions and fiscalization state are still checked.
			if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL)) {
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_CANCEL_BILL.LocalName} permission to cancel bill.",
					new[] { Permission.CAN_CANCEL_BILL.Code }, new[] { Permission.CAN_CANCEL_BILL.LocalName });
			}

			EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);

			if (orderBuilder.ReserveId != Guid.Empty) {
				IReserveEntity reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				// Unlike bill printing, this applies to any reserve, not only banquets.
				if (reserve.Status != ReserveStatus.Eating) {
					throw new ConstraintViolationException($"Cannot cancel bill cheque for banquet in status {reserve.Status.ToApiReserveStatus()}.");
				}
			}

			if (orderBuilder.Waiter == null) {
				throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.PaymentAndRegistration.cs
		private void StartProductsCooking(IUser user, IBaseOrderEntity order, IEnumerable<IOrderCookingItem> products) {
			// All checks and the print run under the order lock so the cooking state cannot change
			// between validation and start.
			using (ILockHolder lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);

				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

				IBaseOrderBuilder orderBuilder = order.CreateBuilder();

				List<ICookingOrderItemBuilder> cookingOrderItems = EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder).ToList();
				// Delayed cooking start is allowed only for courses 2 to 20; course 1 and anything
				// above 20 are rejected.
				const int MaxCourse = 20;

				if (cookingOrderItems.Count == 0) {
					throw new ArgumentException("Products list is empty", nameof(products));
				}

				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

				if (cookingOrderItems.Any(x => x.IsDeleted())) {
					throw new ConstraintViolationException("One or more products are deleted.");
				}

				// Items must already be printed and must not have started cooking, so a second
				// start call for the same items is rejected.
				if (cookingOrderItems.Any(x => !x.PrintTime.HasValue)) {
					throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
				}

				if (cookingOrderItems.Any(x => x.CookingStartTime.HasValue)) {
					throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");
				}

				if (cookingOrderItems.Any(x => x.Course < 2 || x.Course > MaxCourse)) {
					throw new ConstraintViolationException("One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.", MaxCourse);
				}

				// The serve cheque is printed before cooking is marked as started; if printing
				// throws, no item is marked.
				PrintManager.Instance.PrintProductsServeCheque(order, cookingOrderItems, Services.Orders.CreatePrinterCounter(orderBuilder));

				Services.Orders.StartProductsCooking(orderBuilder, cookingOrderItems, true, lockHolder.LockedObjects);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.PaymentAndRegistration.cs
		private void PrintBanquet(IUser user, IReserveEntity reserve) {
			using (ILockHolder lockHolder = GetLockSilent(reserve)) {
				CheckLock(lockHolder);

				if (reserve.Status != ReserveStatus.New) {
					throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", reserve.Status);
				}

				if (!reserve.IsBanquet) {
					throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");
				}

				// A banquet without an order has nothing to print, so the order must exist and
				// contain included items.
				if (reserve.OrderId == Guid.Empty) {
					throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");
				}

				IBaseOrderEntity order = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
				if (Services.Orders.GetIncludedItems(order).IsEmpty()) {
					throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");
				}

				PrintManager.Instance.PrintBanquetPreliminaryCheque(reserve);
			}
		}

		private static void PrintTableReservedCheque(IUser user, IReserve reserve) {
			if (reserve.Status != ReserveStatus.New) {
				throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", reserve.Status);
			}

			PrintManager.Instance.PrintTablesReserveInfo(reserve);
		}
#endif

		#endregion

		#region Payment: (part of V6) methods to pay and refund an order

#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.PaymentAndRegistration.cs
		private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, IPaymentType paymentType, decimal sum, ChequeAdditionalInfo apiChequeAdditionalInfo) {
			bool askCashier = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			bool isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;

			Brarovo.CashServer.Services.Data.ChequeAdditionalInfo info = apiChequeAdditionalInfo.ConvertFromApi();

			using (ILockHolder lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);

				// Payment-type checks apply only when a type is given; PayOrder passes null and a
				// zero sum, so delivery orders can still be paid that way.
				if (paymentType != null) {
					if (order is IDeliveryOrder) {
						throw new PaymentActionFailedException("Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.");
					}

					EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);

					if (!paymentType.IsPayOnWaiterAllowed(false)) {
						throw new EntityUsingException(paymentType.Id,
							$"Using payment type {paymentType.Name} ({paymentType.Id}) is disabled for remote payment.");
					}
				}

				EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.BillCheques);

				IOrderPrices prices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				List<IAppliedDiscountItem> discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, prices).ToList();
				IOrderTaxes taxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, prices, discounts);
				// Prices, discounts and taxes are taken in this order because each step needs the
				// results of the previous ones.
				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, prices, discounts, taxes);

				if (isMainCash) {
					Log.Info($"Local payment of order {order.ToLogString()} is possible.");

					try {
#pragma warning disable CS0618
						Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, askCashier, info, lockHolder.LockedObjects, PluginCallerDeterminator.Instance, true);
#pragma warning restore CS0618
					} catch (OperationFaultException<RemotePaymentFailure> ex) {
						string message = $"{ex.Message} Reason: {ex.Detail.RemotePaymentState}.{(string.IsNullOrWhiteSpace(ex.Detail.FailureDetails) ? string.Empty : $" Details: {ex.Detail.FailureDetails}")}";
						Log.Error(message);
						throw new PaymentActionFailedException(message);
					}

					Log.Info($"Local payment of order {order.ToLogString()} completed.");
				}
			}

			// Runs after the lock is released, so the remote main cash payment is made without
			// this terminal holding the order lock; prices, discounts and taxes are still checked
			// locally under the lock above.
			if (!isMainCash) {
				Log.Info($"Remote payment of order {order.ToLogString()} is possible.");

				try {
					// The payment type is null when called from PayOrder.
					Guid? paymentTypeId = paymentType?.Id;

#pragma warning disable CS0618
					// A null payment type is sent as Guid.Empty, which is how PayOrder passes "no
					// payment type" to the main cash.
					Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentTypeId ?? Guid.Empty, sum, askCashier, info, PluginCallerDeterminator.Instance, true);
#pragma warning restore CS0618
				} catch (FrontConnectionException ex) {
					Log.Error($"Remote payment of order {order.ToLogString()} failed. {ex.Message}");
					throw new PaymentActionFailedException(ex.Message);
				} catch (OperationFaultException<RemotePaymentFailure> ex) {
					string message = $"{ex.Message} Reason: {ex.Detail.RemotePaymentState}.{(string.IsNullOrWhiteSpace(ex.Detail.FailureDetails) ? string.Empty : $" Details: {ex.Detail.FailureDetails}")}";
					Log.Error(message);
					throw new PaymentActionFailedException(message);
				}

				// Logs the order id rather than the log string used in the other messages.
				Log.Info($"Remote payment of order {order.Id} completed.");
			}
		}

		private void PayOrder(IUser user, IBaseOrderEntity order, ChequeAdditionalInfo apiChequeAdditionalInfo) {
			PayOrderAndPayOutOnUser(user, order, null, 0m, apiChequeAdditionalInfo);
		}
#endif

		#endregion

		#region Orders (part of V6): functions to calculate order and products restrictions

#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.PaymentAndRegistration.cs
		/// <summary>
		/// Turns a permission failure into false; any other exception still propagates.
		/// </summary>
		private static bool CheckCanEditOrder(IUser user, IBaseOrder order) {
			try {
				EditSessionWriter.CheckOrderAccessPermissions(order, user);
			} catch (PermissionDeniedException) {
				return false;
			}

			return true;
		}

		private ProductsSellingRestrictions CheckProductsSellingRestrictions(IUser user, Dictionary<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct, decimal> productsAndAmount) {
			// Each amount must lie in [0.001; 999.999]; zero and negative amounts are rejected.
			// Only the first invalid pair is reported in the exception.
			List<KeyValuePair<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct, decimal>> invalidProducts =
				productsAndAmount
					.Where(p => p.Value < 0.001m || p.Value > 999.999m)
					.ToList();

			if (invalidProducts.Count > 0) {
				throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.", invalidProducts[0].Key.Name, invalidProducts[0].Key.Id, invalidProducts[0].Value, 0.001m, 999.999m);
			}

			Dictionary<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct, decimal> restrictedDictionary =
				productsAndAmount.Select(pair => {
							IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct restrictedProduct = pair.Key;
							decimal requestedAmount = pair.Value;
							var availableAmount = Services.StopList.GetAmount(GetProductSource(pair.Key));
							// Stop-list amount is nullable; when it is null the overdraft is null
							// and the "> 0" filter drops the product, so it is never reported as
							// restricted. Example: requested 3, available 1 gives overdraft 2.
							decimal? overdraft = requestedAmount - availableAmount;
							return new { product = restrictedProduct, overdraft };
						})
						.Where(p => p.overdraft > 0)
						.ToDictionary(p => p.product, a => a.overdraft.Value);
			// Any overdraft makes the result depend on the user: with CAN_SELL_STOP_LIST selling
			// is allowed after a role check, otherwise banned. With no overdraft it is Allowed and
			// the dictionary is empty.
			return new ProductsSellingRestrictions(restrictedDictionary.Count > 0 ? user.Allowed(Permission.CAN_SELL_STOP_LIST) ? ProductsSellingPossibility.AllowedWithRoleCheck : ProductsSellingPossibility.Banned : ProductsSellingPossibility.Allowed, restrictedDictionary);
		}
#endif

		#endregion

		#region Integration: (part of V6) shared helper methods for V6 and V7 implementations

#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.PaymentAndRegistration.cs
		private IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder) {
			string key = paymentProcessor.PaymentSystemKey;
			string name = paymentProcessor.PaymentSystemName;

			Func<IPaymentSystem, bool> predicate = ptl => String.Equals(key, ptl.Key, StringComparison.InvariantCultureIgnoreCase);
			// The key comparison ignores case, so keys differing only in case count as the same
			// payment system.
			IPaymentSystem targetPaymentType = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(predicate);
			if (targetPaymentType != null) {
				// An existing system that is not external cannot be taken over by a plugin
				// processor.
				if (!targetPaymentType.IsExternal)
					throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
			} else {
				try {
					// An unknown key is first registered on the server; a false result means the
					// server refused it.
					if (!ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
						throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
				} catch (BrarovoServiceException ex) {
					throw new PaymentSystemRegistrationException(ex.Message); // It is RMS communication error - no need to provide additional info
				}
			}

			// Disposing the returned handle unregisters the processor. A second registration with
			// the same key gets the exception from the factory.
			return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey, new Payment.PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder),
				() => new PaymentSystemRegistrationException("Payment processor '{0}' is already registered.", key));
		}
#endif

#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.PaymentAndRegistration.cs
		private IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<(Guid, string)[]> getServicesCallback) {
			// Every service is reported with the flag false and null for the byte array and
			// string; the offer chooser always returns Success with no data.
			return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(providerId,
				() => getServicesCallback().Select(serviceTuple => ValueTuple.Create<Guid, string, bool, byte[], string>(serviceTuple.Item1, serviceTuple.Item2, false, null, null)).ToArray(),
				(point, serviceId, action) => new DeliveryOfferChooserDialogResult(ChooserDialogResult.Success, null),
				() => new InvalidOperationException($"External courier services provider '{providerId}' is already registered.")
			);
		}
#endif

		#endregion

		#region Devices: (part of V6) register device factories

#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.PaymentAndRegistration.cs
		private IDisposable RegisterCashRegisterFactory(IxteMexApiV7::IxteMex.Api.Devices.ICashRegisterFactory cashRegisterFactory) {
			return RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory));
		}

		private IDisposable RegisterScaleFactory(IxteMexApiV7::IxteMex.Api.Devices.IScaleFactory scaleFactory) {
			return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
		}

		private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, Devices.IDeviceFactoryWrapper deviceFactoryWrapper)
			where T : IxteMexApiV7::IxteMex.Api.Devices.IDeviceFactory {

			// The exception factory is used when the device type code name is not valid.
			return ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(codeName: deviceFactory.CodeName, deviceFactory: deviceFactoryWrapper, exceptionFactory: deviceTypeCodeName => new ArgumentException($"Invalid device type code name '{deviceTypeCodeName}'"));
		}
#endif

		#endregion

	}
}
