/*
 * Checks and prepares a batch of order items for deletion in the order editor's selection mode,
 * and reports whether the deletion may go ahead. For each product or leaf modifier it first
 * handles commodity marks: it checks that mark modifiers belong to their product, then asks the
 * order operations controller to delete the mark. That call may swap the item for another affected
 * item, or shrink a partly marked product instead of deleting it. The mark removals recorded as
 * pending in each result are applied only once the loop ends without an early return. The items
 * still left must be either all new or all printed. New items pass a permission check and
 * extension handlers; printed items go through deletion-info collection, time-pay service deletion
 * and printed-item handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Transactions;
using Brarovo.Common;
using Brarovo.Common.CashReceipt;
using Brarovo.Common.Controls;
using Brarovo.Common.Validation;
using Brarovo.Data;
using IxteMex.Api;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Licensing;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Payments;
using Brarovo.Framework.Common.Collections;
using IxteMex.Common.Ui.EventArguments;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.CashierAccountManager;
using IxteMex.Common.Ui.Enums;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.Presenter;
using IxteMex.Common.Ui.Presenter.VirtualKeyboard;
using IxteMex.Common.Uis;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.MenuLabelPrinting;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.Payments.ExternalCard;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data.Deterioration;
using IOrderApi = IxteMex.Api.Data.Orders.IOrder;
using OrderItemIdentifierCode = Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode;

using Marker = System.Object;
using Brarovo.Localization.OrderFlow;
using Brarovo.Licensing;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер редактирования заказа
    /// </summary>
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController
    {
        #region Nested Types

        /// <summary>
        /// Базовый класс состояния выбора позиций
        /// </summary>
        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            /// <summary>
            /// Попытаться удалить продукты.
            /// </summary>
            /// <param name="productItems">Удаляемые продукты</param>
            /// <returns>Удалось ли удалить продукты?</returns>
            private Pair<bool, IDeletionInfo> TryToDeleteProducts<TItem>(IList<TItem> productItems)
                where TItem : class, IOrderItemModel
            {
                // The caller's list is edited in place by this method: items can be removed,
                // replaced or added, so callers see the final set of items to delete.
                if (productItems == null)
                {
                    throw new ArgumentNullException(nameof(productItems));
                }

                if (productItems.Count == 0)
                {
                    throw new ArgumentException("Products collection is empty.", nameof(productItems));
                }

                // A null entry is rejected up front because the loop and the state checks below
                // read members of every item.
                if (productItems.Any(p => p == null))
                {
                    throw new ArgumentException("Products collection contains null items.", nameof(productItems));
                }

                var allMarkDeletionResults = new List<MarkDeletionResult>();
                // The loop walks a copy because the body removes and adds items in productItems,
                // and changing a list while enumerating it would invalidate the enumerator.
                var itemsToDelete = productItems.ToList();

                foreach (var item in itemsToDelete)
                {
                    MarkDeletionResult markDeletionResult;
                    int markDeletionsCount;

                    // Only products and leaf modifiers carry marks here. Any other item type is
                    // skipped at the continue below and stays in the list for the state checks.
                    if (item is IOrderItemProductModel product)
                    {
                        if (product.HasMarkModifiers())
                        {
                            // Only live modifier entries are checked: their dish must accept a
                            // mark, and mark scanning must not have been skipped for them.
                            var markModifierEntries = product.ProductOrderItem.ChoiceBindingEntries
                                                       .Where(m => !m.IsDeleted() && m.Dish.CanSetMark() && !m.IsCommodityMarkScanningSkipped)
                                                       .ToArray();

                            foreach (var markModifierEntry in markModifierEntries)
                            {
                                if (Services.License.IsMultiQtyMarksActive)
                                {
                                    // Codes are grouped per unit, and a null unit counts as empty.
                                    // For example, Codes = [[a,b], null, [c]] gives 3, and a null
                                    // Codes gives 0.
                                    var codes = markModifierEntry.Codes?.SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>())
                                                                        .Count() ?? 0;

                                    // Verification is skipped only when the entry has no codes yet
                                    // and the section allows delayed mark scanning, since then
                                    // there is nothing to match.
                                    if (codes != 0 || !Order.Builder.RestaurantSection.CommodityMarkDelayedScan)
                                    {
                                        var verifyResult = Controllers.GetOrderOperations().VerifyModifierMarksBelongToProduct(Order,
                                                                                                                                markModifierEntry,
                                                                                                                                product.ProductOrderItem,
                                                                                                                                markModifierEntry.Id,
                                                                                                                                codes);

                                        if (!verifyResult)
                                        {
                                            // One modifier whose marks fail verification cancels
                                            // the whole batch, before any mark of any item is
                                            // deleted.
                                            return Tuples.Pair(false, null as IDeletionInfo);
                                        }
                                    }
                                }
                                else
                                {
                                    var result = Controller.OrderOperationsController.VerifyModifierMarkBelongsToProduct(Order,
                                                                                                                markModifierEntry,
                                                                                                                product.ProductOrderItem,
                                                                                                                markModifierEntry.Id);

                                    if (!result)
                                    {
                                        return Tuples.Pair(false, null as IDeletionInfo);
                                    }
                                }
                            }
                        }

                        // The last argument is true when multi-quantity marks are off, or when the
                        // dish sells from balance.
                        markDeletionResult = Controller.OrderOperationsController.DeleteProductMark(Order, product, item.Id, true, !Services.License.IsMultiQtyMarksActive || product.Dish.UseBalanceForSell);
                    }
                    else if (item is IOrderItemLeafModifierModel leafModifier)
                        // Modifier belongs to some product
                        markDeletionResult = Controller.OrderOperationsController.DeleteSimpleModifierMark(Order, leafModifier, 
                                                leafModifier.ParentProduct.ProductOrderItem, item.Id, true, default);
                    else
                    {
                        continue;
                    }

                    // A failed mark deletion for any item aborts the batch. Results already
                    // collected are not applied, because that happens only after the loop.
                    if (!markDeletionResult.Success)
                    {
                        return Tuples.Pair(false, null as IDeletionInfo);
                    }

                    allMarkDeletionResults.Add(markDeletionResult);

                    markDeletionsCount = markDeletionResult.DeletedMarksCount;
                    // When mark deletion points to a different order item, that item takes the
                    // place of the current one. The Id check keeps it from being added twice when
                    // several items point to the same product.
                    var switchToProduct = markDeletionResult.AffectedItem;
                    if (switchToProduct != null && switchToProduct.Id != item.Id)
                    {
                        productItems.Remove(item);
                        if (productItems.All(i => i.Id != switchToProduct.Id))
                        {
                            productItems.Add((TItem) switchToProduct);
                        }
                    }

                    // This branch runs only for new, mark-capable products that lost marks while
                    // multi-quantity marks are active.
                    if (markDeletionsCount > 0 && Services.License.IsMultiQtyMarksActive)
                    {
                        var markedProduct = item as IOrderItemProductModel;
                        if (markedProduct != null && markedProduct.Dish.CanSetMark() && markedProduct.State == OrderProductState.Added)
                        {
                            var markedDish = markedProduct.ProductOrderItem.Codes
                                               ?.SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>())
                                               .Count() ?? 0;
                                // Example: 5 codes and 2 deleted marks give codesDelta 3. With
                                // Amount 4, 4 - 2 = 2 stays positive, so the amount is cut by 2
                                // and the product is kept rather than deleted.
                                var codesDelta = markedDish - markDeletionsCount;
                            if (codesDelta > 0 && markedProduct.Amount - markDeletionsCount > 0)
                            {
                                // Сделаем вид что выбранный товар состоит из двух разных - отмеченного и обычного.
                                // Отмеченную часть удалим
                                ChangeOrderItemProductAmount(markedProduct, -markDeletionsCount);

                                // The product keeps its unmarked quantity, so it is dropped from
                                // the list of items to delete.
                                productItems.Remove(item);
                            }
                        }
                    }
                }

                // Deferred mark removal: a result that names specific codes removes only those
                // codes, otherwise all marks of the dish entry are removed.
                foreach (var result in allMarkDeletionResults)
                {
                    if (result.PendingDishEntry != null)
                    {
                        if (result.PendingMarkCodes != null)
                        {
                            result.PendingDishEntry.DeleteMarksByCodes(result.PendingMarkCodes);
                        }
                        else
                        {
                            result.PendingDishEntry.DeleteAllMarks();
                        }
                    }
                }
                
                // The list can end up empty when every item was shrunk or skipped during mark
                // handling. That counts as success, and no deletion info is returned.
                if (productItems.Count == 0)
                {
                    return Tuples.Pair(true, null as IDeletionInfo);
                }

                // New and printed items follow different deletion paths, so a mixed batch is a
                // caller error and throws instead of returning false. Example: first item Added
                // and second printed throws.
                var firstItemIsNew = productItems.First().GetState() == OrderProductState.Added;
                if (productItems.Skip(1).Any(item => firstItemIsNew ? item.GetState() != OrderProductState.Added : item.GetState() == OrderProductState.Added))
                {
                    throw new ArgumentException("Products collection contains products in different states.", nameof(productItems));
                }

                // The user is read once, before the background lambdas below use it.
                var currentUser = CurrentUser;

                IDeletionInfo info = null;
                if (firstItemIsNew)
                {
                    if (!CanDeleteNotPrintedItems(productItems.ToList()))
                    {
                        return Tuples.Pair(false, null as IDeletionInfo);
                    }

                    if (Services.ApiExtensions.Notifications.HasBeforeDeleteNonPrintedItemsHandlers)
                    {
                        // The handlers run through the background runner while a please-wait
                        // message is shown. In background mode their progress messages go to
                        // NullAction instead of the message stream.
                        var handlersResult = ViewManager.BackgroundRunner.Run((messages, isBackground) => Services.ApiExtensions.Notifications.OnBeforeDeleteNonPrintedItems(Order.Builder.ToBaseOrder(),
                                    productItems.Select(i => i.Id).ToArray(),
                                    currentUser,
                                    isBackground ? ServiceBackgroundRunner.NullAction : messages.OnNext),
                            CommonUILocalResources.PleaseWait);

                        // Each returned string is treated as a reason to refuse. The strings are
                        // joined one per line into a single error box, and the deletion is
                        // cancelled.
                        if (handlersResult.Count > 0)
                        {
                            ViewManager.MessageBox.ShowError(String.Join(Environment.NewLine, handlersResult), null);
                            return Tuples.Pair(false, null as IDeletionInfo);
                        }
                    }
                }
                else
                {
                    // The array is typed as IOrderItemModel for CollectDeletionInfo and is reused
                    // for the handler item Ids, so both see the same items.
                    var orderProductItems = productItems.ToArray<IOrderItemModel>();
                    info = OrderOperationsController.CollectDeletionInfo(orderProductItems);

                    // A false Result from the collected deletion info cancels the batch without
                    // running any handler.
                    if (!info.Result)
                    {
                        return Tuples.Pair(false, null as IDeletionInfo);
                    }

                    // Time-pay service items among the printed ones are handled before the
                    // printed-item handlers run; if that step fails, the whole batch is cancelled.
                    if (!DeleteTimePayProducts(productItems.OfType<IOrderItemTimePayServiceModel>()))
                    {
                        return Tuples.Pair(false, null as IDeletionInfo);
                    }

                    if (Services.ApiExtensions.Notifications.HasBeforeDeletePrintedItemsHandlers)
                    {
                        var handlersResult = ViewManager.BackgroundRunner.Run((messages, isBackground) => Services.ApiExtensions.Notifications.OnBeforeDeletePrintedItems(Order.Builder.ToBaseOrder(),
                                orderProductItems.Select(i => i.Id).ToArray(),
                                info.DeletionMethod,
                                currentUser,
                                isBackground ? ServiceBackgroundRunner.NullAction : messages.OnNext),
                            CommonUILocalResources.PleaseWait);

                        if (handlersResult.Count > 0)
                        {
                            ViewManager.MessageBox.ShowError(String.Join(Environment.NewLine, handlersResult), null);
                            return Tuples.Pair(false, null as IDeletionInfo);
                        }
                    }
                }

                // info stays null for new items and is filled only on the printed-items path.
                return Tuples.Pair(true, info);
            }
        }

        #endregion
    }
}
