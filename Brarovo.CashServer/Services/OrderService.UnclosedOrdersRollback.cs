/*
 * Checks whether a payment may be taken on an order, prepares what a payment needs, and repairs
 * orders left half-closed or half-storned. CheckPaymentPossibility runs an ordered chain of checks
 * and returns the first failing RemotePaymentState, or Ok. The payment helpers report failures by
 * throwing, mostly the exception built by CreatePaymentException. The rollback path starts from a
 * scan of local orders or from a list of ids and filters them with IsOrderClosed. For each
 * remaining order it takes the order lock, resets a CLOSING or STORNING status, cancels the
 * matching long-running operation and repairs stuck payment items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Brarovo.CashServer.Data.CurrentState;
using Brarovo.CashServer.Data.PayInOut;
using Brarovo.CashServer.Services.ApiProcessor;
using Brarovo.CashServer.Services.Data.CashDrawers;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Entities;
using Brarovo.CashServer.Services.Data.Fiscalization;
using Brarovo.CashServer.Services.Data.BraratroBoardsData;
using Brarovo.CashServer.Services.Data.ImmediateQueue;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.MoneyData.PayInOut;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Suppliers;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.RemoteController;
using Brarovo.Data;
using Brarovo.Data.Audit.Fields;
using Brarovo.Data.Audit.LogEntries;
using Brarovo.Data.MoneyData;
using Brarovo.Common;
using Brarovo.Framework;
using Brarovo.Data.Audit;
using Brarovo.Data.OrderAdditionalInfo;
using Brarovo.CashServer.Services.Data;
using SYSTEM = System;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data.VipProvisioning;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Payment;
using IxteMex.Api;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data.BraratroCard5;
using Brarovo.CashServer.Services.Data.MenuExchange;
using Brarovo.CashServer.Services.Data.PayStation.PayComplete;
using Brarovo.CashServer.Services.Data.RoomService;
using Brarovo.CashServer.Services.Data.Vip;
using Brarovo.CashServer.Services.Data.Waiters;
using Brarovo.Common.DbTypes;
using Brarovo.CashServer.Services.Data.Compression;
using Brarovo.CashServer.Services.Data.LongRunningOperations.PayComplete;
using Brarovo.CashServer.Services.Data.MenuLog;
using Brarovo.CashServer.Services.Data.Money;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.Rfms;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data.Money.NetSystems;
using Brarovo.CashServer.Services.RFID.Replication.FrontEntitiesUploaders;
using Brarovo.Framework.Exceptions;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.MoneyData;
using Brarovo.Data.Extensions;
using Brarovo.Framework.Attributes;
using Brarovo.CashServer.Services.Data.Authentication;
using Brarovo.CashServer.Services.Data.Complications;
using Brarovo.CashServer.Services.RemoteController.Interface;
using Brarovo.Data.AuditV2.LegacyUtils;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Controllers.Interfaces;
using Brarovo.CashServer.Services.Data.Game;
using Brarovo.CashServer.Services.Data.LegalEntities;
using Brarovo.CashServer.Services.Results.Game;
using Brarovo.CashServer.Services.CommandProcessing;
using Brarovo.CashServer.Services.Data.Complications.Fias;
using Brarovo.CashServer.Services.WriteOff;
using Brarovo.Data.Exceptions;
using Brarovo.CashServer.Services.Data.UserStores;
using Brarovo.Data.Db;
using Brarovo.Data.SimpleOperations;
using Brarovo.Data.Types;
using Brarovo.CashServer.Services.Helpers.WeighingMachine;
using Brarovo.CashServer.Services.Data.ImmediateQueue.AcquiringPos;
using Brarovo.CashServer.Services.Data.LongRunningOperations.Preauth;
using Brarovo.CashServer.Services.Data.Orders.PostPayment;
using Brarovo.CashServer.Services.Data.OrderRegistration;
using Brarovo.CashServer.Services.Data.Orders.Compression;
using Brarovo.CashServer.Services.Data.StatusResults.Online;
using Brarovo.CashServer.Services.RemoteController.Holders;
using Brarovo.CashServer.Services.Processors;
using Brarovo.Input.Processors;
using Brarovo.CashServer.Services.RemoteController.MessageContract.WriteoffsAndIngredients;
using Brarovo.CashServer.Services.AuditV2;
using Brarovo.CashServer.Services.Data.Jobs;
using Brarovo.CashServer.Services.Data.OrderStates;
using Brarovo.CashServer.Services.DebugService;
using Brarovo.CashServer.Services.RLocks;
using Brarovo.Data.Wrappers;
using IxteMex;
using Brarovo.CashServer.Services.EntityBuilders.Suppliers;
using Brarovo.CashServer.Services.EntityBuilders.Preorder;
using Brarovo.Data.DeliveryConditionalPrinting;
using Brarovo.Data.OrderOperations;
using Brarovo.CashServer.Services.ServerStateMachine;
using Brarovo.Data.LoyaltyPrograms;
using Brarovo.Data.Vip;
using Brarovo.CashServer.Services.FastOperations;
using Brarovo.CashServer.Services.FastOperations.Queries.GetRecentItems;
using Brarovo.CrossPlatformUtils;
using Brarovo.CashServer.Services.RemoteController.Synchronization;
using Brarovo.CashServer.Services.Data.GiftCertificates;
using Brarovo.CashServer.Services.Data.HallLayout;
using Brarovo.CashServer.Services.DataUploading;
using Brarovo.CashServer.Services.DataValidation;
using Brarovo.CashServer.Services.Jobs.Templates;
using Brarovo.CashServer.Services.FastOperations.Queries.SearchItems;
using Brarovo.CashServer.Services.RFID;
using Brarovo.CashServer.Services.RFID.EventsHandling.Contract;
using Brarovo.CashServer.Services.RFID.EventsHandling.FrontEntitiesUploaders;
using Brarovo.CashServer.Services.RFID.EventsHandling.ReplicationIssues;
using Brarovo.CashServer.Services.RFID.Events;
using Brarovo.Framework.Common.Collections;
using IxteMex.Api.Data.Common;
using IxteMex.Localization;
using Brarovo.CashServer.Services.Interfaces;
using Brarovo.Int64Math;
using IxteMex.Common.Ui;
using Brarovo.CashServer.Services.AuditV2.Entities;
using Brarovo.CashServer.Services.GuestServiceWidget;
using Brarovo.Common.Exceptions;
using Brarovo.Deployment;
using Brarovo.Licensing.Client;
using Brarovo.Licensing.Core;
using Brarovo.CashServer.Services.Interfaces.MobWaiterSettings;
using Brarovo.CashServer.Services.RemoteController.BraraTro;
using Brarovo.CashServer.Services.RemoteController.Ipc;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace Brarovo.CashServer.Services {
    internal sealed partial class OrderService : ServiceBase, IOrderService {
		#region Check payment possibility
		/// <summary>
		/// Checks run in a fixed order and the first failure is returned, so an earlier check hides
		/// every later one. sumToPay is the amount of the payment being added now with paymentType.
		/// resultSum is compared against all money registered on the order, so a negative resultSum
		/// is handled as money paid out.
		/// </summary>
		private RemotePaymentState CheckPaymentPossibility(IBaseOrder order, IUser user, IPaymentType paymentType, decimal sumToPay, decimal resultSum, ICashRegister cashRegister, ChequeAdditionalInfo chequeAdditionalInfo, bool needToPayOutOnWaiter, bool printFiscalChequeBeforePayment) {
            if (needToPayOutOnWaiter) {
                // проверить, доступен ли DebtService
                var debtState = Services.PayInOut.IsDebtServiceConfigured(true);
                // Any non-Ok state from the debt service check is passed back unchanged.
                if (debtState != RemotePaymentState.Ok) {
                    return debtState;
                }
            }
			// Заказ должен быть открытым.
            if (!order.Status.IsOpenStatus()) {
                return RemotePaymentState.OrderStatusIsNotOpened;
            }
			// Нельзя оплачивать по доставке, если она не подтверждена, или она содержит блюда для покупки.
            var deliveryOrder = order as IDeliveryOrder;
            // The delivery checks apply only to orders that implement IDeliveryOrder; other orders
            // skip them.
            if (deliveryOrder != null) {
                if (deliveryOrder.Delivery.Status == DeliveryStatus.Unconfirmed) {
                    return RemotePaymentState.DeliveryOrderStatusIsUnconfirmed;
                }
                // WithIncludedChildren makes nested items count too, so a purchase dish inside a
                // modifier or combo also blocks payment.
                if (order.Items.WithIncludedChildren().Any(entry => entry.Dish.IsForPurchase)) {
                    return RemotePaymentState.DeliveryOrderHasPurchases;
                }
            }
			// Если у используемых кассира и сессии-кассы нет персональной сессии, то эта проверка не должна проходить.
            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user)) {
				return RemotePaymentState.UserPersonalSessionNotOpened;
			}
			// Если заказ принадлежит другому официанту, то нужно проверить, что можно открывать чужие заказы.
			if (!user.Equals(order.Waiter) && !order.RestaurantSection.WaiterCanOpenOthersOrders && 
				!WaiterTeamHelper.IsSameWaiterTeam(user, order.Waiter) && !user.Allowed(Permission.CAN_ACCESS_OTHERS_TABLES)) {
					// Reached only when all four conditions hold: the user is not the order's
					// waiter, the section forbids opening others' orders, the user is not in the
					// waiter's team, and the user lacks CAN_ACCESS_OTHERS_TABLES.
					return RemotePaymentState.NoUserPermissionsToPayOthersOrder;
			}
			// Проверить нужные разрешения.
            if (!printFiscalChequeBeforePayment) {
                // PermissionsCheckMode.Any means either of the two permissions is enough for an
                // ordinary payment.
                if (!needToPayOutOnWaiter && !user.Allowed(PermissionsCheckMode.Any, Permission.CAN_AUTH_PAYMENT, Permission.CAN_PAY_AS_WAITER)) {
                    return RemotePaymentState.NoUserPermissionsToAcceptingPayments;
                }
			    // A payout on the waiter needs both CAN_AUTH_PAYMENT and CAN_AUTH_PAY_IN_OUT, or
			    // CAN_PAY_AS_WAITER on its own.
			    if (needToPayOutOnWaiter && !user.Allowed(PermissionsCheckMode.All, Permission.CAN_AUTH_PAYMENT, Permission.CAN_AUTH_PAY_IN_OUT) && !user.Allowed(Permission.CAN_PAY_AS_WAITER)) {
                    return RemotePaymentState.NoUserPermissionsToPayAsWaiter;
			    }
            } else {
                // When the fiscal cheque is printed before payment, this single permission
                // replaces both checks above.
                if (!user.Allowed(Permission.CAN_FISCALIZE_ORDER_BEFORE_PAYMENT)) {
                    return RemotePaymentState.NoUserPermissionsToPrintFiscalChequeBeforePayment;
                }
            }
            // Upper bound on a single payment amount; anything above it is refused as
            // PaymentSumNotEnough before any sums are combined.
            if (sumToPay > 9999999999.999999999m) {
                return RemotePaymentState.PaymentSumNotEnough;
            }
			// A positive amount with no type is refused. A zero amount with a null type goes on,
			// so already registered money alone can settle the order.
			if (paymentType == null && sumToPay > 0) {
                return RemotePaymentState.PaymentTypeNotSpecified;
			}
            //Платежи, для которых нужно отображать сдачу ("Я дал").
            order.GetNotProcessedSilentPayments(false).Split(item => item.Type.CanDisplayChange, out var changeableSilentPayments, out var nonChangeableSilentPayments);
            decimal silentChangeableSum = changeableSilentPayments.Sum(p => p.Sum);
            decimal nonChangeableSum = nonChangeableSilentPayments.Sum(p => p.Sum);
            bool canDisplayChangeForPaymentSum = paymentType?.CanDisplayChange == true;
            // The new payment joins one of the two buckets according to its own type.
            if (canDisplayChangeForPaymentSum) {
				//Учитываем sumToPay как "Я дал"
                silentChangeableSum += sumToPay;
            } else {
				//Учитываем sumToPay как обычное гостевое безналичное оприходование 
                nonChangeableSum += sumToPay;
            }
            decimal processedSum = order.ProcessedPaymentsSum();
            // Example: resultSum 100, processed 20, new cash payment of 100 whose type displays
            // change. silentChangeableSum becomes 100 and the total becomes 120, leaving 20 of
            // change for the checks below.
            decimal allSumRegisteredWithMoney = processedSum + silentChangeableSum + nonChangeableSum;
            // Less money registered than the order's result means the payment cannot close it.
            if (resultSum > allSumRegisteredWithMoney) {
                return RemotePaymentState.PaymentSumNotEnough;
            }
            // Excess money is allowed only when exactly one change-capable payment can absorb it.
            // Example: resultSum 100 with a new card payment of 120 whose type does not display
            // change gives a count of 0 and PaymentSumNotEnough.
            if (resultSum >= 0 && allSumRegisteredWithMoney > resultSum) {
                //Нужно проверять сдачу только при переводе к положительному результату, при переводе к отрицательному результату у нас всегда есть сдача.
                int paymentItemsWithCanDisplayChange = order.Payments.Count(p => (p.IsProcessedPayment() || p.CanPaySilently(order)) && p.Type.CanDisplayChange) + Convert.ToInt32(canDisplayChangeForPaymentSum);
                if (paymentItemsWithCanDisplayChange == 0) {
                    return RemotePaymentState.PaymentSumNotEnough;
                }
                if (paymentItemsWithCanDisplayChange > 1) {
					//Это можно обработать, но маловероятный случай обрабатывается как ошибка.
                    return RemotePaymentState.MoreThanOnePaymentsWithChange;
                }
            }
            //Гостю требуется сдача
            if (silentChangeableSum < allSumRegisteredWithMoney - resultSum && (paymentType != null || sumToPay != 0)) {
                return RemotePaymentState.ChangeSumGreaterThanPaymentsWithChangeSum;
            }
            // Example: resultSum 100, processed 60, new card 40, silent cash 10. Non-change money
            // alone equals 100, so all 10 of cash would be handed back as change, and that is
            // refused.
            if (resultSum == (nonChangeableSum + processedSum) && silentChangeableSum > 0) {
                return RemotePaymentState.ChangeSumEqualToPaymentsWithChangeSum;
            }
            // A payout result cannot be mixed with positive money already registered on the order.
            if (resultSum < 0 && allSumRegisteredWithMoney > 0) {
                return RemotePaymentState.PaymentSumNotEnough;
            }
			// Платить без предчека можно только если это разрешено
            if (!order.RestaurantSection.PayWithoutPrechequeAllowed && order.Status != OrderStatus.BILL) {
				return RemotePaymentState.BillOrderBeforePayment;
			}
			// есть ли оплаченные отрезки
			if (Services.Orders.GetIncludedItems(order).OfType<ITimePayServiceOrderItem>().Any(oi => oi.IsStarted())) {
			    return RemotePaymentState.TimePayProductsInOrder;
			}
            //Не сможем перетащить выручку по чеку на другие склады - не позволяем завершить заказ.
			if (!Services.Payment.CheckStores(order).First) {
			    return RemotePaymentState.CookingPlacesWithEmptyStores;
			}
			if (!Services.Payment.CheckBonuses(order, user)) {
                return RemotePaymentState.NoUserPermissionsToApprovePointsAccural;
			}
            // Every check after this one concerns the current payment type, so orders settled by
            // existing money stop here with Ok.
            if (sumToPay == 0 || paymentType == null) {
				return RemotePaymentState.Ok; // остальные проверки отностятся только к случаю, когда оплата проходит с текущим типом платежа.
			}
            // Types of the prepay items and the new type are checked together, so one
            // non-combinable pair anywhere refuses the payment.
            if (!Services.Payment.CheckNonCombinablePaymentTypes(order.GetPrepayItems().Select(item => item.Type).ContinueWith(paymentType).ToList()).First) {
				return RemotePaymentState.UncombinablePaymentTypes;
			}
			// When a rounding-down service fee is configured, resultSum must be a whole number.
			if (Services.Discounts.TryGetRoundingDownServiceFee() != null && !resultSum.IsIntegral()) {
                return RemotePaymentState.PaymentSumNotIntegral;
			}
		    // The fiscal and non-fiscal combinability checks apply only to registers where
		    // IsOfdVersionHigher10 is true.
		    if (cashRegister.IsOfdVersionHigher10) {
		        if (!order.Payments.IsFiscallyCombinableWithPrepay(paymentType)) {
		            return RemotePaymentState.UncombinablePaymentTypesFiscalNonFiscal;
		        }
		        if (!order.Payments.IsFiscallyCombinablePayments()) {
		            return RemotePaymentState.UncombinablePaymentTypesFiscalNonFiscal;
		        }
		    }
            // Each channel filled in on the cheque info must be supported by the register; empty
            // phone, email or settlement place are not checked.
            if (chequeAdditionalInfo != null) {
			    if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() && !cashRegister.IsSmsSendingSupported()) {
			        return RemotePaymentState.ChequeSmsSendingNotSupported;
                }
                if (!chequeAdditionalInfo.Email.IsNullOrEmpty() && !cashRegister.IsEmailSendingSupported()) {
			        return RemotePaymentState.ChequeEmailSendingNotSupported;
			    }
                if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() && !cashRegister.IsSettlementPlaceSupported()) {
			        return RemotePaymentState.ChequeSettlementPlaceNotSupported;
			    }
			}
			return RemotePaymentState.Ok;
		}

		/// <summary>
		/// Adds a payment item for paySum to the builder and returns it together with the computed
		/// change value. A paySum of zero or less adds nothing and returns (null, 0).
		/// </summary>
		private (IPaymentItem paymentItem, decimal changeSum) CreatePaymentItemIfNeeded(decimal paySum, IPaymentType paymentType, IBaseOrderBuilder order, decimal resultSum, decimal notProcessedSilentPymentsSum) {
			if (paySum <= 0) {
				return (null, 0);
			}

			IPaymentItem paymentItem;
            try {
                paymentItem = Services.Orders.CreatePaymentItem(paymentType, null);
            }
            catch (ExternalPaymentTypeConfigurationException e) {
                // A configuration failure of the payment type becomes a PaymentTypeNotConfigured
                // fault, logged as an error with the inner exception.
                throw CreatePaymentException(RemotePaymentState.PaymentTypeNotConfigured, string.Format("Payment of order {0} failed. Cannot create payment item of payment type {1}.", order.ToLogString(), paymentType.Id), e);
            }
			// Subtracts processed payments, automatic items and not-processed silent payments from
			// resultSum. Example: resultSum 100, processed 30, no automatic items, silent 20 gives
			// 50.
			decimal change = resultSum - order.ProcessedPaymentsSum() - order.GetPaymentItems().Where(i => i.IsAutomatic).Sum(i => i.Sum) - notProcessedSilentPymentsSum;
		    // Types that can give change record the full paySum. Other types record only the
		    // remainder, so a card paySum of 70 against a remainder of 50 is stored as 50.
		    paymentItem.Sum = paymentType.CanGiveChange ? paySum : change;

			if (paymentType.IsCash()) {
				// Cash items are flagged as waiter debt.
				paymentItem.IsWaiterDebt = true;
			}

			order.Payments.Add(paymentItem);
			return (paymentItem, change);
		}

		/// <summary>
		/// Any negative resultSum needs a payout on the waiter whatever the type. Otherwise only a
		/// positive cash payment does, so paySum 0 or a card payment gives false.
		/// </summary>
		private static bool NeedToPayOutOnWaiter(decimal paySum, decimal resultSum, IPaymentType paymentType) {
			if (resultSum < 0) {
				return true;
			}
			return paySum > 0 && paymentType != null && paymentType.IsCash();
		}

		/// <summary>
		/// Logs a warning when there is no inner exception and an error with its message otherwise.
		/// The exception is returned rather than thrown, so callers write throw
		/// CreatePaymentException(...). The state is stored as int, and FailureDetails stays null
		/// without an inner exception.
		/// </summary>
		private OperationFaultException<RemotePaymentFailure> CreatePaymentException(RemotePaymentState state, string logMessage, Exception e = null) {
			if (e == null) {
				Log.Warn(string.Format("{0} Reason: {1}.", logMessage, state));
			} else {
				Log.Error(string.Format("{0} Reason: {1}. Details: {2}", logMessage, state, e.Message), e);
			}
			return new OperationFaultException<RemotePaymentFailure>(new RemotePaymentFailure { RemotePaymentState = (int) state, FailureDetails = e?.Message }, logMessage);
		}

		private ICashDrawer GetCashDrawer(ICafeSession cafeSession, IUser user, string failureMessage) {
			// With drawer mapping off this returns null, so callers must accept a missing drawer.
			// With mapping on, a user without a drawer gets UserCashDrawerNotFound.
			if (!Services.CashDrawers.UseCashDrawersMapping) {
				return null;
			}
			var drawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
			if (drawerHolder != null) {
				return drawerHolder.CashDrawer;
			}
			throw CreatePaymentException(RemotePaymentState.UserCashDrawerNotFound, failureMessage);

		}

		private ICafeSession GetAndCheckCafeSession(ICashRegister cashRegister, decimal resultSum, string failureMessage) {
		    var cafeSession = Services.CafeSessions[cashRegister];
		    if (cafeSession == null) {
		        // A missing session is thrown as InvalidOperationException rather than a payment
		        // fault; the message states that the register was already locked.
		        throw new InvalidOperationException(string.Format("Cafe session for cash register {0} doesn't exist despite of successful blocking.", cashRegister.Id));
		    }
		    if (resultSum < 0) {
				// For a payout the session must hold the cash first: resultSum -500 needs
				// GetCash() of at least 500. Only after that is the register required to be
				// virtual.
				if (cafeSession.GetCash() < -resultSum) {
					throw CreatePaymentException(RemotePaymentState.CashNotEnough, failureMessage);
				}
				if (!cafeSession.CashRegister.IsVirtual()) {
					throw CreatePaymentException(RemotePaymentState.OnlyVirtualCashRegisterForPurchasesSupported, failureMessage);
				}
			}
			return cafeSession;
		}

		private void AddAutomaticPayments(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, string failureMessage) {
			// The returned bool? drives two steps. Null means nothing changed, so no save. True
			// saves. False saves and then throws AutomaticPaymentTypeNotFound.
			var saved = orderBuilder.AddAutomaticPayments();
            if (saved.HasValue) {
				orderBuilder.ToBaseOrder().Save(token);
			}
			if (saved == false) {
				throw CreatePaymentException(RemotePaymentState.AutomaticPaymentTypeNotFound, failureMessage);
			}
			// The waiter-debt flag is set on the builder after the save above, so this change is
			// not part of that save.
			orderBuilder.GetPaymentItems().Where(item => item.IsAutomatic).ForEach(item => item.IsWaiterDebt = true);
		}

		private void PrintAndBillOrderIfRequired(IBaseOrderBuilder orderBuilder, IUser user, IOrderPrices orderPrices, IOrderTaxes orderTaxes, ILockedObjectsToken token, ICashRegister cashRegister, SilentPermissionChecker permissionChecker, string failureMessage) {
			// Only NEW orders are printed and billed; orders in any other status return untouched.
			if (orderBuilder.Status != OrderStatus.NEW) {
				return;
			}
            if (Services.BraratroCard51.IsAvailable) {
                // The discount refresh is awaited with Wait() inside the silent runner, so billing
                // below sees the updated discounts.
                ServiceBackgroundRunner.Silent.Run((_, __) => Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(orderBuilder).Wait(), CommonUILocalResources.PleaseWait);
            }
		    var autoServicePrintOnPay = orderBuilder.RestaurantSection.AutoServicePrintOnPay;
			var orderOperations = DiHelper.Container.Resolve<IControllerFactory>().GetOrderOperations();
		    // A failed print on pay stops the payment with CannotPrintOrder before any discounts
		    // or billing.
		    if (!orderOperations.PrintOrderOnPayIfNeeded(orderBuilder, autoServicePrintOnPay, token, permissionChecker, ServiceBackgroundRunner.Silent)) {
				throw CreatePaymentException(RemotePaymentState.CannotPrintOrder, failureMessage);
			}

			// Discounts are read once into an array and handed to billing.
			var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, orderPrices).ToArray();
            
            // The last flag is true for every auto service print option except AFTER_PAY.
            var billSuccess = Services.Orders.CheckStopListAndBillOrder(orderBuilder, user, permissionChecker, ServiceBackgroundRunner.Silent, cashRegister, discounts, orderPrices, orderTaxes, autoServicePrintOnPay != AutoServicePrintTimeOption.AFTER_PAY, token);
			if (!billSuccess) {
				throw CreatePaymentException(RemotePaymentState.OrderBillOperationFailed, failureMessage);
			}
		}
		#endregion
        #region Rollback helper's methods

        /// <summary>
        /// Only unclosed orders with an in-progress full or per-item payment operation whose
        /// CashRegisterId is empty are rolled back. That operation is passed on so it gets
        /// cancelled.
        /// </summary>
        private void RollbackUnclosedLocalOrders() {
            var orderIds = Services.FrontEntities.GetAll<IBaseOrderEntity>().ToList(); //Awful. cloning list for using in internal lambda
            foreach (var order in orderIds) {                
                if (!IsOrderClosed(order)) {
                    var longRunningOperation = _blockingOperationHelper.TryGet(item => item.OrderId == order.Id && item.OperationType.In(OperationType.FullPayment, OperationType.PerItemPayment) &&
                                                                                           item.Status == OperationStatus.InProgress && item.CashRegisterId == Guid.Empty);
                    if (longRunningOperation?.Operation != null) {
                        RollbackUnclosedOrder(order, longRunningOperation.Operation);
                    }
                }
            }
        }
		
        /// <summary>
        /// Unlike the local scan, every unclosed order among the ids is rolled back, without
        /// looking for a long-running operation.
        /// </summary>
        public void RollbackUnclosedGlobalOrders(IReadOnlyCollection<Guid> ordersIds) {
            foreach (var order in Services.FrontEntities.TryGetByIds<IBaseOrderEntity>(ordersIds)) {                
                if (!IsOrderClosed(order)) {                    
                    RollbackUnclosedOrder(order);
                }                
            }
        }

	    public void RollbackUnclosedOrder(IBaseOrderEntity order, ILongRunningOperation longRunningOperation = null) {
	        IBaseOrderBuilder orderBuilder;
	        // A failed lock logs a warning and leaves the order unchanged.
	        using (var lockHolder = order.GetNewLockSilent()) {
	            if (!lockHolder.IsSuccessLock) {
	                Log.Warn($"Failed to rollback wrong order or payments status for order {order.ToLogString()}, OrderStatus = {order.Status}. Couldn't get lock.");
	                return;
	            }
	            orderBuilder = order.CreateBuilder();
	            // The two status checks run one after the other on the same builder, so the
	            // STORNING check reads the status the CLOSING rollback left.
	            if (orderBuilder.Status == OrderStatus.CLOSING) {
	                RollbackUnclosedOrder(orderBuilder, lockHolder.LockedObjects);
	            }
	            if (orderBuilder.Status == OrderStatus.STORNING) {
	                // SingleOrDefault gives null when no order names this one as its source, and
	                // throws when more than one does.
	                var copyOfStorned = Services.FrontEntities.GetAll<IBaseOrderEntity>(o => o.SourceOrderInfo?.OrderId == orderBuilder.Id).SingleOrDefault();
	                RollbackUnstornedOrder(orderBuilder, copyOfStorned, lockHolder.LockedObjects);
	            }
	            if (longRunningOperation != null) {
	                longRunningOperation.Status = OperationStatus.Canceled;
	                longRunningOperation.Save();
	            }
	            // This only logs; the stuck items themselves are handled through
	            // NeedToRollbackPayments below.
	            if (orderBuilder.GetPaymentItems().Any(pi => pi.Status == PaymentItemStatus.Cancelling)) {
	                Log.Error("Wrong payment item status for order " + orderBuilder.ToLogString() + ", PaymentItemStatus = CANCELLING.");
	            }
	            // Payment repair is decided from the entity passed in, not from the builder
	            // changed above.
	            if (NeedToRollbackPayments(order)) {
	                RollbackProblemPayments(orderBuilder, lockHolder.LockedObjects);
	            }
	        }
	    }

        /// <summary>
        /// An order is closed when it is neither in CLOSING nor STORNING and none of its payments
        /// is stuck in CANCELLING, PROCESSING or STORNING.
        /// </summary>
        private bool IsOrderClosed(IBaseOrderEntity order) {
            // NeedToRollbackPayments logs an error for a stuck payment, and RollbackUnclosedOrder
            // calls it again, so such an order is logged more than once.
            return order.Status.NotIn(OrderStatus.CLOSING, OrderStatus.STORNING) && !NeedToRollbackPayments(order);
        }

        private bool NeedToRollbackPayments(IBaseOrder order) {
            // Statuses are tested in the order Cancelling, Processing, StornoStarted; only the
            // first one found is logged before returning true.
            if (order.GetPaymentItems().Any(pi => pi.Status == PaymentItemStatus.Cancelling)) {
                Log.Error($"Wrong payment item status for order " + order.ToLogString() + ", PaymentItemStatus = CANCELLING.");
                return true;
            }
            if (order.GetPaymentItems().Any(pi => pi.Status == PaymentItemStatus.Processing)) {
                Log.Error($"Wrong payment item status for order " + order.ToLogString() + ", PaymentItemStatus = PROCESSING.");
                return true;
            }
            if (order.GetPaymentItems().Any(pi => pi.Status == PaymentItemStatus.StornoStarted)) {
                Log.Error($"Wrong payment item status for order " + order.ToLogString() + ", PaymentItemStatus = STORNING.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// If a storned copy exists, storning finished and the order is marked STORNED. Otherwise
        /// it goes back to NEW and is flagged to shut down on closing.
        /// </summary>
        private void RollbackUnstornedOrder(IBaseOrderBuilder orderBuilder, IBaseOrder copyOfStorned, ILockedObjectsToken token) {
            // The warning is written before either branch, while the status still reads STORNING.
            Log.Warn("Rolled back wrong order status for order " + orderBuilder.ToLogString() + ", OrderStatus = " + orderBuilder.Status + ".");
            if (copyOfStorned != null) {
                // When a copy exists, the original order is set to DELETED and saved, and the log
                // names the copy's id.
                orderBuilder.Status = OrderStatus.DELETED;
                orderBuilder.ToBaseOrder().Save(token);
                Log.Warn("Order " + orderBuilder.ToLogString() + " was deleted, copy of storned order was created. New order Id = " + copyOfStorned.Id + ".");
            } else {
                // Without a copy the order goes back to NEW with IsShutdownOnClosing set, saved
                // under the same lock token.
                orderBuilder.Status = OrderStatus.NEW;
                orderBuilder.IsShutdownOnClosing = true;
                orderBuilder.ToBaseOrder().Save(token);
            }
        }

        #endregion
    }
}
