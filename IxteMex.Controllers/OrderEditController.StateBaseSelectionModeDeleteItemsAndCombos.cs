/*
 * Handles removing items from an order, adding a quickly picked product, editing combos and
 * checking commodity marks while a selection mode is active. Deletion has two paths. With no
 * deletion info, every item is removed directly and a deleted-new-items event is fired. With
 * deletion info, a kitchen deletion cheque may be printed, and the order service decides which
 * printed items it leaves for local removal. Removal, events and saving run inside one batch
 * update under the given lock token, and the customer display and any error message are updated
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Clients.Coupons;
using Brarovo.CashServer.Services.Data.Device.RCD;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.ViewModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Localization;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер экрана редактирования заказа.
    /// </summary>
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController
    {
        #region Nested types.

        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            /// <summary>
            /// Generic over the item model kind. deleteFromOrder removes one item locally, and
            /// printDeleteCheque receives the filtered cheque list with a formatted reason.
            /// shouldExitNoPrint suppresses only the cheque; the service-side deletion still runs.
            /// </summary>
            private void DeleteProductItems<TItem>(IReadOnlyCollection<TItem> productItems, IRootOrderItemBuilder parent, IDeletionInfo info, Action<IReadOnlyCollection<TItem>, string> printDeleteCheque, Action<TItem> deleteFromOrder, ILockedObjectsToken token, bool shouldExitNoPrint = false) where TItem : class, IOrderItemModel
            {
                // A null deletion info selects the direct path: all passed items are removed
                // locally, with no cheque and no call to the order service's printed-item
                // deletion.
                var serviceItemsNeedToBeDeleted = info == null;
                string errorMessage = null;
                IReadOnlyCollection<TItem> itemsNeedToBeDeleted;

                if (serviceItemsNeedToBeDeleted)
                {
                    itemsNeedToBeDeleted = productItems;
                }
                else
                {
                    // Time-pay service items and their entries never go on the deletion cheque.
                    var itemsForCheque = productItems.Where(i => !(i is IOrderItemTimePayServiceModel) && !(i is IOrderItemTimePayServiceEntryModel));
                    // Once a delivery has been sent, only items printed after the last send time
                    // stay on the cheque. Items that are neither dish-based nor compound models
                    // are dropped by this filter. For example, an item printed before the send is
                    // excluded and one printed after it is kept.
                    if (Controller.delivery != null && Controller.delivery.LastSendTime != null)
                    {
                        itemsForCheque = itemsForCheque.Where(p => (p is IOrderItemWithDishModelBase pb && pb.PrintTime > Controller.delivery.LastSendTime)
                        || (p is IOrderItemCompoundModel pc && pc.PrintTime > Controller.delivery.LastSendTime));
                    }

                    if (!shouldExitNoPrint && printDeleteCheque != null)
                    {
                        // The list is materialized so that an empty selection prints no cheque at
                        // all.
                        List<TItem> orderItemsForCheque = itemsForCheque.ToList();
                        if (orderItemsForCheque.Count > 0)
                        {
                            printDeleteCheque(orderItemsForCheque,
                                string.Format(OrderScreenLocalResources.KitchenChequeDeletionReasonFormat,
                                              info.DeleteReason, info.Comment));
                        }
                    }

                    // The check is made on the type argument, not on each item. For leaf modifiers
                    // every item is cast to IOrderItemWithDishModelBase, so all items must
                    // implement it.
                    if (typeof(IOrderItemLeafModifierModel).IsAssignableFrom(typeof(TItem)))
                    {
                        // The service returns the entries it did not process, and only the
                        // matching models are removed locally below.
                        var unprocessedItems = Services.Orders.DeletePrintedModifiers(Order.Builder, productItems.Select(i => ((IOrderItemWithDishModelBase)i).BaseOrderEntry).Cast<IChoiceBindingEntryBuilder>(), parent, info.DeletionMethod, Services.CurrentUser.ActiveSession.User, info.AuthData, info.DeleteReason, 0, info.Comment);
                        itemsNeedToBeDeleted = productItems.Where(p => unprocessedItems.Contains((IDishOrderEntry)((IOrderItemWithDishModelBase)p).BaseOrderEntry))
                            .ToList();
                    }
                    else
                    {
                        // Only root models are passed to the service, so items of other kinds can
                        // be removed locally only if their entry shows up in the returned set.
                        var rootOrderItems = productItems.OfType<IOrderItemRootModel>().Select(i => i.BaseOrderItem)
                            .ToList();
                        // The error callback keeps the last reported message, which is shown only
                        // after the order has been saved.
                        var unprocessedItems = Services.Orders.DeletePrintedRootItems(Order.Builder, rootOrderItems, info.DeletionMethod,
                            Services.CurrentUser.ActiveSession.User, info.AuthData, info.DeleteReason, 0,
                            message => { errorMessage = message; }, info.Comment, token);
                        // Dish-based items are matched by their base entry and compound items by
                        // their compound order item. Items of any other type are not removed here.
                        itemsNeedToBeDeleted = productItems.Where(p => p is IOrderItemWithDishModelBase &&
                            unprocessedItems.Contains((IRootOrderItem) ((IOrderItemWithDishModelBase) p).BaseOrderEntry))
                            .Concat(productItems.Where(p => p is IOrderItemCompoundModel && unprocessedItems.Contains(((IOrderItemCompoundModel)p).CompoundOrderItem)))
                            .ToList();
                    }
                }

                // The removals, the events and the save are grouped into one batch update under
                // the lock token.
                using (Order.InBatchUpdate(token))
                {
                    List<BaseOrderEntryForEvent> deletedBaseOrderEntryForEvents = new List<BaseOrderEntryForEvent>();

                    if (serviceItemsNeedToBeDeleted)
                    {
                        // Event entries are built from each item and its order prices before the
                        // items are removed below. Only the direct path needs them.
                        deletedBaseOrderEntryForEvents =
                            productItems.OfType<IOrderItemWithDishModelBase>()
                                .SelectMany(
                                    item =>
                                        Services.FrontEvents.GetEventEntry(
                                             item.BaseOrderEntry, item.Order.OrderPrices))
                                .Concat(productItems.OfType<IOrderItemCompoundModel>().SelectMany(item => Services.FrontEvents.GetEventEntry(item.CompoundOrderItem, item.Order.OrderPrices))
                        ).ToList();
                    }

                    // A single item is shown on the customer display with the deletion flag set.
                    // Several items, or none, show the new order total instead. With an empty list
                    // the loop does nothing and only the total is shown.
                    if (itemsNeedToBeDeleted.Count == 1)
                    {
                        var item = itemsNeedToBeDeleted.Single();
                        deleteFromOrder.Invoke(item);
                        ShowOrderItemOnCustomerDisplay(item, true);
                    }
                    else
                    {
                        foreach (var item in itemsNeedToBeDeleted)
                        {
                            deleteFromOrder.Invoke(item);
                        }
                        CustomerDisplay.ShowTotalSum(Order.TotalSum);
                    }

                    if (serviceItemsNeedToBeDeleted)
                    {
                        // The deleted-new-items event carries the last user who authorized a
                        // decrease.
                        Services.FrontEvents.FireDeletedNewItems(Order.Builder, deletedBaseOrderEntryForEvents, Controller.lastDecreasedAuthUser);
                    }
                    else if (Order.Builder.BillCancelledWithoutConfirmation)
                    {
                        // On the printed-deletion path, confirmed result sums are recalculated
                        // only when the bill was cancelled without confirmation.
                        Services.Orders.RecalculateConfirmedResultSums(Order.Builder);
                    }

                    Order.Save(token);
                }

                // This runs after the batch update has ended. The display text is cleared with a
                // delay once no products or compounds remain.
                if (Order.ProductsWithCompounds.Count == 0)
                {
                    CustomerDisplay.ClearTextDelayed();
                }
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    MessageBox.ShowError(string.Format(OrderScreenLocalResources.ItemDeletionErrorPattern, errorMessage));
                }
            }

            /// <summary>
            /// Returns false only when the user declines to stop a running service. Only the first
            /// started service in the sequence is handled.
            /// </summary>
            private static bool DeleteTimePayProducts(IEnumerable<IOrderItemTimePayServiceModel> services)
            {
                // The sequence is enumerated once, and only its first started service is
                // considered.
                var startedService = services.FirstOrDefault(p => p.IsStarted);
                if (startedService == null)
                {
                    return true;
                }

                if (!MessageBox.ShowOkCancel(OrderScreenLocalResources.ItemDeletionErrorServiceIsNotStopped, OrderScreenLocalResources.ItemDeletionErrorServiceIsNotStoppedTitle))
                {
                    return false;
                }

                // The started flag is read again after the dialog, so the stop call is skipped if
                // the flag is no longer set. The manual-stop event is fired either way.
                if (startedService.IsStarted)
                {
                    Services.Orders.StopTimePayService(startedService.TimePayServiceOrderItem, startedService.Order.Builder);
                }

                Services.FrontEvents.FireServiceManualStopped(startedService.Order.Builder, startedService.TimePayServiceOrderItem);

                return true;
            }

            /// <summary>
            /// Удаление гостя.
            /// </summary>
            /// <param name="guest">Гость.</param>
            /// <returns>Результат операции.</returns>
            protected bool DeleteGuest(IOrderItemGuestModel guest, ILockedObjectsToken token)
            {
                // The guest removal runs under the caller's lock token, and the method reports
                // success unconditionally.
                Order.DeleteGuest(guest, token);

                return true;
            }

            private void FastProductSelected(IProduct product, decimal amount, bool hasBarcodeWithWeight, string barcodeInfo, 
                ILockedObjectsToken token, IReadOnlyCollection<IProductSize> allowedSizes = null, bool isKeepPreviousSearchString = false, 
                ICommodityMarkInfo? mark = null, string gtin = null)
            {
                // Nothing happens for a non-editable order, for a table-service bill or for a RATE
                // product. A routine other than fast food or table service throws.
                if (!Order.IsEditable)
                {
                    return;
                }

                switch (Routine)
                {
                    case CashServerRoutine.FastFood:
                    {
                        break;
                    }
                    case CashServerRoutine.TableService:
                    {
                        if (Order.IsBill)
                        {
                            return; // На счете с навынос нельзя изменять позиции
                        }
                        break;
                    }
                    default:
                        throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", Routine);
                }

                if (product.Type == ProductType.RATE)
                {
                    return;
                }

                // The metric is tagged with the product name before the add is attempted, so
                // failed adds are counted too.
                BrarovoMetrics.RecordWithTag("brarovo.order.product_fast_selected", "brarovo.product_name", product.Name);

                // The search string is reset only when the product was added and the caller did
                // not ask to keep it.
                if (TryAddProduct(product, null, amount: amount, hasBarcodeWithWeight: hasBarcodeWithWeight,
                    barcode: barcodeInfo, token: token, allowedSizes: allowedSizes, mark: mark, gtin: gtin) && !isKeepPreviousSearchString)
                {
                    Controller.ProductSearch.ResetSearch();
                }
            }

            /// <summary>
            /// Выбирает размер для вновь создаваемого комбо из его спецификации: если размер в спецификации один — он возвращается,
            /// иначе показывается выбор размера (если пользователь его отменит, возвращается null).
            /// </summary>
            /// <param name="spec">Спецификация создаваемого комбо.</param>
            /// <returns>Выбранный размер или null.</returns>
            private IProductSize? GetComboSizeForNewCombo(ComboSpecification spec)
            {
                if (spec is null)
                {
                    throw new ArgumentNullException(nameof(spec));
                }

                // Non-RMS combos and combos without sizes also return null, the same value as a
                // cancelled chooser. IsComboSizeSelectionCancelled tells these cases apart by the
                // size count.
                if (!spec.IsRmsCombo || spec.Sizes == null || spec.Sizes.Count == 0)
                {
                    return null;
                }

                if (spec.Sizes.Count == 1)
                {
                    return spec.Sizes.First();
                }

                return ViewManager.ShowComboSizeChooser(spec.Sizes);
            }

            /// <summary>
            /// Проверяет, что выбор размера комбо был отменён пользователем: тогда в спецификации несколько размеров,
            /// но не один из них не выбран.
            /// </summary>
            /// <param name="spec">Спецификация создаваемого комбо.</param>
            /// <returns>True, если выбор размера был отменён.</returns>
            private static bool IsComboSizeSelectionCancelled(ComboSpecification spec)
            {
                // Example: an RMS combo with three sizes gives true, so a null size from the
                // chooser means cancellation. A single size gives false, because that size is
                // returned directly.
                return spec.IsRmsCombo && spec.Sizes != null && spec.Sizes.Count > 1;
            }

            /// <summary>
            /// The factory builds the popup's input from the base order, the price list document
            /// selected by schedule, the base-price-list flag and a guest id. Creation parameters
            /// mark a new combo and any other kind an edit.
            /// </summary>
            private void EditComboInternal(
                Func<IBaseOrderEntity, IPriceListDocument, bool, Guid, BaseComboInputParams> createInputParamsFunc,
                ILockedObjectsToken token)
            {
                if (createInputParamsFunc == null)
                {
                    throw new ArgumentNullException(nameof(createInputParamsFunc));
                }
                if (!Order.IsEditable)
                {
                    MessageBox.ShowError(CommonUILocalResources.ComboNotEditable);
                    return;
                }

                if (Order.IsDeliveryOrder && !CurrentUser.Allowed(Permission.CAN_EDIT_DELIVERY))
                {
                    return;
                }

                var builder = this.Order.Builder;
                var schDocument = Order.SelectedPriceListDocumentBySchedule;
                // Without a current guest the first guest's id is used, and First throws if the
                // order has no guests.
                var inputParams = createInputParamsFunc(builder.ToBaseOrder(), schDocument, Order.UseBasePriceListDocument,
                    Order.CurrentGuest?.Id ?? Order.Guests.First().Id);

                // Timer refreshes and external order edits stay suspended while the popup is open,
                // so the order is not changed underneath it.
                using (Controller.SuspendUpdatesByTimer())
                {
                    using (Controller.SuspendExternalOrderEdit())
                    {
                        var maybeEditedCombo = ViewManager.ShowComboEditPopup(inputParams, Controller.Menu.DynamicRegion.Filter);
                        // A null result means the popup was cancelled; the order is neither
                        // updated nor saved.
                        if (maybeEditedCombo == null)
                        {
                            return;
                        }

                        // The pair holds the edited combo first and the resulting order second.
                        // After the update, exactly one combo with that id must exist, otherwise
                        // Single throws.
                        Order.Update(maybeEditedCombo.Value.Second.ToBaseOrder());
                        var updatedCombo = this.Order.Combos.Single(c => c.BaseOrderCombo.Id == maybeEditedCombo.Value.First.Id);

                        // Courses are assigned only to children of a newly created combo and only
                        // outside fast-food orders.
                        if (inputParams is CreateComboItemParams || inputParams is CreateComboByPromptParams)
                        {
                            // Новый комбо-заказ
                            foreach (var child in updatedCombo.Children)
                            {
                                if (child is IOrderItemProductModel simpleProduct)
                                {
                                    if (!builder.IsFastFoodOrder())
                                    {
                                        // The current course is used in course view mode when the
                                        // dish has no default course and the current course does
                                        // not exceed the configured maximum. For example, current
                                        // course 2 with a maximum of 4 gives course 2; otherwise
                                        // the product service picks the default course.
                                        simpleProduct.Course = Order.IsCourseViewMode && !simpleProduct.Dish.DefaultCourse.HasValue && Order.CurrentCourse <= Services.Config.Group.Current.MaxCourseNumber
                                            ? Order.CurrentCourse
                                            : Services.Products.GetDefaultCourseFor(simpleProduct.Dish, builder);
                                    }
                                }
                                else if (child is IOrderItemCompoundModel compoundProduct)
                                {
                                    if (!builder.IsFastFoodOrder())
                                    {
                                        compoundProduct.Course = Order.IsCourseViewMode && !compoundProduct.CompoundOrderItem.PrimaryComponent.Dish.DefaultCourse.HasValue && Order.CurrentCourse <= Services.Config.Group.Current.MaxCourseNumber
                                            ? Order.CurrentCourse
                                            : Services.Products.GetDefaultCourseFor(compoundProduct.CompoundOrderItem.PrimaryComponent.Dish, builder);
                                    }
                                }
                            }
                        }

                        // The combo is selected and shown on the customer display only after the
                        // order has been saved.
                        Order.Save(token);
                        Order.SelectedItem = updatedCombo;
                        ShowOrderItemOnCustomerDisplay(Order.SelectedItem);
                    }
                }
            }

            private bool OrderHasExistingMark(ICommodityMarkInfo? mark)
            {
                // While the fiscalization regional feature named here is allowed, marks are never
                // reported as duplicates.
                if (Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_BELARUS_FISCALIZATION))
                {
                    return false;
                }

                if (mark == null)
                {
                    return false;
                }

                var baseOrder = Order.Builder.ToBaseOrder();

                // A mark counts as existing when any not-deleted product or modifier in the order
                // carries the same mark barcode.
                return baseOrder.GetNotDeletedProductsWithCommodityMark(mark.MarkBarcode).Any()
                               || baseOrder.GetNotDeletedModifiersWithCommodityMark(mark.MarkBarcode).Any();
            }
        }
        #endregion
    }
}
