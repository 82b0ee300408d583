/*
 * Prepares simple modifiers for commodity-mark scanning in the single-selection state, asks
 * whether a joint action on a product line should apply to all its units, and defines the
 * stop-list editing state. The two scan helpers share one result shape: the modifier to use,
 * whether it was created in the call, and how many units the scan covers; null means nothing
 * should change. Modifiers they create are disposed when they are not returned, while modifiers
 * taken from the owner are left alone. In the stop-list state only a quick product selection and
 * leaving the mode do anything; every other override throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using JetBrains.Annotations;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Customers;
using Brarovo.CashServer.Services.Data.DiscountsAndCoupons;
using Brarovo.CashServer.Services.Data.DocumentSettingsData;
using Brarovo.CashServer.Services.Data.Employees;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.Calculation.PriceCalculation;
using Brarovo.CashServer.Services.Data.Orders.Changes;
using Brarovo.CashServer.Services.Data.Orders.Changes.PriceModificationType;
using Brarovo.CashServer.Services.Data.Orders.References;
using Brarovo.CashServer.Services.Data.Orders.Statistics;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Extensions.BankPay;
using Brarovo.CashServer.Services.Extensions.DeliveryOrdersCollections;
using Brarovo.CashServer.Services.Extensions.MinimumPriceAndCharge2Mvc;
using Brarovo.CashServer.Services.GiftCards;
using Brarovo.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Coupons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.Layouts.MobileClient;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.Presentation;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using IxteMex.Common;
using System.Runtime.InteropServices;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimePayServices;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCertificates;
using IxteMex.Common.MessageBox;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.Model;
using IxteMex.Model.Data;
using IxteMex.Model.Utils;
using ServiceStack.Text;
using Brarovo.CashServer.Services.Extensions.OfflineCash;
using IxteMex.Common.Ui.MvcFramework.Interfaces.Presentation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Restaurant.RestaurantSchema;
using Brarovo.Deployment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DeliveryRestrictions;
using Brarovo.CashServer.Services.Data.DeliveryRestrictions;
using System.ServiceModel;

using static IxteMex.Controllers.Core.Controller;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ManagerCorrectionCauses;
using Brarovo.Data;
using Brarovo.Data.Internals;
using Brarovo.CashServer.Services.Extensions.DiscountExtensions;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер редактирования состава (элементов) заказа.
    /// </summary>
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController, IDisposable
    {
        private sealed partial class StateSelectionModeSingle : StateBaseSelectionMode
        {
            /// <summary>
            /// Reuses or creates the modifier, reads commodity codes for it and attaches them, and
            /// returns the number of codes as the unit count; null means marking is not required or
            /// nothing was scanned.
            /// </summary>
            private (IOrderItemSimpleModifierModel, bool, int)? ScanAndPrepareMultiQtyModifier(IAvailableSimpleModifierModel availableModifier)
            {
                // Only a modifier that already has an amount is looked up on the owner; with
                // amount zero it stays null and a new one is created below.
                var existingModifier = availableModifier.Amount > 0
                    ? availableModifier.Owner.GetModifierFor(availableModifier)
                    : null;

                // With delayed scanning no codes are read here: the modifier is returned at once
                // for a single unit.
                if (Order.Builder.RestaurantSection.CommodityMarkDelayedScan)
                {
                    return (existingModifier ?? availableModifier.Owner.CreateModifierFor(availableModifier),
                           existingModifier == null, 1);
                }

                // The modifier must exist before the scan, because the scan runs against its
                // choice binding entry and its parent product item.
                var modifier = existingModifier ?? availableModifier.Owner.CreateModifierFor(availableModifier);
                var (state, info, codes) = this.OrderOperationsController.GetCommodityMarkForDish(Order, modifier.ChoiceBindingEntry, modifier.ParentProduct.ProductOrderItem);
                // No marking needed, a null code list or an empty one all end with no change to
                // the order.
                if (state == CommodityMarkState.NotRequired || codes == null || codes.Count <= 0)
                {
                    // Only a modifier created in this call is disposed; an existing one still
                    // belongs to its owner.
                    if (existingModifier == null)
                    {
                        modifier.Dispose();
                    }

                    return null;
                }

                // Each scanned code becomes its own identifier with a fresh Guid and the same
                // flags, so two codes give two entries with distinct ids.
                var commodityMarks = codes.Select(codeValue => new OrderItemIdentifierCode(
                    Guid.NewGuid(),
                    new IdentifierCode(codeValue),
                    IdentifierCodeFlags.RewriteAttemptAllowed | IdentifierCodeFlags.Reusable | IdentifierCodeFlags.CorrectCodeScanned,
                    null)).ToArray();
                // The codes are attached before returning, so the caller gets a modifier that
                // already carries its marks.
                modifier.ChoiceBindingEntry.AddIdentifierCodesToUnit(commodityMarks);

                // The unit count equals the number of codes; for example, three scanned codes
                // report 3.
                return (modifier, existingModifier == null, codes.Count);
            }

            /// <summary>
            /// Same result shape as the multi-quantity helper, but every non-null result counts one
            /// unit.
            /// </summary>
            private (IOrderItemSimpleModifierModel, bool, int)? ScanAndPrepareSingleModifier(IAvailableSimpleModifierModel availableModifier)
            {
                // When the product already has an amount and its base product cannot set a mark,
                // the owner's existing modifier is reused instead of creating a new one. The flag
                // also keeps that modifier from being disposed below.
                var requireMarkingForEverySimpleModifier = availableModifier.Amount > 0 && !availableModifier.Product.BaseProduct.CanSetMark();

                var singleModifier = requireMarkingForEverySimpleModifier
                    ? availableModifier.Owner.GetModifierFor(availableModifier)
                    : availableModifier.Owner.CreateModifierFor(availableModifier);

                // Marking is not forced here (forceMarking: false), so the scan can come back as Missed
                // instead of failing.
                var (state, commodityMarkInfo, codes) = this.OrderOperationsController.GetCommodityMarkForDish(Order, singleModifier.ChoiceBindingEntry, singleModifier.ParentProduct.ProductOrderItem, false, null);
                // A freshly created modifier that needs no mark is discarded, while a reused one
                // goes on even when the result is NotRequired.
                if (state == CommodityMarkState.NotRequired && !requireMarkingForEverySimpleModifier)
                {
                    singleModifier.Dispose();
                    return null;
                }

                // The scan result is stored whatever its state, including Skipped and the
                // NotRequired case of a reused modifier.
                singleModifier.ChoiceBindingEntry.SetMark(commodityMarkInfo, codes);

                // When scanning was skipped, an existing modifier of the same product that needs
                // no mark is preferred over this one.
                if (state == CommodityMarkState.Skipped)
                {
                    singleModifier.ChoiceBindingEntry.IsCommodityMarkScanningSkipped = true;
                    // Searches the owner's simple modifiers for one bound to the same product with
                    // IsCommodityMarkRequired false.
                    var notMarkedOrder = availableModifier.Owner.Modifiers.OfType<IOrderItemSimpleModifierModel>().FirstOrDefault(m =>
                        m.ChoiceBinding.Product == availableModifier.ChoiceBinding.Product &&
                        m.IsCommodityMarkRequired == false);

                    // The identity check keeps a reused modifier from being swapped for itself.
                    if (notMarkedOrder != null && notMarkedOrder != singleModifier)
                    {
                        // Only a modifier created in this call is disposed before the swap.
                        if (!requireMarkingForEverySimpleModifier)
                        {
                            singleModifier.Dispose();
                        }
                        // Setting the flag makes the result report the found modifier as not
                        // created here.
                        requireMarkingForEverySimpleModifier = true;
                        singleModifier = notMarkedOrder;
                    }
                }

                // The second item is true only for a modifier created in this call; a reused or
                // swapped-in modifier gives false.
                return (singleModifier, requireMarkingForEverySimpleModifier == false, 1);
            }

            /// <summary>
            /// Returns the product line that the change should target: the line itself, the product
            /// split from it, or null when the answer is None.
            /// </summary>
            private IOrderItemProductModel GetProductWhichNeedsToBeChanged(IOrderItemProductModel product, string questionTextFormat, string dialogTitle, ILockedObjectsToken token)
            {
                switch (IfToChangeAllProductInstances(product, questionTextFormat, dialogTitle))
                {
                    case DialogResult.None:
                        return null;
                    case DialogResult.Yes:
                        return product;
                    // Answering No splits the line with a predicate that accepts everything and
                    // selects the new product, so the change goes to that product rather than the
                    // whole line.
                    case DialogResult.No:
                        var newProduct = Order.SplitProduct(product, p => true, token);
                        Order.SelectedItem = newProduct;
                        return newProduct;
                    // A Yes/No box is not expected to return any other result, so anything else
                    // throws.
                    default:
                        throw new NotSupportedException();
                }
            }

            /// <summary>
            /// The question is asked only when the line can be split; otherwise the result is Yes
            /// with no prompt.
            /// </summary>
            private static DialogResult IfToChangeAllProductInstances(IOrderItemProductModel product, string questionTextFormat, string dialogTitle)
            {
                if (!CanSeparateSingleProductOnJointAction(product))
                {
                    return DialogResult.Yes;
                }
                // The amount fills the format's first placeholder; for example, an amount of 3
                // puts 3 into the question.
                var question = string.Format(questionTextFormat, product.Amount);
                return Core.Controller.MessageBox.Show(question, dialogTitle, MessageBoxButtons.YesNo, false);
            }

            /// <summary>
            /// Same decision as IfToChangeAllProductInstances, with fixed modifier texts and no
            /// caller-supplied format.
            /// </summary>
            private DialogResult IfToApplyModifierToAllProductInstances(IOrderItemProductModel product)
            {
                // Delayed printing of the cooking item and external order edits are suspended
                // while the dialog is open. The using blocks release both on return, also when
                // Show throws.
                using (Controller.SuspendDelayedPrinting(product.CookingItem))
                using (Controller.SuspendExternalOrderEdit())
                {
                    return CanSeparateSingleProductOnJointAction(product)
                        ? Core.Controller.MessageBox.Show(string.Format(OrderScreenLocalResources.DivideOrderItem, product.Amount), OrderScreenLocalResources.ModifierTitle, MessageBoxButtons.YesNo, false)
                        : DialogResult.Yes;
                }
            }

            /// <summary>
            /// A line can be split only when it holds more than one unit, a whole number of units
            /// and no modifiers.
            /// </summary>
            private static bool CanSeparateSingleProductOnJointAction(IOrderItemProductModel product)
            {
                // An amount of 3 passes, and 1 fails the first test. An amount of 2.5 fails
                // because Math.Round(2.5) is 2, which leaves 0.5. An amount of 3 with any modifier
                // also fails.
                return product.Amount > decimal.One && (product.Amount - Math.Round(product.Amount)) == decimal.Zero && product.Modifiers.Count == 0;
            }

            /// <summary>
            /// Tries to set a commodity mark on the order, then saves the order with the same lock
            /// token.
            /// </summary>
            public override void ScanMarkCode(ILockedObjectsToken token)
            {
                Controller.OrderOperationsController.TrySetCommodityMark(Order, token);
                // The save runs after the attempt, so whatever mark was set is stored; it also
                // runs when no mark was set.
                Order.Save(token);
            }
        }

        /// <summary>
        /// Order edit state used while editing the stop list. A quick product selection opens the
        /// stop-list amount popup and leaving the mode restores the earlier edit mode; the other
        /// overrides reject the call.
        /// </summary>
        private sealed class StateStopListEdit : StateOrderEditControllerBase
        {
            public StateStopListEdit(OrderEditController controller)
                : base(controller)
            { }
            public override void FreeProductSelected(ILoyaltyActionWithProductModel model, ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            /// <summary>
            /// Here a quick selection edits the product's stop-list amount instead of adding it to
            /// the order.
            /// </summary>
            public override void FastProductSelected(IProduct product, ILockedObjectsToken token)
            {
                Core.Controller.ViewManager.ShowStopListProductAmountEditPopup(product);
            }
            /// <summary>
            /// Adding a product with an amount, barcode or mark data is refused in this mode.
            /// </summary>
            public override void FastProductSelected(IProduct product, decimal amount, bool hasBarcodeWidthWeight,
                string barcodeInfo, ILockedObjectsToken token, bool isKeepPreviousSearchString = false, ICommodityMarkInfo mark = null, string gtin = null)
            {
                throw new InvalidOperationException();
            }
            /// <summary>
            /// Returns to the edit mode stored in orderEditModeBeforeStopListEditing, so leaving
            /// goes back to the mode that was active before stop-list editing.
            /// </summary>
            public override void ExitFromStopListEditMode()
            {
                Order.SetMode(Controller.orderEditModeBeforeStopListEditing);
            }
            public override void OrderItemCopy(ILockedObjectsToken token)
            {
                throw new NotImplementedException();
            }
            public override void OrderItemPlus(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderItemMinus(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderItemDelete(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void DeleteSelectedOrderItem(ILockedObjectsToken token)
            {
                throw new NotSupportedException();
            }
            public override void DeleteOrderItems(IList<IOrderItemModel> items, ILockedObjectsToken token)
            {
                throw new NotImplementedException();
            }
            public override void AddGuest(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void GuestSelected(IOrderItemGuestModel guest)
            {
                throw new InvalidOperationException();
            }
            public override void ModifierSelected(IAvailableModifierModelBase availableModifier, ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderItemSelectCourse(int course, ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderItemSelectGuest(IOrderItemGuestModel guest, ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderItemQuantityChange(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderItemPrintCourse(IOrderItemModel orderItemModel, ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderBill(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderCancelBill(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderPrint(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderPayment(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderQuickPayment(ILockedObjectsToken token, IPaymentType paymentType, decimal? sum)
            {
                throw new InvalidOperationException();
            }
            public override void CreateNewOrderAndNavigateToIt()
            {
                throw new InvalidOperationException();
            }
            public override void FastChequeClick()
            {
                throw new InvalidOperationException();
            }
            public override void SelectAnotherOrderOnSameTable(IOpenedOrderInfoModel orderModel)
            {
                throw new NotSupportedException();
            }
            public override void GoBackFromOrder()
            {
                throw new InvalidOperationException();
            }
            public override void SetOrderDiscount(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void ShowCustomerInfo()
            {
                throw new InvalidOperationException();
            }
            public override void OrderItemServed(IOrderItemModel orderItem, ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderItemUnServed(IOrderItemModel orderItem, ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderItemPacked(IOrderItemModel orderItemModel, ILockedObjectsToken token)
            {
                throw new NotImplementedException();
            }
            public override void OrderItemUnPacked(IOrderItemModel orderItem, ILockedObjectsToken token)
            {
                throw new NotImplementedException();
            }
            public override void OrderItemClick(IOrderItemModel orderItem, ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderItemMultipleSelectionAreaClick(IOrderItemModel orderItem)
            {
                throw new InvalidOperationException();
            }
            public override void SetMultipleSelection()
            {
                throw new InvalidOperationException();
            }
            public override void ResetMultipleSelection()
            {
                throw new InvalidOperationException();
            }
            public override void ShowOrderMoveOperationSelector(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            /// <summary>
            /// The state is already stop-list editing, so entering it again is refused.
            /// </summary>
            public override void EnterToStopListEditMode()
            {
                throw new InvalidOperationException();
            }
            public override void GoToLastClosedOrder()
            {
                throw new InvalidOperationException();
            }
            public override void GoToCurrentOrders()
            {
                throw new InvalidOperationException();
            }
            public override void SplitItem(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void OrderGoToBanquet(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void SwitchTopCookingPriority(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void StartTimePayService(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void StopTimePayService(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void TimePayServiceTimeLimitChange(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void EditProductComment(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void EditProductOpenPrice(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void EditCompoundItem(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void EditComboItem(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void ComboSelected(ComboSpecification comboSpecification, Guid programId, ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void AvailableComboSelected(AvailableCombo availableCombo, ComboSpecification comboSpecification, Guid programId, ILockedObjectsToken token)
            {
                throw new NotImplementedException();
            }
            public override void SetPriceListDocument(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void MixClick(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            public override void ChangeProductSize(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }
            /// <summary>
            /// Mark scanning is refused here, unlike the single-selection state, which sets and
            /// saves marks.
            /// </summary>
            public override void ScanMarkCode(ILockedObjectsToken token) =>
                throw new InvalidOperationException();
        }
    }
}
