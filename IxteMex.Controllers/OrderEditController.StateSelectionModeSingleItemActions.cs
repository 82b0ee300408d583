/*
 * Handles actions on the single selected order item while the order edit screen is in single
 * selection mode. These actions are changing course or guest, deleting, splitting, editing
 * comments, open prices or compound items, applying modifiers, and starting, stopping or limiting
 * time-pay services. Most actions check Order.CurrentProduct first and then Order.CurrentCompound,
 * change that item's model and then call Order.Save with the locked-objects token. Course and
 * guest changes on a plain product go through GetProductWhichNeedsToBeChanged first, which can
 * split the product or cancel the change.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.CashServerContract;
using Brarovo.CashServer.Services.Clients.Context;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cooking;
using Brarovo.CashServer.Services.Data.CustomersInfo;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.OrderApps;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Warehouse;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Loyalty.Processing;
using Brarovo.Common;
using Brarovo.Data;
using IxteMex.Common.Messaging;
using IxteMex.Common.PaymentProcessing;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common;
using Brarovo.Input;
using Brarovo.CashServer.Services.Data.Employees;
using Brarovo.Common.Bluetooth;
using Brarovo.Common.Extensions;
using Brarovo.Common.Ui.MvcFramework;
using IxteMex.Common.Utils;
using Brarovo.Telemetry;

namespace IxteMex.Controllers
{
    partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController
    {
        private sealed partial class StateSelectionModeSingle : StateBaseSelectionMode
        {
            /// <summary>
            /// Picking the item's current course again acts as a toggle back to course 1, while any
            /// other course is applied as given. For example, choosing 3 on an item in course 3
            /// gives course 1, and choosing 2 on that item gives 2. Products are rejected when they
            /// are time-pay services or already printed. Compounds are only checked for printing.
            /// </summary>
            public override void OrderItemSelectCourse(int course, ILockedObjectsToken token)
            {
                if (Order.CurrentProduct != null)
                {
                    if (Order.CurrentProduct.IsTimePayService)
                    {
                        throw new InvalidOperationException("Current product is time pay service");
                    }
                    if (Order.CurrentProduct.IsPrinted)
                    {
                        throw new InvalidOperationException("Product printed");
                    }
                    // A current product that is not an IOrderItemProductModel is ignored without
                    // an error.
                    var orderProduct = Order.CurrentProduct as IOrderItemProductModel;
                    if (orderProduct == null)
                    {
                        return;
                    }

                    // The toggle would leave course 1 unchanged here, so returning early avoids
                    // the split prompt and a needless save.
                    if (orderProduct.Course == 1 && course == 1)
                    {
                        return;
                    }
                    // The result may be a product split off from the original or the original
                    // itself, and it is null when the user cancels the chooser.
                    orderProduct = GetProductWhichNeedsToBeChanged(orderProduct,
                                                                   OrderScreenLocalResources.ShouldSplitProductOnCourseChangeQuestionFormat,
                                                                   OrderScreenLocalResources.ProductCourseChooserTitle, token);
                    if (orderProduct == null)
                    {
                        return;
                    }
                    // This is the toggle described above, applied to whichever product the chooser
                    // returned.
                    orderProduct.Course = course == orderProduct.Course ? 1 : course;
                    // Course and guest changes in this class reset the auto service print delay
                    // start on products and compounds, but not on time-pay services.
                    orderProduct.ResetAutoServicePrintDelayStart();
                    Order.Save(token);
                    // Activity may be null, in which case no tag is written. The tag records the
                    // course after the toggle, not the value that was requested.
                    Controller.Activity?.SetTag("brarovo.order_item_select_course", orderProduct.Course);
                }
                else if (Order.CurrentCompound != null)
                {
                    if (Order.CurrentCompound.IsPrinted)
                    {
                        throw new InvalidOperationException("Product printed");
                    }
                    // Compounds get the same toggle but skip the split prompt and the time-pay
                    // check.
                    Order.CurrentCompound.Course = course == Order.CurrentCompound.Course ? 1 : course;
                    Order.CurrentCompound.ResetAutoServicePrintDelayStart();
                    Order.Save(token);
                    Controller.Activity?.SetTag("brarovo.order_item_select_course", Order.CurrentCompound.Course);
                }
            }

            /// <summary>
            /// Reassigns the current item to another guest. Choosing the same guest returns before
            /// any save. A product inside a combo moves the whole combo, a plain product may be
            /// split first, and a time-pay service only has its guest set. Any other item type
            /// throws.
            /// </summary>
            public override void OrderItemSelectGuest(IOrderItemGuestModel guest, ILockedObjectsToken token)
            {
                if (Order.CurrentProduct != null)
                {
                    if (Order.CurrentProduct.Guest == guest)
                    {
                        return;
                    }
                    var product = Order.CurrentProduct as IOrderItemProductModel;
                    var timePayService = Order.CurrentProduct as IOrderItemTimePayServiceModel;
                    if (product != null)
                    {
                        // The combo's guest and each of its direct children's guests are changed,
                        // not just this product's.
                        if (product.Combo != null)
                        {
                            TransferComboToGuest(product.Combo, guest);
                        }
                        else
                        {
                            var productWhichNeedsToBeChanged = GetProductWhichNeedsToBeChanged(product,
                                                                OrderScreenLocalResources.ShouldSplitProductOnGuestChangeQuestionFormat,
                                                                OrderScreenLocalResources.ProductGuestChooserTitle, token);

                            // A null result means the user cancelled the chooser, so the order is
                            // left unsaved.
                            if (productWhichNeedsToBeChanged == null)
                            {
                                return;
                            }
                            productWhichNeedsToBeChanged.Guest = guest;
                            productWhichNeedsToBeChanged.ResetAutoServicePrintDelayStart();
                        }
                    }
                    else if (timePayService != null)
                    {
                        timePayService.Guest = guest;
                    }
                    else
                    {
                        // Reached when the current product is neither a product model nor a
                        // time-pay service model.
                        throw new InvalidOperationException(string.Format("Not supported type of CurrentProduct - {0}",
                                                                          Order.CurrentProduct.GetType()));
                    }
                    Order.Save(token);
                }
                else if (Order.CurrentCompound != null)
                {
                    if (Order.CurrentCompound.Guest == guest)
                    {
                        return;
                    }
                    // After moving the combo, the compound's own guest is still set below, so it
                    // changes even when it is not one of the combo's children.
                    if (Order.CurrentCompound.Combo != null)
                    {
                        TransferComboToGuest(Order.CurrentCompound.Combo, guest);
                    }
                    Order.CurrentCompound.Guest = guest;
                    Order.CurrentCompound.ResetAutoServicePrintDelayStart();
                    Order.Save(token);
                }
            }

            /// <summary>
            /// Sets the guest on the combo and then on each direct child, in collection order.
            /// Products and compounds also have their print delay start reset, and time-pay
            /// services only get the guest. An unsupported child type throws partway through, after
            /// earlier children have already been reassigned.
            /// </summary>
            private static void TransferComboToGuest(IOrderItemComboModel combo, IOrderItemGuestModel guest)
            {
                combo.Guest = guest;
                foreach (var child in combo.Children)
                {
                    var product = child as IOrderItemProductModel;
                    var timePayService = child as IOrderItemTimePayServiceModel;
                    if (product != null)
                    {
                        product.Guest = guest;
                        product.ResetAutoServicePrintDelayStart();
                    }
                    else if (timePayService != null)
                    {
                        timePayService.Guest = guest;
                    }
                    else if (child is IOrderItemCompoundModel compound)
                    {
                        compound.Guest = guest;
                        compound.ResetAutoServicePrintDelayStart();
                    }
                    else
                    {
                        throw new InvalidOperationException("Not supported type of combo item - " + child.GetType().Name);
                    }
                }
            }

            /// <summary>
            /// The metric event is added before the CanDelete check, so refused deletions are
            /// recorded too. The actual removal is left to DeleteSelectedOrderItem.
            /// </summary>
            public override void OrderItemDelete(ILockedObjectsToken token)
            {
                Controller.Activity?.AddMetricEvent("brarovo.order_item_delete",
                    new Dictionary<string, object>()
                    {
                        ["brarovo.selected_item"] = Order.SelectedItem,
                        ["brarovo.can_delete"] = Order.SelectedItem.CanDelete
                    });
                // Deleting an item that cannot be deleted is treated as a caller error, not
                // something shown to the user.
                if (!Order.SelectedItem.CanDelete)
                {
                    throw new InvalidOperationException(string.Format("Item {0} can not be deleted.",
                                                                      Order.SelectedItem.Id));
                }

                // When an open-price conflict exists, the warning is shown and the deletion is
                // skipped.
                if (Controller.CheckAndShowWarningIfOrderHasProductsWithOpenPriceConflict())
                {
                    return;
                }

                DeleteSelectedOrderItem(token);
            }

            /// <summary>
            /// Only moves the selection, so no token or save is involved.
            /// </summary>
            public override void GuestSelected(IOrderItemGuestModel guest)
            {
                Order.SelectedItem = guest;
            }

            /// <summary>
            /// Modifier changes are ignored when the order is not editable. Anything that is not a
            /// group modifier is cast to a simple modifier, so another type would throw an
            /// InvalidCastException.
            /// </summary>
            public override void ModifierSelected(IAvailableModifierModelBase availableModifier, ILockedObjectsToken token)
            {
                if (!Order.IsEditable)
                {
                    return;
                }

                // Both kinds of modifier change run inside one batch update that ends when the
                // using block is disposed.
                using (Order.InBatchUpdate(token))
                {
                    if (availableModifier is IAvailableGroupModifierModel)
                    {
                        GroupModifierSelected((IAvailableGroupModifierModel)availableModifier, token);
                    }
                    else
                    {
                        SimpleModifierSelected((IAvailableSimpleModifierModel)availableModifier, token);
                    }
                }
            }

            /// <summary>
            /// In this mode, printing to the kitchen delegates to Print and returns its result.
            /// </summary>
            protected override bool OrderPrintToKitchen(ILockedObjectsToken token)
            {
                return Print(token);
            }

            public override void OrderItemPrintCourse(IOrderItemModel orderItemModel, ILockedObjectsToken token)
            {
                base.OrderItemPrintCourse(orderItemModel, token);
            }

            public override void ResetMultipleSelection()
            {
                // This state already is single selection, so a reset request means the caller is
                // in the wrong state.
                throw new InvalidOperationException("Can't reset multiple selection: order already in single selection mode");
            }

            public override void SplitItem(ILockedObjectsToken token)
            {
                // The open-price conflict check comes first, so no split happens while the warning
                // is shown.
                if (Controller.CheckAndShowWarningIfOrderHasProductsWithOpenPriceConflict())
                {
                    return;
                }

                if (Order.CurrentProduct != null)
                {
                    if (Order.CurrentProduct.IsTimePayService)
                    {
                        throw new InvalidOperationException("Current product is time pay service");
                    }

                    // The time-pay check above leaves products here, and a current product of
                    // another model type would fail this cast.
                    SplitProduct((IOrderItemProductModel)Order.CurrentProduct, token);
                }
                else if (Order.CurrentCompound != null)
                {
                    SplitCompound(Order.CurrentCompound, token);
                }
                else
                {
                    throw new InvalidOperationException("No item to split");
                }
            }

            /// <summary>
            /// Start, stop and time-limit changes are each guarded by the matching Can flag on the
            /// selected item and throw when it is false.
            /// </summary>
            public override void StartTimePayService(ILockedObjectsToken token)
            {
                if (!Order.SelectedItem.CanStartTimePayService)
                {
                    throw new InvalidOperationException();
                }
                var builder = GetSelectedTimePayService().TimePayServiceOrderItem;
                Services.Orders.StartTimePayService(builder, Order.Builder);
                Order.Save(token);
                // The event is raised only after Save returns, so a failing save means listeners
                // never see the start.
                Services.FrontEvents.FireServiceManualStarted(Order.Builder, builder);
            }

            public override void StopTimePayService(ILockedObjectsToken token)
            {
                if (!Order.SelectedItem.CanStopTimePayService)
                {
                    throw new InvalidOperationException();
                }
                var timePayService = GetSelectedTimePayService();
                Services.Orders.StopTimePayService(timePayService.TimePayServiceOrderItem, Order.Builder);
                Order.Save(token);
                // The stop event follows the save here too, for the same reason as the start
                // event.
                Services.FrontEvents.FireServiceManualStopped(Order.Builder, timePayService.TimePayServiceOrderItem);
            }

            /// <summary>
            /// The popup returns a pair. First tells whether the user confirmed, and Second holds
            /// the chosen limit, which may be null.
            /// </summary>
            public override void TimePayServiceTimeLimitChange(ILockedObjectsToken token)
            {
                if (!Order.SelectedItem.CanChangeTimePayServiceTimeLimit)
                {
                    throw new InvalidOperationException();
                }
                var timePayService = GetSelectedTimePayService();
                var popupResult = ViewManager.ShowTimePayServiceTimeLimitEditPopup(timePayService);
                if (!popupResult.First)
                {
                    return;
                }
                // A null limit skips both the elapsed-time check and the payments-limit check.
                if (popupResult.Second != null)
                {
                    var timeLimit = popupResult.Second.Value;
                    var totalElapsedTime = timePayService.TotalElapsedTime;
                    // For example, 2h10m elapsed against a new 2h limit is rejected, and the
                    // message shows 2 and 10. Only the Hours and Minutes parts are formatted, so
                    // whole days do not appear.
                    if (totalElapsedTime > timeLimit)
                    {
                        var error = string.Format(OrderScreenLocalResources.
                                                      TimePayServiceTimeLimitLessThanActualTimeMessageTemplate,
                                                                                  totalElapsedTime.Hours,
                                                                                  totalElapsedTime.Minutes);
                        MessageBox.ShowOk(error, OrderScreenLocalResources.TimePayServiceTimeLimitViewTitle);
                        return;
                    }
                    // The extra charge is the sum for the new limit as of now minus the current
                    // price. For example, 500 − 300 gives 200, which is then checked against the
                    // client payments limit.
                    var sumByTimeLimitChange = Services.Orders.GetSumForTimeLimit(
                                                                                  timePayService.TimePayServiceOrderItem,
                                                                                  Order.Builder, DateTime.Now,
                                                                                  timeLimit) - timePayService.Price;
                    // Zero or negative differences skip the payments-limit check. A failed check
                    // returns without applying the limit.
                    if (sumByTimeLimitChange > 0 &&
                        !Controller.CheckClientPaymentsLimit(sumByTimeLimitChange))
                    {
                        return;
                    }
                }
                // Reached either with a limit that passed both checks or with null from the popup,
                // and the predefined price is updated afterwards.
                timePayService.SetTimeLimit(popupResult.Second);
                timePayService.UpdatePredefinedPriceIfNeed();
                Order.Save(token);
            }

            /// <summary>
            /// Comments can only be edited on items still in the Added state. The popup receives
            /// the token, and no save is made here.
            /// </summary>
            public override void EditProductComment(ILockedObjectsToken token)
            {
                if (Order.CurrentProduct != null)
                {
                    var product = Order.CurrentProduct as IOrderItemProductModel;
                    if (product == null)
                    {
                        throw new InvalidOperationException("Product is null");
                    }
                    // Any state other than Added is rejected with the printed message, whatever
                    // that state is.
                    if (product.State != OrderProductState.Added)
                    {
                        throw new InvalidOperationException("Product is printed");
                    }
                    
                    Controller.ShowProductCommentPopup(product.ProductOrderItem, product, token);
                    return;
                }
                else
                {
                    var compoundModel = Order.CurrentCompound;
                    if (compoundModel == null)
                    {
                        throw new InvalidOperationException("Compound is null");
                    }
                    if (compoundModel.State != OrderProductState.Added)
                    {
                        throw new InvalidOperationException("Compound is printed");
                    }
                    Controller.ShowProductCommentPopup(compoundModel.CompoundOrderItem, compoundModel, token);
                    return;
                }
            }

            /// <summary>
            /// Items already in a bill are rejected, and any other state is allowed. The pricing
            /// call returns null when nothing was done, false when nothing changed, and true when
            /// the order must be saved.
            /// </summary>
            public override void EditProductOpenPrice(ILockedObjectsToken token)
            {
                var productModel = Order.CurrentProduct as IOrderItemProductModel;
                if (productModel == null)
                {
                    throw new InvalidOperationException("Product is null");
                }
                if (productModel.State == OrderProductState.InBill)
                {
                    throw new InvalidOperationException("Product is in bill");
                }
                var openPriceAndOrderHasBeenChanged = Controller.TrySetProductOpenPriceAndComment(productModel,
                                                                    Order.Builder.GetPriceCategory(),
                                                                    Order.Builder.PricingTime);

                if (openPriceAndOrderHasBeenChanged == null) return;
                if (openPriceAndOrderHasBeenChanged.Value)
                {
                    // The save goes through the product's own Order reference, not the
                    // controller's Order.
                    productModel.Order.Save(token);
                }
            }
            
            /// <summary>
            /// Edits a compound item in a popup and then raises a change event that compares the
            /// item and order prices from before and after the edit.
            /// </summary>
            public override void EditCompoundItem(ILockedObjectsToken token)
            {
                var compoundModel = Order.CurrentCompound;
                if (compoundModel == null)
                {
                    throw new InvalidOperationException("Compound item is null");
                }

                if (compoundModel.State == OrderProductState.InBill)
                {
                    throw new InvalidOperationException("Compound item is in bill");
                }                

                var compoundBuilder = compoundModel.CompoundOrderItem;
                
                // A snapshot copy and the prices are taken before any edit, because
                // compoundBuilder itself is changed in place by Update below.
                var oldCompoundCopy = compoundBuilder.ToCompoundOrderItem();
                
                var oldOrderPrices = Order.OrderPrices;
                
                // The scale comes from the chosen size when present, otherwise from the modifier
                // schema. If every size of that scale is disabled for the primary dish, an error
                // is shown and the edit is abandoned.
                var productScale = compoundBuilder.ProductSize?.Scale ?? compoundBuilder.ModifierSchema.Scale;
                if (productScale != null &&
                    !productScale.GetAvailableSizes(compoundBuilder.PrimaryComponent.Dish.DisabledSizes).Any())
                {
                    var error = string.Format(OrderScreenLocalResources.CannotAddScaledProductWithoutCompatibleSizesMessageFormat,
                        compoundBuilder.PrimaryComponent.GetEntryName(),
                        productScale.Name);
                    MessageBox.ShowError(error);
                    return;
                }

                // Delayed printing of this item and external edits of the order are suspended
                // while the popup is open. Both suspensions are disposed before the change event
                // and the save.
                using (Controller.SuspendDelayedPrinting(compoundBuilder))
                using (Controller.SuspendExternalOrderEdit())
                {
                    var changedCompoundItem = ViewManager.ShowCompoundOrderItemEditPopup(
                        Either<ICompoundOrderItem, CompoundItemCreateParams>.CreateLeft(compoundBuilder),
                        Controller.Menu.DynamicRegion.Filter,
                        Order.Builder.ToBaseOrder());
                    
                    // A null popup result means the user cancelled, so the order is not changed,
                    // saved or shown on the customer display.
                    if (changedCompoundItem == null) return;
                    compoundBuilder.Update(changedCompoundItem);
                }

                var newOrderPrices = Order.OrderPrices;

                // The event receives the old copy, the updated builder and both price snapshots,
                // so it can compare the state before and after the edit.
                FireCompoundItemChanged(oldCompoundCopy, compoundBuilder, Order.Builder, oldOrderPrices, newOrderPrices);
                Order.Save(token);
                
                // The customer display is updated only after the save returns.
                ShowOrderItemOnCustomerDisplay(compoundModel);
            }
        }
    }
}
