/*
 * Handles the user actions on the order edit screen that every selection-mode state shares:
 * unpacking delivery items, row clicks, checkbox toggles, select-all, entering stop-list editing,
 * navigation, banquet creation and the cooking-priority switch. A checkbox click first changes the
 * current item. It then hands the row to a helper chosen by the row's kind. Child rows pass
 * through a common guard that shows a warning instead of unchecking a required part of a selected
 * printed parent. After a toggle or select-all, the order mode is recomputed from the
 * InMultipleSelection flags of Order.Linear. Actions that change the order persist it through
 * Order.Save with the caller's lock token.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Common.Ui.MvcFramework.Contexts;
using Brarovo.CashServer.Services.Enums.Orders;

namespace IxteMex.Controllers {
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController {
        private abstract partial class StateBaseSelectionMode {

            /// <summary>
            /// Распаковка блюда при доставке.
            /// </summary>
            public sealed override void OrderItemUnPacked(IOrderItemModel orderItemModel, ILockedObjectsToken token) {
                // The cast yields null for any builder that is not a delivery builder, so
                // unpacking such an order throws instead of doing nothing.
                var order = Order.Builder as IDeliveryOrderBuilder;
                if (order == null) { throw new InvalidOperationException("Unpacking is only available for delivery order."); }
                var item = orderItemModel as IOrderItemCookingModel;
                // Only non-deleted cooking rows are unpacked; any other row type or a deleted row
                // leaves the order untouched and nothing is saved.
                if (item != null && !orderItemModel.Deleted) {
                    item.UnPacked();
                    ICookingOrderItemBuilder cookingItem = item.CookingItem;
                    // The front event carrying the completed-status name is raised only when the
                    // item is cooked at a kitchen place.
                    if (cookingItem.CookingPlace.IsKitchen)
                        Services.FrontEvents.FireStatusChangedToNext(order, cookingItem,
                            KitchenDisplayLocalResources.CookingCompletedStatusName);
                    // The save runs only inside this branch, after the unpack and the event, so a
                    // click that changed nothing writes nothing.
                    Order.Save(token, true, true);
                }
            }

            /// <summary>
            /// Клик по строке заказа (не по чекбоксу).
            /// </summary>
            public override void OrderItemClick(IOrderItemModel orderItem, ILockedObjectsToken token) {
                // The clicked row becomes current before any type check, so even rows with no
                // further handling get focus.
                Order.SelectedItem = orderItem;
                var commentModel = orderItem as IOrderItemCommentModelBase;
                if (commentModel != null) {
                    // A comment row opens the comment popup for its cooking item. The cast
                    // requires the comment's Parent to be a cooking item model, otherwise it
                    // throws InvalidCastException. The return keeps the guest branch from running.
                    Controller.ShowProductCommentPopup(commentModel.CookingOrderItem, (IOrderItemCookingModel)commentModel.Parent, token);                    
                    return;
                }

                var guestModel = orderItem as IOrderItemGuestModel;
                if (guestModel == null) return;
                // A guest row click raises the delivery event only for delivery orders; in other
                // orders the click just makes the row current.
                if (Order.IsDeliveryOrder) {
                    Events.OnDeliveryOrderItemGuestClick(this, guestModel);
                }
            }

            /// <summary>
            /// Клик по области множественного выбора (чекбоксу).
            /// </summary>
            public sealed override void OrderItemMultipleSelectionAreaClick(IOrderItemModel orderItem) {
                // A non-editable order ignores checkbox clicks entirely, including the change of
                // current item.
                if (!Order.IsEditable) {
                    return;
                }

                if (orderItem.Deleted) {
                    return;
                }

                // A printed row becomes current only if CanCopyOne is true, yet it is still
                // toggled below. Unprinted rows always become current.
                if (orderItem is IPrintedOrderItem printedItem && printedItem.IsPrinted) {
                    if (orderItem.CanCopyOne) {
                        Order.SelectedItem = orderItem;
                    }
                } else {
                    Order.SelectedItem = orderItem;
                }

                // Any row inside an unprinted combo toggles the whole combo, so its parts cannot
                // be picked one by one. Rows of a printed combo fall through to per-type handling.
                IOrderItemComboModel? combo = orderItem.GetCombo();
                if (combo != null && !combo.IsPrinted) {
                    ComboMultipleSelectionAreaClick(combo);
                    return;
                }

                // Pattern cases are tried top to bottom and the first match wins, so a row
                // implementing several of these interfaces goes to the earliest case. Moving a
                // case changes which helper handles such rows. Unknown row types throw.
                switch (orderItem) {
                    case IOrderItemGuestModel guestModel:
                        GuestMultipleSelectionAreaClick(guestModel);
                        break;
                    case IOrderItemCourseModel courseModel:
                        CourseMultipleSelectionAreaClick(courseModel);
                        break;
                    case IOrderItemComboModel comboModel:
                        ComboMultipleSelectionAreaClick(comboModel);
                        break;
                    case IOrderItemWithChildrenModelBase itemWithChildrenModelBase:
                        ProductMultipleSelectionAreaClick(itemWithChildrenModelBase);
                        break;
                    case IOrderItemCompoundModel compoundModel:
                        CompoundMultipleSelectionAreaClick(compoundModel);
                        break;
                    case IOrderItemCompoundModifierModel compoundModifierModel:
                        // Each lambda tells the shared helpers which row counts as the parent
                        // whose selection and print state are checked.
                        CompoundModifierMultiSelectionAreaClick<IOrderItemCompoundModifierModel>(compoundModifierModel, child => child.Parent);
                        break;
                    case IOrderItemComponentModel componentModel:
                        ComponentMultipleSelectionAreaClick<IOrderItemComponentModel>(componentModel, child => child.Parent);
                        break;
                    case IOrderItemComponentModifierModel componentModifierModel:
                        // A component modifier is checked against the row two levels up, the dish
                        // that owns its component, not against the component itself.
                        ComponentModifiertMultipleSelectionAreaClick<IOrderItemComponentModifierModel>(componentModifierModel, child => child.Parent.Parent);
                        break;
                    case IOrderItemChildWithDishModelBase childWithDish:
                        ItemChildWithDishMultipleSelectionAreaClick<IOrderItemChildWithDishModelBase>(childWithDish, child => child.Parent);
                        break;
                    case IOrderItemCommentModelBase childComment:
                        // Comment rows skip the required-part guard and toggle through the plain
                        // child handler.
                        ProductChildMultipleSelectionAreaClick<IOrderItemCommentModelBase>(orderItem, child => child.Parent);
                        break;
                    case IOrderItemMixModel mixModifierModel:
                        // Mix rows resolve their parent through ParentProduct rather than Parent.
                        ProductChildMultipleSelectionAreaClick<IOrderItemMixModel>(orderItem, child => child.ParentProduct);
                        break;
                    default:
                        throw new InvalidOperationException($"Invalid order item type: {orderItem.GetType()}");
                }

                // After toggling, a printed item that ended up unselected should not stay the
                // current item. Focus moves to the first selected line that is neither a guest nor
                // a course row. The Any check uses the same condition, so First always finds a
                // match; if only guest or course rows are selected, the current item is kept.
                if (orderItem is IPrintedOrderItem po && po.IsPrinted && !orderItem.InMultipleSelection) {
                    if (Order.Linear.Any(oi => oi.InMultipleSelection && !(oi is IOrderItemGuestModel) && !(oi is IOrderItemCourseModel))) {
                        Order.SelectedItem = Order.Linear.First(model => model.InMultipleSelection && !(model is IOrderItemGuestModel) && !(model is IOrderItemCourseModel));
                    }
                }

                // The mode always follows the actual selection. If the last selected line was
                // cleared, the screen returns to single selection.
                Order.SetMode(Order.Linear.Any(oi => oi.InMultipleSelection)
                    ? OrderEditMode.MultipleSelection
                    : OrderEditMode.SingleSelection);
            }

            private void ItemChildWithDishMultipleSelectionAreaClick<TChild>(IOrderItemChildWithDishModelBase child,
                Func<TChild, IOrderItemModel> getParent) {
                // Simple modifiers get the modifier warning and other children get the
                // part-of-dish warning; both are formatted with the child's name.
                var text = child is IOrderItemSimpleModifierModel
                    ? string.Format(CommonLocalResources.TheModifierIsRequiredAndCannotBeUnchecked, child.Name)
                    : string.Format(CommonLocalResources.ThePartOfDishOrServiceIsRequiredAndCannotBeUnchecked,
                        child.Name);
                var childModifierModel = child as IOrderItemModifierModel;
                // Only modifiers whose CanUncheck is false are protected. Any other
                // child-with-dish row passes false, so it is always toggled.
                var warningCondition = childModifierModel != null && !childModifierModel.CanUncheck;
                CommonPartOfTheDishMultiSelectionaAreaClick(child, getParent, text, warningCondition);
            }

            private void ComponentModifiertMultipleSelectionAreaClick<TChild>(IOrderItemComponentModifierModel child,
                Func<TChild, IOrderItemModel> getParent) {
                // No condition is passed, so the default true applies and a component modifier is
                // always protected when the guard's other checks hold.
                CommonPartOfTheDishMultiSelectionaAreaClick(child, getParent,
                    string.Format(CommonLocalResources.TheComponentModifierIsRequiredAndCannotBeUnchecked,
                        child.Name));
            }

            private void ComponentMultipleSelectionAreaClick<TChild>(IOrderItemComponentModel child,
                Func<TChild, IOrderItemModel> getParent) {
                // Components are always protected; this warning text is used as is, without the
                // child's name.
                CommonPartOfTheDishMultiSelectionaAreaClick(child, getParent,
                    CommonLocalResources.TheComponentIsRequiredAndCannotBeUnchecked);
            }

            private void CompoundModifierMultiSelectionAreaClick<TChild>(IOrderItemCompoundModifierModel child,
                Func<TChild, IOrderItemModel> getParent) {
                // Compound modifiers are protected only when CanUncheck is false.
                CommonPartOfTheDishMultiSelectionaAreaClick(child, getParent,
                    string.Format(CommonLocalResources.ThePartOfDishOrServiceIsRequiredAndCannotBeUnchecked,
                        child.Name), !child.CanUncheck);
            }

            /// <summary>
            /// The toggle is blocked only when the child is selected, its parent is selected, the
            /// parent is printed, and warningCondition is true. Example: a selected required
            /// modifier under a selected printed dish shows the warning and stays checked. If the
            /// dish is unprinted, or the modifier is unchecked, the click toggles normally. The
            /// double cast lets a selector typed on TChild run on the base interface; a row that is
            /// not a TChild throws InvalidCastException.
            /// </summary>
            private void CommonPartOfTheDishMultiSelectionaAreaClick<TChild>(IOrderItemModel orderItem,
                Func<TChild, IOrderItemModel> getParent, string warningText, bool warningCondition = true) {
                var conditionToBlockUncheck = orderItem.InMultipleSelection
                                              && getParent((TChild)(object)orderItem).InMultipleSelection
                                              && getParent((TChild)(object)orderItem) is IPrintedOrderItem printedItem
                                              && printedItem.IsPrinted;
                if (conditionToBlockUncheck && warningCondition) {
                    // Showing the message replaces the toggle, so the selection is left exactly as
                    // it was.
                    MessageBox.ShowOk(warningText,
                        CommonUILocalResources.Attention, false);
                } else {
                    ProductChildMultipleSelectionAreaClick(orderItem, getParent);
                }
            }

            /// <summary>
            /// Выбран режим множественных изменений (клавиша Menu).
            /// </summary>
            public sealed override void SetMultipleSelection() {
                // Select-all does nothing on a non-editable order, and the mode is left unchanged.
                if (!Order.IsEditable) {
                    return;
                }
                // выделяем всё что можно
                SelectOrderItemsWithChildren(Order.ProductsWithCompoundsAndCombos.Where(c => !c.Deleted).ToArray());

                // переходим в режим мультивыделения, если что-то выделено (иначе результат такой же как и при Esc)
                List<IOrderItemModel> inSelection = Order.Linear.Where(oi => oi.InMultipleSelection).ToList();
                // Nothing selectable, for example when every dish is deleted, leaves the order in
                // single selection, just like Esc.
                Order.SetMode(inSelection.Count > 0 ? OrderEditMode.MultipleSelection : OrderEditMode.SingleSelection);
                // If the current item is not among the selected rows, for example a guest row or a
                // deleted line, focus moves to the first selected row in Linear order.
                if (inSelection.Count > 0 && !inSelection.Contains(Order.SelectedItem)) {
                    Order.SelectedItem = inSelection[0];
                }
            }

            /// <summary>
            /// Показ окна управления заказом (кнопка "+")
            /// </summary>
            public sealed override void ShowOrderMoveOperationSelector(ILockedObjectsToken token) {
                // Opens the popup with the caller's token so the operations chosen there work
                // under the same locks.
                ViewManager.ShowOrderMoveOperationsPopup(Order, token);
            }

            /// <summary>
            /// Перейти в состояние редактирования стоп-листа
            /// </summary>
            public sealed override void EnterToStopListEditMode() {
                // The current mode must be stored before SetMode overwrites it, so leaving
                // stop-list editing can return to single or multiple selection.
                Controller.orderEditModeBeforeStopListEditing = Order.Mode;
                Order.SetMode(OrderEditMode.StopListEdit);
            }

            public sealed override void ExitFromStopListEditMode() {
                // This state does not support leaving stop-list editing, and any call throws.
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Переход к предыдущему (последнему в списке) закрытому заказу.
            /// </summary>
            public sealed override void GoToLastClosedOrder() {
                var orders = OrderEditController.AllOrders.CurrentClosedOrders;
                // An empty closed-order list throws, so this action may only be offered when at
                // least one closed order exists.
                if (orders.Count == 0) {
                    throw new InvalidOperationException();
                }
                // The last element of CurrentClosedOrders is taken as the previous closed order.
                ViewManager.NavigateToClosedOrderDetails(orders[orders.Count - 1], true, true);
            }

            /// <summary>
            /// Переход к экрану со списком текущих заказов.
            /// </summary>
            public sealed override void GoToCurrentOrders() {
                ViewManager.NavigateToCurrentOrdersScreen();
            }

            /// <summary>
            /// Переход к банкетному заказу или созданию нового банкета.
            /// </summary>
            public override void OrderGoToBanquet(ILockedObjectsToken token) {
                // The metric is recorded on every call, before any permission check, so attempts
                // that are refused or cancelled are counted too.
                BrarovoMetrics.Record("brarovo.banquet.create_from_order_edit");

                // For an order that is already a banquet, the linked reserve is opened. This needs
                // both the view and the edit reserve permissions, and a null check result ends the
                // action.
                if (Order.Builder.IsBanquetOrder()) {

                    // Продолжаем открывать заказ с соответствующим разрешением
                    if (MessageBox.ShowCheckPermissions(new[] { Permission.CAN_VIEW_RESERVES, Permission.CAN_EDIT_RESERVES }) == null) {
                        return;
                    }

                    // Открываем связанный резерв
                    var currentReserve = Services.FrontEntities.Get<IReserveEntity>(Order.ReserveId);
                    // The customer shown with the reserve is loaded from the reserve's own
                    // CustomerId, not from the order.
                    var currentCustomer = Services.CommonEntities.Get<ICustomerEntity>(currentReserve.CustomerId);
                    ViewManager.NavigateToReserveEdit(currentReserve, currentCustomer, token);
                    return;
                }

                // Поддерживаем создание банкетов по неплановым заказам, заказам на вынос и доставку
                if (!Order.IsReserveOrderOrCanConvertToReserveOrder) {
                    throw new InvalidOperationException("Cannot convert order to banquet order");
                }

                // Запрашиваем на создание банкетного заказа соответствующее разрешение
                if (MessageBox.ShowCheckPermission(Permission.CAN_EDIT_RESERVES) == null) {
                    return;
                }

                // Customer ids are de-duplicated first. Exactly one distinct id loads that
                // customer directly. Zero or several go to the search-or-create flow, and a null
                // client there ends the action.
                var customerIds = Order.Builder.CustomerIds.ToHashSet(GuidComparer.Default);
                var client = customerIds.Count == 1
                    ? Services.CommonEntities.Get<ICustomerEntity>(customerIds.Single())
                    : Controllers.GetCustomersOperations().SearchOrGetNewCustomer(customerIds);
                if (client == null) return;

                var reserveDate = Controllers.GetReservesOperations().GetNearestSuitableDateTime(null);
                // The using block disposes the lock result on every exit, including the
                // failed-lock return.
                using (var reserveLock = Services.Reserves.CreateBanquet(client, reserveDate, Order.InitialGuestCount)) {
                    if (!reserveLock.IsSuccessLock) {
                        return;
                    }

                    // The new reserve takes the order's tables, client and id, which links the
                    // banquet back to this order. The guest count is overwritten with the current
                    // Guests.Count. Example: an order that started with 2 guests and now has 3
                    // creates a banquet with 2, which is then set to 3.
                    reserveLock.Target.ReservedTables = new TablesList(Order.Builder.Tables);
                    reserveLock.Target.CustomerId = client.Id;
                    reserveLock.Target.GuestsCount = Order.Guests.Count;
                    reserveLock.Target.OrderId = Order.Id;
                    // The reserve locks are joined to the caller's token, so the reserve editor
                    // holds both the order's locks and the new reserve's locks.
                    ViewManager.NavigateToReserveEdit(reserveLock.Target.ToReserve(), client, token.Concat(reserveLock.LockedObjects));
                }
            }

            /// <summary>
            /// Переключить заказ на стартовый/последующий курс 
            /// </summary>
            public override void SwitchTopCookingPriority(ILockedObjectsToken token) {
                // The flag is flipped and saved at once, so each call alternates the order between
                // the starting and the following course.
                Order.Builder.IsTopCookingPriority = !Order.Builder.IsTopCookingPriority;
                Order.Save(token);
            }

            private void GuestMultipleSelectionAreaClick(IOrderItemGuestModel guest) {
                // A guest checkbox passes the guest's non-deleted top-level items, compounds and
                // combos included, to SelectOrderItemsWithChildren.
                var selectableComplicatedProducts = guest.ProductsWithCompoundsAndCombos.Where(p => !p.Deleted).ToArray();
                SelectOrderItemsWithChildren(selectableComplicatedProducts);
            }

            private void CourseMultipleSelectionAreaClick(IOrderItemCourseModel course) {
                // A course checkbox does the same with the course's non-deleted items from
                // ProductsWithCourse.
                var selectableComplicatedProducts = course.ProductsWithCourse.Where(p => !p.Deleted).ToArray();
                SelectOrderItemsWithChildren(selectableComplicatedProducts);
            }
        }
    }
}
