/*
 * Handles order-editing actions while several order lines are selected at once, with the selection
 * held as InMultipleSelection flags on the Order's lines. Actions that need exactly one line throw
 * InvalidOperationException, and actions that start something new first switch the order back to
 * single selection and then run the base behaviour. Clicking a guest or a course line moves the
 * selected lines there, saves the order, leaves multiple selection and then continues with the
 * ordinary click. Deleting and splitting first reduce the selection to its owning dishes,
 * compounds or modifiers and then take a different path for each kind. Course moves depend on a
 * license check and on each line's cooking state, and that check can show message boxes.
 */
namespace IxteMex.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
    using IxteMex.Controllers.Core;
    using IxteMex.Localization.Resources;
    using Brarovo.Telemetry;

    internal partial class OrderEditController
    {
        /// <summary>Состояние выделение заказа</summary>
        private sealed partial class StateSelectionModeMultiple : StateBaseSelectionMode
        {
            /// <summary>
            /// A mark is scanned for the one selected line, so, like the other single-line
            /// actions, it is refused while several lines are selected.
            /// </summary>
            /// <param name="token">Токен блокировки объектов</param>
            [Trace]
            public override void ScanMarkCode(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Печать курса
            /// </summary>
            [Trace]
            [OrderEditAction(OrderEditActions.PrintCourse)]
            private void OrderItemPrintCourse(IOrderItemModel orderItemModel, OrderProductState state, ILockedObjectsToken token)
            {
                if (orderItemModel == null)
                    throw new ArgumentNullException("orderItemModel");

                // Only lines whose cooking has started can have a course printed; for any other
                // state the method returns without printing and without touching the selection.
                if (state != OrderProductState.CookingStarted)
                    return;

                // A clicked line outside the current selection drops the whole selection and is
                // printed on its own through the single-line path.
                if (!orderItemModel.InMultipleSelection)
                {
                    ResetMultipleSelection();
                    base.OrderItemPrintCourse(orderItemModel, token);
                    return;
                }

                Order.SelectedItem = orderItemModel;
                // Builds one serve list from the selected products and compounds that are in
                // CookingStarted. For example, two started products plus one served compound in
                // the selection give a list of two.
                var itemsForServe = Order.ItemsInMultipleSelection.OfType<IOrderItemProductModel>().Where(p => p.State == OrderProductState.CookingStarted).Select(p => p.ProductOrderItem)
                    .Concat<ICookingOrderItemBuilder>(Order.ItemsInMultipleSelection.OfType<IOrderItemCompoundModel>().Where(p => p.State == OrderProductState.CookingStarted).Select(p => p.CompoundOrderItem))
                    .ToList();
                // If printing reports failure, the selection stays in place so the same lines can
                // be printed again.
                if (PrintProductsServeCheque(itemsForServe, token))
                {
                    ResetMultipleSelection();
                }
            }

            /// <summary>
            /// Создать новый заказ и перейти во вкладку для работы с новым заказом.
            /// </summary>
            public override void CreateNewOrderAndNavigateToIt()
            {
                // The order leaves multiple-selection mode before the base action runs, so the
                // base action does not run with the old selection still active.
                ResetMultipleSelection();
                base.CreateNewOrderAndNavigateToIt();
            }

            /// <summary>
            /// Обработчик кнопки "Быстрый чек".
            /// </summary>
            [Trace]
            public override void FastChequeClick()
            {
                // As with creating an order, the selection is dropped before the base fast-cheque
                // handling runs.
                ResetMultipleSelection();
                base.FastChequeClick();
            }

            /// <inheritdoc />
            [Trace]
            [OrderEditAction(OrderEditActions.OrderItemClick)]
            public override void OrderItemClick(IOrderItemModel orderItem, ILockedObjectsToken token)
            {
                // A click on a guest or a course line is used as a drop target, and the selected
                // lines are moved there before the selection is reset.
                var guest = orderItem as IOrderItemGuestModel;
                if (guest != null)
                {
                    MoveSelectedProductsToGuest(guest, token);
                }

                var course = orderItem as IOrderItemCourseModel;
                if (course != null)
                {
                    MoveSelectedProductsToCourse(course, token);
                }

                // The selection is reset for every kind of clicked line, including lines that are
                // neither a guest nor a course.
                ResetMultipleSelection();

                // For delivery orders, a guest click ends after the move and the base click
                // handling does not run.
                if (guest != null && Order.IsDeliveryOrder)
                {
                    return;
                }

                base.OrderItemClick(orderItem, token);
            }

            /// <summary>
            /// Задействовано Mvc-классом. Вызывается при сбросе режима "множественного выделения" в коллекции "Позиции заказа".
            /// </summary>
            public override void ResetMultipleSelection()
            {
                // Switching the order's mode is this method's only action; the other handlers here
                // call it whenever they leave multiple selection.
                Order.SetMode(OrderEditMode.SingleSelection);
            }

            /// <summary>
            /// Разделить блюдо.
            /// </summary>
            /// <param name="token"> Токен блокировки объектов</param>
            [Trace]
            [OrderEditAction(OrderEditActions.SplitItem)]
            public override void SplitItem(ILockedObjectsToken token)
            {
                // Each selected line is mapped to the top-level line that owns it, and the HashSet
                // drops duplicates. Selecting a dish together with two of its modifiers therefore
                // yields one entry, the dish.
                var selectionItems = new HashSet<IOrderItemModel>();
                foreach (var item in Order.ItemsInMultipleSelection)
                {
                    if (item is IOrderItemWithChildrenModelBase)
                    {
                        selectionItems.Add(item);
                    }
                    else if (item is IOrderItemChildWithDishModelBase)
                    {
                        selectionItems.Add(((IOrderItemChildWithDishModelBase)item).Parent);
                    }
                    else if (item is IOrderItemCompoundModel)
                    {
                        selectionItems.Add(item);
                    }
                    else if (item is IOrderItemCompoundModifierModel)
                    {
                        selectionItems.Add(((IOrderItemCompoundModifierModel)item).Parent);
                    }
                    else if (item is IOrderItemComponentModel)
                    {
                        selectionItems.Add(((IOrderItemComponentModel)item).Parent);
                    }
                    else if (item is IOrderItemComponentModifierModel)
                    {
                        // A component modifier is two levels below the line that can be split: the
                        // modifier belongs to a component, and the component belongs to its
                        // compound.
                        selectionItems.Add(((IOrderItemComponentModifierModel)item).Parent.Parent);
                    }
                }

                // Splitting needs exactly one distinct owning line. Both an empty selection and
                // several owning lines lead to the "No items to split selected" exception.
                if (selectionItems.Count == 1)
                {
                    var item = selectionItems.First();

                    // A product is checked before a compound. Any other children-bearing type that
                    // reaches this point is rejected by the exception below.
                    if (item is IOrderItemProductModel)
                    {
                        SplitProduct((IOrderItemProductModel)item, token);
                        return;
                    }

                    if (item is IOrderItemCompoundModel)
                    {
                        SplitCompound((IOrderItemCompoundModel)item, token);
                        return;
                    }

                    throw new InvalidOperationException(string.Format("Cant split item with type {0}", item.GetType().FullName));
                }

                throw new InvalidOperationException("No items to split selected");
            }

            /// <summary>
            /// Обработчик кнопки "Старт" в Таймере.
            /// </summary>
            /// <param name="token"> Токен блокировки объектов</param>
            [Trace]
            public override void StartTimePayService(ILockedObjectsToken token)
            {
                // Like the timer actions and single-line edits that follow, starting the timer is
                // refused in this state by throwing.
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Обработчик кнопки "Стоп" в Таймере.
            /// </summary>
            /// <param name="token"> Токен блокировки объектов</param>
            [Trace]
            public override void StopTimePayService(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Обработчик кнопки увеличения/уменьшения лимита времени в Таймере.
            /// </summary>
            /// <param name="token"> Токен блокировки объектов</param>
            [Trace]
            public override void TimePayServiceTimeLimitChange(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Модификация комментария к товару в состоянии выделения.
            /// </summary>
            /// <param name="token"> Токен блокировки объектов</param>
            [Trace]
            public override void EditProductComment(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Изменить фиксированную цену товара, для товаров с плавающей ценой.
            /// </summary>
            /// <param name="token">Токен блокировки объектов</param>
            [Trace]
            public override void EditProductOpenPrice(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Редактировать комбо в режиме выделения.
            /// </summary>
            /// <param name="token"> Токен блокировки объектов</param>
            [Trace]
            public override void EditCompoundItem(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Установить заданный прайс-лист меню
            /// </summary>
            /// <param name="token"> Токен блокировки объектов</param>
            [Trace]
            public override void SetPriceListDocument(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }

            /// <inheritdoc />
            [Trace]
            [OrderEditAction(OrderEditActions.MixClick)]
            public override void MixClick(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }

            /// <inheritdoc />
            [Trace]
            public override void ChangeProductSize(ILockedObjectsToken token)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Удаление выделенных позиций.
            /// </summary>
            /// <param name="selectionItems">Выделенные позиции.</param>
            /// <param name="token">Токен.</param>
            /// <returns>Результат удаления продуктов.</returns>
            [AggregatedTrace]
            private ProductDeletionResult DeleteSelectedItems(IEnumerable<IOrderItemModel> selectionItems, ILockedObjectsToken token)
            {
                // If any selected line is a whole dish or compound, the products-and-combos path
                // runs, and that path rereads the selection from Order instead of using these
                // items. Otherwise only modifiers, comments and mixes are deleted. A dish selected
                // together with a modifier of another dish takes the first path.
                return selectionItems.Any(i => (i is IOrderItemWithChildrenModelBase) || (i is IOrderItemCompoundModel))
                    ? DeleteProductsAndCombos(token)
                    : DeleteModifiersAndCommentAndMixAndCombo(token);
            }

            /// <summary>
            /// Удаление продуктов и комбо
            /// </summary>
            /// <param name="token">Токен блокировки объектов</param>
            [Trace]
            private ProductDeletionResult DeleteProductsAndCombos(ILockedObjectsToken token)
            {
                // Lines already marked deleted are skipped. When none remain, the result reports
                // that nothing was deleted and the order is not saved.
                var selectionItems = Order.ProductsWithCompoundsAndCombos.Where(p => p.InMultipleSelection && !p.Deleted).ToList();
                
                if (selectionItems.Count == 0)
                    return new ProductDeletionResult(false, false);

                // The check is all-or-nothing: one undeletable line throws before any line is
                // removed.
                if (selectionItems.Any(p => !p.CanDelete))
                {
                    throw new InvalidOperationException("Some of selected products can't be deleted");
                }

                return DeleteProducts(selectionItems, token);
            }

            /// <summary>
            /// Удаление модификаторов и комментариев в состоянии выделения.
            /// </summary>
            /// <param name="token"> Токен блокировки объектов</param>
            [Trace]
            private ProductDeletionResult DeleteModifiersAndCommentAndMixAndCombo(ILockedObjectsToken token)
            {
                var modifiers = Order.ModifiersInMultipleSelection().ToList();

                // Time-pay service entries cannot be deleted from a multiple selection, so their
                // presence stops the whole deletion before anything changes.
                if (modifiers.OfType<IOrderItemTimePayServiceEntryModel>().Any())
                {
                    throw new InvalidOperationException();
                }

                // When the required-modifier check fails, the selection is dropped and nothing is
                // deleted.
                if (!CheckRequiredModifiers(modifiers, token))
                {
                    ResetMultipleSelection();
                    return new ProductDeletionResult(false, false);
                }

                // As with products, a single undeletable modifier blocks the whole batch before
                // any modifier is removed.
                if (modifiers.Any(m => !m.CanDelete))
                {
                    throw new InvalidOperationException("Some of selected modifiers can't be deleted");
                }

                // SingleOrDefault allows at most one selected comment and at most one selected
                // mix; if several are selected, it throws InvalidOperationException.
                var comment = Order.CurrentVisibleOrderItemsLinear.OfType<IOrderItemCommentModelBase>().SingleOrDefault(c => c.InMultipleSelection);
                var mix = Order.CurrentVisibleOrderItemsLinear.OfType<IOrderItemMixModel>().SingleOrDefault(m => m.InMultipleSelection);

                var itemsDeleted = false;

                // The result from DeleteModifiers counts as the deletion flag, so a comment or mix
                // can still set the flag afterwards.
                if (modifiers.Count > 0)
                {
                    itemsDeleted = DeleteModifiers(modifiers, token);
                }

                // Comment and mix removal share one Order.Save. The print flag comes from whether
                // their owning line was already printed, and when both are selected the mix's
                // value is the one passed.
                if (comment != null || mix != null)
                {
                    var doPrintDeletedProducts = false;
                    if (comment != null)
                    {
                        doPrintDeletedProducts = comment.CookingOrderItem.Printed();
                        DeleteComment(comment);
                    }

                    if (mix != null)
                    {
                        doPrintDeletedProducts = mix.ParentProduct.IsPrinted;
                        DeleteMix(mix);
                    }

                    Order.Save(token, doPrintDeletedProducts, true);
                    itemsDeleted = true;
                }

                // If nothing was deleted, the selection is left as it was.
                if (itemsDeleted)
                {
                    ResetMultipleSelection();
                }
                
                return new ProductDeletionResult(itemsDeleted, false);
            }

            /// <summary>
            /// Перемещение выбранных позиций заказа на выбранного гостя
            /// </summary>
            [Trace]
            private void MoveSelectedProductsToGuest(IOrderItemGuestModel guest, ILockedObjectsToken token)
            {
                var productsToMove = new List<IOrderItemModel>();

                // A selected line is added only when its guest differs from the target guest. The
                // checks run in a fixed order, and continue stops at the first matching type.
                foreach (var item in Order.ProductsWithCompoundsAndCombos.Where(c => c.InMultipleSelection))
                {
                    var product = item as IOrderItemProductModel;
                    if (product != null && product.Guest != guest)
                    {
                        productsToMove.Add(product);
                        continue;
                    }

                    var productWithChild = item as IOrderItemWithChildrenModelBase;
                    if (productWithChild != null && productWithChild.Guest != guest)
                    {
                        productsToMove.Add(productWithChild);
                        continue;
                    }

                    var compound = item as IOrderItemCompoundModel;
                    if (compound != null && compound.Guest != guest)
                    {
                        productsToMove.Add(compound);
                        continue;
                    }

                    // A combo is moved together with all of its children so that the children stay
                    // with the combo's guest.
                    var combo = item as IOrderItemComboModel;
                    if (combo != null && combo.Guest != guest)
                    {
                        productsToMove.Add(combo);
                        productsToMove.AddRange(combo.Children);
                    }
                }

                // With nothing to move, MoveProductsToAnotherGuest is not called.
                if (!productsToMove.Any())
                {
                    return;
                }

                Order.MoveProductsToAnotherGuest(guest, productsToMove, token);
            }

            /// <summary>
            /// Перемещение позиции заказа в курс
            /// </summary>
            /// <param name="orderItem">Позиции заказа</param>
            /// <param name="courseNumber">Номер курса</param>
            /// <returns>Была ли перемещена вообще какая-то позиция в курс (для комбо может перемещаться только часть)</returns>
            [Trace]
            private bool MoveOrderItemToCourse(IOrderItemModel orderItem, int courseNumber)
            {
                // Returns true only when a course number actually changed; items already in the
                // target course count as not moved.
                bool moved = false;

                var product = orderItem as IOrderItemProductModel;
                if (product != null)
                {
                    // Comparing the course first means items already in that course never reach
                    // the permission check, and so they never show its message boxes.
                    if (product.Course != courseNumber && MovingProductBetweenCourcesAllowed(product.State, courseNumber))
                    {
                        product.Course = courseNumber;
                        moved = true;
                    }

                    return moved;
                }

                var compoundProduct = orderItem as IOrderItemCompoundModel;
                if (compoundProduct != null)
                {
                    if (compoundProduct.Course != courseNumber && MovingProductBetweenCourcesAllowed(compoundProduct.State, courseNumber))
                    {
                        compoundProduct.Course = courseNumber;
                        moved = true;
                    }

                    return moved;
                }

                var combo = orderItem as IOrderItemComboModel;

                // For a combo, the combo's own state is checked, and only the child that is
                // Order.SelectedItem is moved through a recursive call.
                if (combo != null && MovingProductBetweenCourcesAllowed(combo.State, courseNumber))
                {
                    foreach (var item in combo.Children)
                    {
                        if (Order.SelectedItem != item)
                        {
                            continue;
                        }

                        moved = moved || MoveOrderItemToCourse(item, courseNumber);
                    }

                    return moved;
                }

                return moved;
            }

            /// <summary>
            /// Отбор позиций которым нельзя присвоить нужный курс.
            /// </summary>
            /// <param name="state">Состояние позиции.</param>
            /// <param name="course">Номер курса.</param>
            /// <returns>false - позицию нельзя перекинуть в другой курс, true - позицию можно перекинуть в другой курс.</returns>
            private static bool MovingProductBetweenCourcesAllowed(OrderProductState state, int course)
            {
                // With this license module present, a line whose cooking has started is refused
                // with a message, a move to course 1 or lower is allowed only for served lines,
                // and every other move is allowed. For example, a served line can go to course 1,
                // and a line in another state other than CookingStarted can go to course 2.
                if (Services.License.IsModulePresent(21066901))
                {
                    if (state == OrderProductState.CookingStarted)
                    {
                        MessageBox.ShowOk(
                            OrderScreenLocalResources.DishInCookingStartedState,
                            CommonUILocalResources.Attention);
                        return false;
                    }

                    if (course <= 1 && state != OrderProductState.Served)
                    {
                        MessageBox.ShowOk(
                            OrderScreenLocalResources.CantMoveDishToCourse1,
                            CommonUILocalResources.Attention);
                        return false;
                    }

                    return true;
                }

                // Without the module, only served lines can move, and no message is shown.
                return state == OrderProductState.Served;
            }

            /// <summary>Переместить выделенные позиции на заданный курс</summary>
            [Trace]
            private void MoveSelectedProductsToCourse(IOrderItemCourseModel course, ILockedObjectsToken token)
            {
                var multipleSelectionItems =
                    Order.ProductsWithCompoundsAndCombos.Where(c => c.InMultipleSelection);

                // A target above the configured maximum course number ends the method without
                // changes or a message.
                if (course.CourseNumber > Services.Config.Group.Current.MaxCourseNumber) return;

                // The order lock is verified before any line's course is changed.
                token.VerifyLock(Order);

                var isModified = false;

                foreach (var item in multipleSelectionItems)
                {
                    // The call comes first in the expression so that it runs for every item even
                    // after isModified is already true.
                    isModified = MoveOrderItemToCourse(item, course.CourseNumber) || isModified;
                }

                if (isModified)
                {
                    // The order is saved once, after all lines have been processed, and only if at
                    // least one course changed.
                    Order.Save(token);
                }
            }
        }
    }
}
