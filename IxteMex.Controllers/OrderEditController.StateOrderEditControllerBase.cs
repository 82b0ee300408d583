/*
 * Defines, inside the OrderEditController partial, an abstract base for the controller's editing
 * states, plus the multiple-selection state's way of copying an order item. Each state reads the
 * controller's current order and delivery through the base's Order and Delivery properties, so
 * states hold no order data of their own. In the multiple-selection state, a copy goes through
 * these steps: open a telemetry activity, check the POS service for combos, ask for a target
 * guest, build the copy by item kind, then run the shared copy actions. ProductSelected is the one
 * concrete action in the base; it routes a product into one of the two FastProductSelected
 * overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController
{
    private sealed partial class StateSelectionModeMultiple : StateBaseSelectionMode
    {
        public StateSelectionModeMultiple([NotNull] OrderEditController controller) : base(controller)
        {
        }

        /// <summary>
        /// Only the first item of the multiple selection is copied; the other selected items only
        /// add their ids to telemetry. Each early exit (failed POS check, no guest, no copy built)
        /// sets an Error status with a reason and returns, and the finally block still ends the
        /// activity.
        /// </summary>
        public override void OrderItemCopy([NotNull] ILockedObjectsToken token)
        {
            // TryStartActivity can return null, so every later use of the activity goes through
            // the null-conditional operator and the copy runs the same with or without telemetry.
            var orderItemCopyActivity   = Brarovo.Telemetry.BrarovoActivity.TryStartActivity("brarovo.copy_order_item", true)?.SetTag("code.function" , "OrderItemCopy").SetTag("brarovo.component", "order");

            try
            {
                orderItemCopyActivity?.SetTag("brarovo.order_id", Order.Id);
                // Each selected item's id is written under the same tag key, in selection order.
                Order.ItemsInMultipleSelection.ForEach(i => orderItemCopyActivity?.SetTag("brarovo.selected_item_id", i.Id));

                // First() throws InvalidOperationException on an empty selection, so this state
                // relies on at least one item being selected. Only combos get the POS service
                // check, and it is told whether the combo is an RMS combo.
                if (Order.ItemsInMultipleSelection.First() is IOrderItemComboModel comboModel && !CheckPOSServiceOnCopyCombo(comboModel.BaseOrderCombo.IsRmsCombo))
                {
                    orderItemCopyActivity?.SetStatus(System.Diagnostics.ActivityStatusCode.Error, "The POS service is not responding");
                    return;
                }

                var selectedGuest = SelectGuestToCopy();

                // A null guest means no target guest was chosen, so nothing is copied.
                if (selectedGuest == null)
                {
                    orderItemCopyActivity?.SetStatus(System.Diagnostics.ActivityStatusCode.Error, "selectedGuest is null");
                    return;
                }

                // Declared outside the delegate so the lambda can assign it; if the delegate does
                // not assign it, the null check after the call ends the copy.
                IOrderItemModel orderItemModel = null;
                TryToExecuteAddItemOrSugestCreateNewOrder(() =>
                                                          {
                                                              // The copy overload is chosen by the first selected
                                                              // item's runtime type; the order of the cases
                                                              // matters only if one item implements more than one
                                                              // of these interfaces.
                                                              switch (Order.ItemsInMultipleSelection.First())
                                                              {
                                                                  case IOrderItemProductModel productModel:
                                                                      // The copied amount is the original amount when it
                                                                      // is below one, otherwise exactly one: an amount of
                                                                      // 0.5 copies 0.5, while 3 or 1 copies 1. The copy is
                                                                      // created with status NEW and assigned to the chosen
                                                                      // guest.
                                                                      orderItemModel = Order.CreateItemCopy(productModel,
                                                                                                            productModel.Amount < 1
                                                                                                                ? productModel.Amount
                                                                                                                : 1,
                                                                                                            false,
                                                                                                            true,
                                                                                                            token,
                                                                                                            CopyProductAdditionalActions,
                                                                                                            true,
                                                                                                            OrderStatus.NEW,
                                                                                                            selectedGuest.Id);
                                                                      break;
                                                                  case IOrderItemCompoundModel compoundModel:
                                                                      // Compound items follow the same amount rule as
                                                                      // products (0.25 stays 0.25, 2 becomes 1), with
                                                                      // their own additional copy actions.
                                                                      orderItemModel = Order.CreateItemCopy(compoundModel,
                                                                                                            compoundModel.Amount < 1
                                                                                                                ? compoundModel.Amount
                                                                                                                : 1,
                                                                                                            token,
                                                                                                            CopyCompoundAdditionalActions,
                                                                                                            true,
                                                                                                            OrderStatus.NEW,
                                                                                                            selectedGuest.Id);
                                                                      break;
                                                                  case IOrderItemComboModel comboOrderItem:
                                                                      // Combos are copied without an amount, and commodity
                                                                      // marks are checked through
                                                                      // CheckCommodityMarksOnCopy.
                                                                      orderItemModel = Order.CreateItemCopy(comboOrderItem,
                                                                                                            token,
                                                                                                            CheckCommodityMarksOnCopy,
                                                                                                            true,
                                                                                                            selectedGuest.Id);
                                                                      break;
                                                                  default:
                                                                      // Any other item kind throws inside the delegate, so
                                                                      // the exception surfaces through
                                                                      // TryToExecuteAddItemOrSugestCreateNewOrder.
                                                                      throw new System.NotSupportedException();
                                                              }
                                                          });

                if(orderItemModel == null)
                {
                    orderItemCopyActivity?.SetStatus(System.Diagnostics.ActivityStatusCode.Error, "orderItemModel is null");
                    return;
                }

                // The shared copy steps get both the new item and its source, which is again the
                // first selected item.
                CommonCopyActions(orderItemModel, Order.ItemsInMultipleSelection.First(), token);
                // Ok is set only after the copy and the shared actions have both completed.
                orderItemCopyActivity?.SetStatus(System.Diagnostics.ActivityStatusCode.Ok, null);
            }
            finally
            {
                // Disposing in finally ends the activity on every path, including early returns
                // and exceptions.
                orderItemCopyActivity?.Dispose();
            }
        }
    }

    /// <summary>
    /// Base for the controller's states: every abstract member is one user action that each
    /// concrete state must implement for its mode, while the shared properties give states access
    /// to the controller's data.
    /// </summary>
    public abstract class StateOrderEditControllerBase
    {
        /// <summary>
        /// Set once in the constructor; states reach the order, delivery and controller helpers
        /// only through this reference.
        /// </summary>
        protected readonly OrderEditController Controller;

        protected StateOrderEditControllerBase([NotNull] OrderEditController controller)
        {
            Controller = controller;
        }

        /// <summary>
        /// Reads the controller's field on each access rather than caching it, so a state always
        /// sees the order the controller currently holds.
        /// </summary>
        protected IOrderModel Order => Controller.order;

        protected IDeliveryModel Delivery => Controller.delivery;

        /// <summary>
        /// Comes from the static Services locator, not from the controller, so it is shared by all
        /// states.
        /// </summary>
        protected ICustomerDisplayProcessor CustomerDisplay => Services.LocalDevices.CustomerDisplay;

        /// <summary>
        /// Concrete states decide what copying means for their mode; the multiple-selection state
        /// copies the first selected item.
        /// </summary>
        public abstract void OrderItemCopy(ILockedObjectsToken token);
        public abstract void OrderItemPlus(ILockedObjectsToken token);
        public abstract void OrderItemMinus(ILockedObjectsToken token);
        public abstract void OrderItemDelete(ILockedObjectsToken token);
        public abstract void DeleteSelectedOrderItem(ILockedObjectsToken token);
        /// <summary>
        /// Takes an explicit item list, unlike DeleteSelectedOrderItem, which works on the current
        /// selection.
        /// </summary>
        public abstract void DeleteOrderItems([NotNull] IList<IOrderItemModel> items, ILockedObjectsToken token);
        public abstract void AddGuest([NotNull] ILockedObjectsToken token);
        public abstract void GuestSelected([NotNull] IOrderItemGuestModel guest);

        public abstract void FreeProductSelected(ILoyaltyActionWithProductModel model, ILockedObjectsToken token);

        public abstract void FastProductSelected([NotNull] IProduct product, [NotNull] ILockedObjectsToken token);

        /// <summary>
        /// Extended overload used for barcode-driven additions; amount, the weight-barcode flag and
        /// the barcode string come from the caller, and the optional mark and GTIN default to none.
        /// </summary>
        public abstract void FastProductSelected([NotNull] IProduct product,
                                                 decimal amount,
                                                 bool hasBarcodeWithWeight,
                                                 string barcode,
                                                 [NotNull] ILockedObjectsToken token,
                                                 bool isKeepPreviousSearchString = false,
                                                 [CanBeNull] ICommodityMarkInfo mark = null,
                                                 string gtin = null);

        /// <summary>
        /// Chooses between the two FastProductSelected overloads, all inside a profiler scope named
        /// Order.TryAddProduct.
        /// </summary>
        public void ProductSelected(IProduct product, ILockedObjectsToken token)
        {
            using (Profiler.Start("Order.TryAddProduct", null, false))
            {
                // The barcode path is taken only when the controller saves barcode info and the
                // product has a measuring unit.
                if (Controller.SaveBarcodeInfo && product.MeasuringUnit != null)
                {
                    // Barcodes are pairs of barcode and unit; this takes the barcode of the first
                    // pair whose unit id matches the product's measuring unit.
                    var barcode = product.Barcodes.FirstOrDefault(x => x.Second.Id == product.MeasuringUnit.Id).First;
                    if (barcode != null)
                    {
                        // A matching barcode adds the product with amount one and the
                        // weight-barcode flag set, and the short overload is then skipped.
                        FastProductSelected(product, decimal.One, true, barcode, token);
                        return;
                    }
                }
                // Fallback when the flag is off, the product has no measuring unit, or no barcode
                // matches.
                FastProductSelected(product, token);
            }
        }

        public abstract void ModifierSelected(IAvailableModifierModelBase modifier, ILockedObjectsToken token);

        public abstract void ComboSelected(ComboSpecification comboSpecification, Guid programId, ILockedObjectsToken token);

        public abstract void EditComboItem(ILockedObjectsToken token);
        public abstract void AvailableComboSelected([NotNull] AvailableCombo availableCombo, [NotNull] ComboSpecification comboSpecification, Guid programId, [NotNull] ILockedObjectsToken token);

        public abstract void OrderItemSelectCourse(int course, ILockedObjectsToken token);

        public abstract void OrderItemSelectGuest(IOrderItemGuestModel guest, ILockedObjectsToken token);

        public abstract void OrderItemQuantityChange(ILockedObjectsToken token);

        public abstract void ScanMarkCode(ILockedObjectsToken token);

        public abstract void OrderItemPrintCourse(IOrderItemModel orderItem, ILockedObjectsToken token);

        public abstract void OrderBill(ILockedObjectsToken token);
        public abstract void OrderCancelBill(ILockedObjectsToken token);
        public abstract void OrderPrint(ILockedObjectsToken token);

        public abstract void OrderPayment(ILockedObjectsToken token);

        /// <summary>
        /// A null sum is passed on as is; what it means is left to each state.
        /// </summary>
        public abstract void OrderQuickPayment(ILockedObjectsToken token, IPaymentType paymentType, decimal? sum);

        public abstract void SelectAnotherOrderOnSameTable([NotNull] IOpenedOrderInfoModel orderModel);
        
        public abstract void GoBackFromOrder();
        public abstract void SetOrderDiscount([NotNull] ILockedObjectsToken token);

        public abstract void ShowCustomerInfo();
        public abstract void OrderItemServed(IOrderItemModel orderItem, ILockedObjectsToken token);
        public abstract void OrderItemUnServed(IOrderItemModel orderItem, ILockedObjectsToken token);
        public abstract void OrderItemPacked(IOrderItemModel orderItem, ILockedObjectsToken token);
        public abstract void OrderItemUnPacked(IOrderItemModel orderItem, ILockedObjectsToken token);
        public abstract void OrderItemClick(IOrderItemModel orderItem, ILockedObjectsToken token);
        /// <summary>
        /// Takes no lock token, unlike most item actions.
        /// </summary>
        public abstract void OrderItemMultipleSelectionAreaClick(IOrderItemModel orderItem);
        /// <summary>
        /// ResetMultipleSelection and SetMultipleSelection are paired toggles; each state decides
        /// how it enters or leaves multiple selection.
        /// </summary>
        public abstract void ResetMultipleSelection();
        public abstract void SetMultipleSelection();

        public abstract void ShowOrderMoveOperationSelector(ILockedObjectsToken token);
        /// <summary>
        /// EnterToStopListEditMode and ExitFromStopListEditMode form a pair that each state must
        /// implement for its mode.
        /// </summary>
        public abstract void EnterToStopListEditMode();
        public abstract void ExitFromStopListEditMode();
        public abstract void GoToLastClosedOrder();
        public abstract void GoToCurrentOrders();
        public abstract void SplitItem(ILockedObjectsToken token);
        public abstract void OrderGoToBanquet(ILockedObjectsToken token);
        public abstract void SwitchTopCookingPriority(ILockedObjectsToken token);
        public abstract void CreateNewOrderAndNavigateToIt();
        public abstract void FastChequeClick();
        /// <summary>
        /// StartTimePayService and StopTimePayService are a pair, and TimePayServiceTimeLimitChange
        /// adjusts the limit between them; all three take the lock token.
        /// </summary>
        public abstract void StartTimePayService(ILockedObjectsToken token);
        public abstract void StopTimePayService(ILockedObjectsToken token);
        public abstract void TimePayServiceTimeLimitChange(ILockedObjectsToken token);
        public abstract void EditProductComment(ILockedObjectsToken token);
        public abstract void EditProductOpenPrice(ILockedObjectsToken token);
        public abstract void EditCompoundItem(ILockedObjectsToken token);
        public abstract void SetPriceListDocument(ILockedObjectsToken token);
        public abstract void MixClick(ILockedObjectsToken token);
        public abstract void ChangeProductSize(ILockedObjectsToken token);
    }
}
}
