/*
 * Runs the print, precheque, bill-cancel and payment commands for an order-edit state in selection
 * mode, as an abstract state nested in the order edit controller. OrderPrint either prints a
 * banquet preliminary cheque or sends the order to the kitchen. Only when something was printed
 * does it lock the order to reset the waiter's last-change time, print a delivery bill if needed
 * and navigate away. The course-print paths gather products and pass through
 * PrintProductsOrCourseServeCheque, which flags them, runs a print delegate, starts cooking and
 * reloads the model. OrderBill and OrderPayment run a chain of guards, any of which can end the
 * command, before handing off to the operations controller or the cash page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;

namespace IxteMex.Controllers
{
	internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController, IDisposable
	{
		private abstract partial class StateBaseSelectionMode : OrderEditController.StateOrderEditControllerBase
		{
			public sealed override void OrderPrint(ILockedObjectsToken token)
			{
				// Each guard here ends the command before anything is printed or saved.
				if (!Controller.CheckClientPaymentsLimit(0M))
				{
					return;
				}
				if (Controller.CheckAndShowWarningIfOrderHasProductsWithOpenPriceConflict())
				{
					return;
				}
				// ShouldExitNoPrint is told whether any product has a kitchen cooking place, and a
				// true answer ends the print.
				if (IsExitNoPrint() && ShouldExitNoPrint(base.Order.Products.Any((IOrderItemWithChildrenModelBase x) => x.BaseOrderItem.CookingPlace.IsKitchen), false))
				{
					return;
				}
				Guid reserveId = base.Order.ReserveId;
				// printed records whether anything was printed; if nothing was, the last-change time,
				// the delivery bill and navigation are all skipped.
				bool printed = false;
				// Non-banquet orders always print to the kitchen, while banquet orders decide by
				// their reserve's status below.
				bool printToKitchen = !base.Order.Builder.IsBanquetOrder();
				if (!printToKitchen)
				{
					// TryGet can return null, which is turned into an exception rather than a
					// silent return.
					IReserveEntity reserveEntity = Core.Controller.Services.FrontEntities.TryGet<IReserveEntity>(reserveId);
					if (reserveEntity == null)
					{
						throw new InvalidOperationException("Reserve not found");
					}
					if (!reserveEntity.IsBanquet)
					{
						throw new InvalidOperationException("Only banquet reserve can have an order and can be printed");
					}
					// For example, a banquet reserve still in status New gets only the preliminary
					// cheque and nothing goes to the kitchen, while any other status prints to the
					// kitchen.
					printToKitchen = (reserveEntity.Status != ReserveStatus.New);
					if (!printToKitchen)
					{
						Core.Controller.PrintManager.PrintBanquetPreliminaryCheque(reserveEntity);
						printed = true;
					}
				}
				if (printToKitchen)
				{
					printed = this.OrderPrintToKitchen(token);
				}
				if (!printed)
				{
					return;
				}
				// The entity is read fresh and locked for this step alone. If the lock fails, the
				// last-change time is not reset, but the delivery bill and navigation below still
				// run.
				IBaseOrderEntity entity = Core.Controller.Services.FrontEntities.Get<IBaseOrderEntity>(base.Order.Id);
				using (ILockHolder<IBaseOrderEntity> orderLock = entity.GetLock(token, true))
				{
					if (orderLock.IsSuccessLock)
					{
						IBaseOrderBuilder builder = entity.CreateBuilder();
						Core.Controller.Services.Orders.ResetLastChangeTimeByWaiterToNow(builder);
						builder.ToBaseOrder().Save(orderLock.LockedObjects);
					}
				}
				Controller.PrintDeliveryBillAfterPrintOrderIfNeeded();
				OrderEditController.NavigateAfterPrint(base.Order);
			}

			/// <summary>
			/// The item is selected first, then each matching type test runs its own overload. An
			/// item that matches none is only selected.
			/// </summary>
			public override void OrderItemPrintCourse(IOrderItemModel orderItem, ILockedObjectsToken token)
			{
				base.Order.SelectedItem = orderItem;
				IOrderItemCourseModel orderItemCourseModel = orderItem as IOrderItemCourseModel;
				if (orderItemCourseModel != null)
				{
					this.OrderItemPrintCourse(orderItemCourseModel.CourseNumber, token);
				}
				IOrderItemProductModel orderItemProductModel = orderItem as IOrderItemProductModel;
				if (orderItemProductModel != null)
				{
					this.OrderItemPrintCourse(orderItemProductModel.ProductOrderItem, orderItemProductModel.State, orderItemProductModel.Course, token);
				}
				IOrderItemCompoundModel orderItemCompoundModel = orderItem as IOrderItemCompoundModel;
				if (orderItemCompoundModel != null)
				{
					this.OrderItemPrintCourse(orderItemCompoundModel.CompoundOrderItem, orderItemCompoundModel.State, orderItemCompoundModel.Course, token);
				}
			}

			/// <summary>
			/// Serves every product of the given course number through one all-course serve cheque.
			/// </summary>
			private void OrderItemPrintCourse(int course, ILockedObjectsToken token)
			{
				if (token == null)
				{
					throw new ArgumentNullException("token");
				}
				List<ICookingOrderItemBuilder> courseProducts = base.Order.GetProductsForCourse(course).ToList<ICookingOrderItemBuilder>();
				// The delegate runs later, inside PrintProductsOrCourseServeCheque, only after the
				// payment-limit check passes and the products are flagged.
				this.PrintProductsOrCourseServeCheque(courseProducts, delegate
				{
					Core.Controller.PrintManager.PrintAllCourseServeCheque(base.Order.Builder, courseProducts, course, Core.Controller.CurrentUser, Core.Controller.Services.Orders.CreatePrinterCounter(base.Order.Builder));
				}, token);
			}

			private void OrderItemPrintCourse(ICookingOrderItemBuilder cookingItem, OrderProductState state, int course, ILockedObjectsToken token)
			{
				if (cookingItem == null)
				{
					throw new ArgumentNullException("cookingItem");
				}
				if (token == null)
				{
					throw new ArgumentNullException("token");
				}
				// Only a NotServed item prints. For any other state this method does nothing.
				if (state.In(OrderProductState.NotServed))
				{
					List<ICookingOrderItemBuilder> courseProducts = base.Order.GetProductsForCourse(course).ToList<ICookingOrderItemBuilder>();
					// When the course has a single product, that product is printed without asking
					// the user.
					if (courseProducts.Count == 1)
					{
						this.PrintProductsServeCheque(new ICookingOrderItemBuilder[]{ cookingItem }, token);
						return;
					}
					// The three-way answer maps as follows: null is cancel, true prints only the
					// current product, and false prints the whole course.
					bool? printCurrentProduct = Core.Controller.MessageBox.ShowVariant1Variant2Cancel(OrderScreenLocalResources.PrintAllCourseOrSingleItemQuestion, CommonUILocalResources.Print, OrderScreenLocalResources.PrintCurrentProduct, OrderScreenLocalResources.PrintAllCourse);
					if (printCurrentProduct == null)
					{
						return;
					}
					if (printCurrentProduct.GetValueOrDefault())
					{
						this.PrintProductsServeCheque(new ICookingOrderItemBuilder[]{ cookingItem }, token);
						return;
					}
					this.PrintProductsOrCourseServeCheque(courseProducts, delegate
					{
						Core.Controller.PrintManager.PrintAllCourseServeCheque(base.Order.Builder, courseProducts, course, Core.Controller.CurrentUser, Core.Controller.Services.Orders.CreatePrinterCounter(base.Order.Builder));
					}, token);
				}
			}

			/// <summary>
			/// Returns false when the payment limit blocks printing or the cooking place is not
			/// configured, and true otherwise.
			/// </summary>
			protected bool PrintProductsServeCheque(IReadOnlyCollection<ICookingOrderItemBuilder> products, ILockedObjectsToken token)
			{
				return this.PrintProductsOrCourseServeCheque(products, delegate
				{
					Core.Controller.PrintManager.PrintProductsServeCheque(base.Order.Builder, products, Core.Controller.Services.Orders.CreatePrinterCounter(base.Order.Builder));
				}, token);
			}

			private bool PrintProductsOrCourseServeCheque(IReadOnlyCollection<ICookingOrderItemBuilder> products, Action printAction, ILockedObjectsToken token)
			{
				if (!Controller.CheckClientPaymentsLimit(0M))
				{
					return false;
				}
				// Every product is flagged as started by the waiter before the print delegate runs
				// and before StartProductsCooking receives the products.
				products.ForEach(delegate(ICookingOrderItemBuilder x)
				{
					x.CookingStartedByWaiter = true;
				});
				try
				{
					// The cheque prints before cooking starts, so a
					// CookingPlaceTypeNotConfiguredException from printing means cooking never
					// starts. Other exceptions propagate.
					printAction.Invoke();
					Core.Controller.Services.Orders.StartProductsCooking(base.Order.Builder, products, true, token);
				}
				catch (CookingPlaceTypeNotConfiguredException ex)
				{
					Core.Controller.MessageBox.ShowError(ex.Message, null);
					return false;
				}
				// The model is reloaded from the stored entity so that it shows the cooking state
				// the service saved.
				base.Order.Update(Core.Controller.Services.FrontEntities.Get<IBaseOrderEntity>(base.Order.Builder.Id));
				return true;
			}

			public sealed override void OrderBill(ILockedObjectsToken token)
			{
				if (base.Order.IsDeliveryOrder)
				{
					throw new InvalidOperationException("Print delivery precheque is not supported");
				}
				if (!base.Order.HaveNotDeletedProducts)
				{
					throw new InvalidOperationException("Cannot precheque order with no notDeleted items");
				}
				// Confirmation is asked only when the section requires it and the order is not yet
				// a bill. Answering no ends the command.
				if (base.Order.Section.ConfirmPrechequePrint && !base.Order.IsBill && !Core.Controller.MessageBox.ShowYesNo(OrderScreenLocalResources.BillPrintConfirmQuestion, OrderScreenLocalResources.Precheque, null, null))
				{
					return;
				}
				// Any order tied to a reserve must have its banquet started before a precheque.
				// Unlike OrderPayment, this check does not look at IsBanquetOrder.
				if (base.Order.ReserveId != Guid.Empty && !this.OrderOperationsController.EnsureBanquetIsStarted(base.Order, token))
				{
					return;
				}
				// Timer-driven updates and external edits stay suspended until OrderBillOverride
				// returns, and are resumed in reverse order when the scopes are disposed.
				using (Controller.SuspendUpdatesByTimer())
				{
					using (Controller.SuspendExternalOrderEdit())
					{
						this.OrderBillOverride(token);
					}
				}
			}

			/// <summary>
			/// Subclasses can replace the bill step. Here, navigation happens only when OrderBill
			/// reports success.
			/// </summary>
			protected virtual void OrderBillOverride(ILockedObjectsToken token)
			{
				if (!this.OrderOperationsController.OrderBill(base.Order, token, null, null, null, true, false, false))
				{
					return;
				}
				OrderEditController.NavigateAfterBill(base.Order, false, token);
			}

			public sealed override void OrderCancelBill(ILockedObjectsToken token)
			{
				if (!base.Order.IsBill)
				{
					throw new InvalidOperationException(CommonLocalResources.UnableToCancelPrintOfNonprintedGuestCheque);
				}
				bool doNotAuthorizeBillCancellation = Core.Controller.Services.Config.DoNotAuthorizeBillCancellation;
				// With DoNotAuthorizeBillCancellation set, the session's last user cancels with no
				// prompt. Otherwise the permission dialog supplies the user, and a dismissed
				// dialog gives null through the ?. operator, which ends the command.
				IUser user = doNotAuthorizeBillCancellation ? Core.Controller.ModelFactory.ActiveSession.LastUser : Core.Controller.MessageBox.ShowCheckPermission(Permission.CAN_CANCEL_BILL)?.User;
				if (user == null)
				{
					return;
				}
				Core.Controller.Services.CashRegister.PrintBillOnCashRegisterAsync(base.Order.Builder, user, false, true);
				// The same flag that chose how the user was obtained is passed on to CancelBill.
				Core.Controller.Services.Orders.CancelBill(base.Order.Builder, user, doNotAuthorizeBillCancellation, token);
				// The model is refreshed from the builder after cancellation so that IsBill and
				// the totals match the service state.
				base.Order.Update(base.Order.Builder.ToBaseOrder());
				// A user who may still edit the order stays on it with card subscription restored.
				// Anyone else is sent to the orders-by-waiter list.
				if (Core.Controller.Services.Orders.HasEditPermissions(base.Order.Builder, Core.Controller.CurrentUser))
				{
					Controller.SubscribeToCard();
					return;
				}
				Core.Controller.ViewManager.NavigateToOrdersByWaiter(true);
			}

			public sealed override void OrderPayment(ILockedObjectsToken token)
			{
				// TryStartActivity can return null, which is why every tag and status call below
				// is guarded by a null check.
				using (BrarovoActivity brarovoActivity = BrarovoActivity.TryStartActivity("brarovo.pay_order", true))
				{
					if (brarovoActivity != null)
					{
						brarovoActivity.SetTag("code.function", "OrderPayment").SetTag("brarovo.component", "order");
					}
					// Each branch of this chain records an Error status on failure and then falls
					// out of the using block with nothing else done.
					if (base.Order.ReserveId != Guid.Empty && base.Order.IsBanquetOrder && !this.OrderOperationsController.EnsureBanquetIsStarted(base.Order, token))
					{
						if (brarovoActivity != null)
						{
							brarovoActivity.SetStatus(ActivityStatusCode.Error, "Banquet order in not start");
						}
					}
					else if (!Controller.OrderOperationsController.CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot())
					{
						if (brarovoActivity != null)
						{
							brarovoActivity.SetStatus(ActivityStatusCode.Error, "Cafe session is not open");
						}
					}
					else if (!Controller.OrderOperationsController.StopTimePayProductIfNeed(base.Order, OrderScreenLocalResources.StopTimePayProductForPaymentTitle, token))
					{
						if (brarovoActivity != null)
						{
							brarovoActivity.SetStatus(ActivityStatusCode.Error, "Stop time pay product is need");
						}
					}
					else if (Controller.OrderOperationsController.MarkDelayedCommodities(base.Order, token))
					{
						if (brarovoActivity != null)
						{
							brarovoActivity.SetStatus(ActivityStatusCode.Error, "Error scanning order prodcuts marks");
						}
					}
					else
					{
						// When cash-drawer mapping is on, the active session's user must have a
						// drawer on the default cash register. Otherwise the payment stops with a
						// message.
						if (Core.Controller.Services.CashDrawers.UseCashDrawersMapping && Core.Controller.Services.CashDrawers.GetFirstCashDrawer(Core.Controller.Services.LocalDevices.DefaultCashRegister, Core.Controller.Services.CurrentUser.ActiveSession.User) == null)
						{
							if (brarovoActivity != null)
							{
								brarovoActivity.SetStatus(ActivityStatusCode.Error, string.Format(CommonLocalResources.NotFoundLinkUserWithCashDrawer, Core.Controller.Services.LocalDevices.DefaultCashRegister));
							}
							Core.Controller.MessageBox.ShowOk(string.Format(CommonLocalResources.NotFoundLinkUserWithCashDrawer, Core.Controller.Services.LocalDevices.DefaultCashRegister), CommonUILocalResources.Attention, false, null, null);
						}
						else
						{
							Controller.OrderOperationsController.AutoCollectCombos(base.Order, token);
							// TotalSum is read after AutoCollectCombos, so the customer display
							// and the telemetry tag show the total after combos are collected.
							CustomerDisplay.ShowTotalSum(base.Order.TotalSum);
							if (brarovoActivity != null)
							{
								brarovoActivity.SetTag("brarovo.order_total_sum", base.Order.TotalSum);
							}
							IReadOnlyDictionary<Guid, OrganizationDetailsInfo> organizationDetailsForDetailedVatInvoiceOverride = null;
							// Only Invoice and Voucher split modes build organization details.
							// Each VAT invoice entry is converted by its CustomerId, and entries
							// whose conversion returns null are dropped while the key is kept.
							if (base.Order.Builder.PaymentSplitMode.In(new PaymentSplitMode[]{ PaymentSplitMode.Invoice, PaymentSplitMode.Voucher }))
							{
								IDictionary<Guid, VatInvoiceParameters> detailedVatInvoiceParameters = base.Order.Builder.DetailedVatInvoiceParameters;
								if (detailedVatInvoiceParameters == null)
								{
									organizationDetailsForDetailedVatInvoiceOverride = null;
								}
								else
								{
									organizationDetailsForDetailedVatInvoiceOverride = (from x in detailedVatInvoiceParameters.Select(delegate(KeyValuePair<Guid, VatInvoiceParameters> x)
									{
										Guid key = x.Key;
										VatInvoiceParameters value = x.Value;
										return new
										{
											Key = key,
											Value = TryConvertToOrganizationDetailsInfo(value.CustomerId)
										};
									})
                                                  where x.Value != null
                                                  select x).ToDictionary(x => x.Key, x => x.Value);
								}
								// An empty map becomes null, so the cash page gets null both when
								// there are no parameters and when no entry converted.
								if (organizationDetailsForDetailedVatInvoiceOverride != null && organizationDetailsForDetailedVatInvoiceOverride.Count == 0)
								{
									organizationDetailsForDetailedVatInvoiceOverride = null;
								}
							}
							// If navigation to the cash page fails, the model is reloaded from the
							// stored entity. The Ok status below is set either way.
							if (!Core.Controller.ViewManager.TryNavigateToCashPageOrBackSafe(base.Order.Builder, !base.Order.IsDeliveryOrder, true, true, token, null, null, organizationDetailsForDetailedVatInvoiceOverride, null))
							{
								base.Order.Update(Core.Controller.Services.FrontEntities.Get<IBaseOrderEntity>(base.Order.Id));
							}
							if (brarovoActivity != null)
							{
								brarovoActivity.SetStatus(ActivityStatusCode.Ok, null);
							}
						}
					}
				}
			}
		}
	}
}
