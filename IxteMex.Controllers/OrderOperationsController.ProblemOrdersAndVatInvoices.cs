/*
 * Handles orders left in a problem state and the storno of per-guest detailed VAT invoices for the
 * order operations controller. One path clears the customers, discounts and price category from a
 * new order that is about to become empty. Another locks a problem payment or prepay order, asks
 * the user whether to open it, and falls back to a permission check. Cash memo printing fires a
 * printed event once a session is found. The VAT part builds a storned copy of a guest's invoice,
 * then removes that guest's invoice info from the order, saves it and queues the storned invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Logging;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using DeliveryAdditionalPaymentData = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;
using Brarovo.Common.Localization;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers
{
	internal partial class OrderOperationsController: OperationsController, IOrderOperationsController
	{
		#region Public methods

		/// <summary>
		/// Does nothing unless IsResetAllCustomersDiscountsAndPriceCategoriesRequired agrees.
		/// Otherwise it removes every discount, then the applied price category, then all bound
		/// customers. It saves the order last, under the caller's lock token, so all three changes
		/// are persisted together.
		/// </summary>
		public void ResetAllCustomersDiscountsAndPriceCategoriesIfRequired(IBaseOrderBuilder orderBuilder,
		                                                                   bool isReserve,
		                                                                   ILockedObjectsToken token)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}

			if (!IsResetAllCustomersDiscountsAndPriceCategoriesRequired(orderBuilder, isReserve))
			{
				return;
			}

			// The items are copied to a list first, so removals made inside the loop don't change
			// the sequence being enumerated.
			orderBuilder.Discounts.Items.ToList().
				ForEach(discount => Controllers.GetDiscountOperations().RemoveDiscountItemImpl(orderBuilder, discount));

			if (orderBuilder.AppliedPriceCategory != null)
			{
				Services.Orders.DeletePriceCategory(orderBuilder);
			}

			// Reading Result blocks until the unbinding task completes, and the progress bar is
			// shown for the length of that wait.
			ViewManager.ExecuteWithProgressBar(
				() => Services.CustomerToOrderBinding.RemoveAllCustomersFromOrder(orderBuilder).Result,
				CommonUILocalResources.UnbindCustomer);

			orderBuilder.ToBaseOrder().Save(token);
		}

		/// <summary>
		/// Returns true only for a NEW, non-reserve order with at least one bound customer whose
		/// included entry count is no greater than entriesToDeleteCount. For example, with
		/// entriesToDeleteCount = 2 and two included entries, deleting them would empty the order,
		/// so the result is true. With the default 0, only an order that has no included entries
		/// qualifies.
		/// </summary>
		public bool IsResetAllCustomersDiscountsAndPriceCategoriesRequired(IBaseOrderBuilder orderBuilder,
		                                                                   bool isReserve,
		                                                                   int entriesToDeleteCount = 0)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			return orderBuilder.Status == OrderStatus.NEW &&
			       Services.Orders.GetIncludedEntries(orderBuilder).Count() <= entriesToDeleteCount &&
			       orderBuilder.CustomerIds.Count != 0
			       &&
			       !isReserve;
		}

		/// <summary>
		/// The lock is held for the whole method and its locked objects are handed to the
		/// navigation. Returns true if the lock fails, on No, or on Yes when navigation succeeds.
		/// Yes with failed navigation, or any other dialog result, falls through to the permission
		/// check. That check gives true only when ShowCheckPermission returns null.
		/// </summary>
		public bool TryNavigateToProblemPaymentOrder(IBaseOrderEntity problemOrder,
		                                              ILockedObjectsToken token,
		                                              DeliveryAdditionalPaymentData deliveryAdditionalPaymentInfo,
		                                              OrganizationDetailsInfo organizationDetailsInfo,
		                                              IReadOnlyDictionary<Guid, OrganizationDetailsInfo> detailedOrganizationDetailsInfo)
		{
			using (var lockHolder = problemOrder.GetLock(token, true))
			{
				if (!lockHolder.IsSuccessLock)
				{
					return true;
				}

				var result = MessageBox.Show(
					String.Format(PaymentPageLocalResources.ProblemOrdersFoundFormat, problemOrder.Number),
					CommonUILocalResources.Warning,
					MessageBoxButtons.YesNo,
					false);

				if (result == IxteMex.Common.MessageBox.DialogResult.Yes)
				{
					if (ViewManager.TryNavigateToCashPageOrBackSafe(problemOrder.CreateBuilder(),
					                                                false, false, false,
					                                                lockHolder.LockedObjects,
					                                                deliveryAdditionalPaymentInfo,
					                                                organizationDetailsInfo,
					                                                detailedOrganizationDetailsInfo))
					{
						return true;
					}
				}
				if (result == IxteMex.Common.MessageBox.DialogResult.No)
				{
					return true;
				}

				return MessageBox.ShowCheckPermission(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL,
				                                      String.Format(PaymentPageLocalResources.CheckPermissionToSkipFailedPaymentDurationFormat,
				                                                    Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL.GetLocalName())) == null;
			}
		}
		
		/// <summary>
		/// Follows the same flow as the overload above, but passes null for the detailed
		/// per-organization details.
		/// </summary>
		public bool TryNavigateToProblemPaymentOrder(IBaseOrderEntity problemOrder,
		                                             ILockedObjectsToken token,
		                                             DeliveryAdditionalPaymentData deliveryAdditionalPaymentInfo,
		                                             OrganizationDetailsInfo organizationDetailsInfo)
		{
			using (var lockHolder = problemOrder.GetLock(token, true))
			{
				if (!lockHolder.IsSuccessLock)
				{
					return true;
				}

				var result = MessageBox.Show(
					String.Format(PaymentPageLocalResources.ProblemOrdersFoundFormat, problemOrder.Number),
					CommonUILocalResources.Warning,
					MessageBoxButtons.YesNo,
					false);

				if (result == IxteMex.Common.MessageBox.DialogResult.Yes)
				{
					if (ViewManager.TryNavigateToCashPageOrBackSafe(problemOrder.CreateBuilder(),
					                                                false, false, false,
					                                                lockHolder.LockedObjects,
					                                                deliveryAdditionalPaymentInfo,
					                                                organizationDetailsInfo,
					                                                null))
					{
						return true;
					}
				}
				if (result == IxteMex.Common.MessageBox.DialogResult.No)
				{
					return true;
				}

				return MessageBox.ShowCheckPermission(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL,
				                                      String.Format(PaymentPageLocalResources.CheckPermissionToSkipFailedPaymentDurationFormat,
				                                                    Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL.GetLocalName())) == null;
			}
		}

		/// <summary>
		/// Differs from the payment variant: Yes always returns true after navigation, and every
		/// result except Cancel returns true. Only Cancel reaches the permission check.
		/// </summary>
		public bool TryNavigateToProblemPrepayOrder(
			IBaseOrderEntity problemOrder,
			ICashRegister cashRegister,
			ILockedObjectsToken token)
		{
			if (problemOrder == null)
			{
				throw new ArgumentNullException(nameof(problemOrder));
			}

			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}

			using (var lockHolder = problemOrder.GetLock(token, true))
			{
				if (!lockHolder.IsSuccessLock)
				{
					return true;
				}

				var result = MessageBox.Show(
					string.Format(PaymentPageLocalResources.ProblemPrepayOrdersFoundFormat, problemOrder.Number),
					CommonUILocalResources.Warning,
					MessageBoxButtons.YesNo,
					false);

				if (result == IxteMex.Common.MessageBox.DialogResult.Yes)
				{
					NavigateToOrderPrepay(problemOrder, cashRegister, lockHolder);

					return true;
				}

				if (result != IxteMex.Common.MessageBox.DialogResult.Cancel)
				{
					return true;
				}

				return MessageBox.ShowCheckPermission(
					Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL,
					string.Format(
						PaymentPageLocalResources.CheckPermissionToSkipFailedPaymentDurationFormat,
						Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL.GetLocalName())) == null;
			}
		}

		/// <summary>
		/// A delivery order opens the delivery editor with its delivery customer and then raises
		/// the emergency preliminary payment event. Any other order opens the order editor by id
		/// and raises the emergency prepay event. In both cases navigation happens before the event
		/// and reuses the caller's locked objects.
		/// </summary>
		private void NavigateToOrderPrepay(
			IBaseOrderEntity problemOrder,
			ICashRegister cashRegister,
			ILockHolder lockHolder)
		{
			if (problemOrder == null)
			{
				throw new ArgumentNullException(nameof(problemOrder));
			}

			if (lockHolder == null)
			{
				throw new ArgumentNullException(nameof(lockHolder));
			}

			if (problemOrder is IDeliveryOrderEntity problemDeliveryOrder)
			{
				ViewManager.NavigateToDeliveryEdit(
					problemDeliveryOrder,
					problemDeliveryOrder.Delivery.GetCustomer(),
					false,
					lockHolder.LockedObjects);

				Events.OnShowEmergencyPreliminaryPayment(this, cashRegister);
			}
			else
			{
				ViewManager.NavigateToOrderEdit(problemOrder.Id, false, lockHolder.LockedObjects);

				Events.OnOrderEmergencyPrepay(this, cashRegister);
			}
		}

		/// <summary>
		/// If the order's cafe session can't be resolved, the method returns without printing or
		/// firing any event. Otherwise it prints one copy and reports it with the session's
		/// register, number and id.
		/// </summary>
		public void PrintCashMemo(IClosedOrderInfoModel order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			var session = Services.FrontEntities.TryGet<ICafeSession>(order.CafeSessionId);

			if (session == null)
			{
				return;
			}

			PrintManager.PrintCashMemo(order.BaseOrder, session, 1);

			Services.FrontEvents
				.FireOrderCashMemoPrinted(
					order.BaseOrder, CurrentUser, session.CashRegister, session.Number, session.Id);
		}

		/// <summary>
		/// Returns null when the order has no parameters dictionary, or no parameters or no invoice
		/// info for the selected guest. A null dictionary returns null before the empty check, so
		/// only an empty, non-null dictionary throws there. It also throws if any guest's
		/// parameters are not e-invoices. The result reuses the guest's existing VatInvoiceId and
		/// is flagged Storned.
		/// </summary>
		public static DetailedVatInvoice CreateStornedDetailedVatInvoice(
			IBaseOrderBuilder orderBuilder,
			ICafeSession session,
			IReadOnlyCollection<(Guid?, decimal)> guestAndSums,
			Guid selectedGuestId)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			if (guestAndSums == null)
			{
				throw new ArgumentNullException(nameof(guestAndSums));
			}

			if (orderBuilder.DetailedVatInvoiceParameters == null)
			{
				return null;
			}

			if (orderBuilder.DetailedVatInvoiceParameters.Count == 0)
			{
				throw new InvalidOperationException(
					"Order " + orderBuilder.ToLogString() + " must have at least one DetailedVatInvoiceParameters.");
			}

			if (!orderBuilder.DetailedVatInvoiceParameters.TryGetValue(selectedGuestId, out var selectedGuestVatInvoiceParameters))
			{
				return null;
			}

			if (orderBuilder.DetailedVatInvoiceInfo == null ||
				!orderBuilder.DetailedVatInvoiceInfo.TryGetValue(selectedGuestId, out var detailedVatInvoiceInfo))
			{
				return null;
			}

			if (orderBuilder.DetailedVatInvoiceParameters.Values.Any(x => !x.IsEInvoice))
			{
				throw new InvalidOperationException(
					$"Some of {nameof(orderBuilder.DetailedVatInvoiceParameters)} for order {orderBuilder.ToLogString()} has invalid {nameof(VatInvoiceParameters.IsEInvoice)} property value ({false}).");
			}

			// Only ByGuests and SplitByDish split modes are accepted; any other mode throws.
			if (orderBuilder.PaymentSplitMode.NotIn(Brarovo.CashServer.Services.Data.PaymentSplitMode.ByGuests, Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish))
			{
				throw new InvalidOperationException(
					$"Order {orderBuilder.ToLogString()} has invalid {nameof(IBaseOrderBuilder.PaymentSplitMode)} value ({orderBuilder.PaymentSplitMode}).");
			}

			// The null argument and both discarded out values are not needed to build the storned
			// copy.
			var detailedVatInvoice = Services.Orders.CreateDetailedVatInvoice(
				detailedVatInvoiceInfo.VatInvoiceId,
				orderBuilder,
				session,
				guestAndSums,
				selectedGuestId,
				selectedGuestVatInvoiceParameters,
				null,
				out _,
				out _);

			detailedVatInvoice.Storned = true;

			return detailedVatInvoice;
		}

		/// <summary>
		/// Removes the guest's invoice info and saves the order before anything is queued. The
		/// storned invoice is queued for the server update only when one was supplied.
		/// detailedVatInvoiceInfo is used only for the log line.
		/// </summary>
		public static void StornoDetailedVatInvoice(
			Guid guestId,
			IBaseOrderBuilder orderBuilder,
			OrderVatInvoiceInfo detailedVatInvoiceInfo,
			DetailedVatInvoice stornedDetailedVatInvoice,
			(Guid OrderId, decimal Sum) paymentItemLogInfo,
			ILockedObjectsToken lockedObjectsToken,
			ILog log)
		{
			if (lockedObjectsToken == null)
			{
				throw new ArgumentNullException(nameof(lockedObjectsToken));
			}
			
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			if (log == null)
			{
				throw new ArgumentNullException(nameof(log));
			}

			orderBuilder.DetailedVatInvoiceInfo.Remove(guestId);
			// An emptied dictionary is set to null. CreateStornedDetailedVatInvoice treats null
			// DetailedVatInvoiceInfo as having no invoices and returns null for it.
			if (orderBuilder.DetailedVatInvoiceInfo.Count == 0)
			{
				orderBuilder.DetailedVatInvoiceInfo = null;
			}
			
			orderBuilder.ToBaseOrder().Save(lockedObjectsToken);
			
			var canStorno = stornedDetailedVatInvoice != null;
			if (stornedDetailedVatInvoice != null)
			{
				Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(stornedDetailedVatInvoice);
			}

			// When no storned invoice was given, the log line records that the server's invoice
			// data was not updated.
			var stornoMessage = canStorno ? string.Empty : " without update DetailedVatInvoice database on server";
			log.Info(
				$"Prepay (id={paymentItemLogInfo.OrderId}, sum={paymentItemLogInfo.Sum}) deletion for order {orderBuilder.ToLogString()} for guest {guestId} with processed EInvoice {detailedVatInvoiceInfo.VatInvoiceId}{stornoMessage}.");
		}

		#endregion

		/// <summary>
		/// A single shared instance of the row comparer.
		/// </summary>
		private static readonly PosRowEqualityComparer RowEqualityComparer = new PosRowEqualityComparer();

		/// <summary>
		/// Two arrays are equal when they have the same length and their set union is no larger
		/// than that length, so element order is ignored. For example, [A,B] and [B,A] give a union
		/// of 2, which equals the length, so they are equal. [A,B] and [A,C] give a union of 3, so
		/// they are not. Elements are compared by the default equality of IPointOfSale.
		/// </summary>
		private sealed class PosRowEqualityComparer: IEqualityComparer<IPointOfSale[]>
		{
			public bool Equals(IPointOfSale[] x, IPointOfSale[] y)
			{
				return x.Length == y.Length && x.Union(y).Count() == x.Length;
			}

			/// <summary>
			/// Hashing by length alone keeps arrays that Equals treats as equal in the same bucket,
			/// because they always share a length.
			/// </summary>
			public int GetHashCode(IPointOfSale[] obj)
			{
				return obj.Length;
			}
		}

		/// <summary>
		/// The public constructor always sets Result to true. CancelDelete uses the private
		/// constructor, so its members stay null and Result stays false. DeleteReason is the
		/// removal type's name, or null when either the method or its removal type is missing.
		/// </summary>
		public sealed class DeletionInfo: IDeletionInfo
		{
			public static readonly DeletionInfo CancelDelete = new DeletionInfo();

			public IOrderDeletionMethod DeletionMethod { get; }

			public string DeleteReason => DeletionMethod?.RemovalType?.Name;

			public IAuthData AuthData { get; }

			public bool Result { get; }

			public string Comment { get; }

			private DeletionInfo()
			{
			}

			public DeletionInfo(IOrderDeletionMethod deletionMethod, IAuthData authData, string comment)
			{
				DeletionMethod = deletionMethod;
				AuthData = authData;
				Comment = comment;
				Result = true;
			}
		}
	}
}
