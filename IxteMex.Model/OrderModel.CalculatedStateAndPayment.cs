/*
 * Computes the derived flags and state of an order that the UI binds to: whether the mark-scan
 * button is shown or enabled, whether the order counts as a reserve order, the table-service
 * state, and whether paying, prepaying, changing amounts, deleting a selection or unsealing tare
 * is allowed. Most of these methods read the same order fields: SelectedItem, Routine, Mode,
 * IsFastFoodOrder and ProductsWithCompounds. CalculateCanPay and CalculateCanPrepay both call
 * CalculateCanPayOrPrepayCommon. That method returns a three-way answer, where null means the
 * caller must apply its own rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;

namespace IxteMex.Model {
	internal sealed partial class OrderModel : DisposableModelBase<OrderModel>, ILockableWithDependents, IOrderModel, IOrderInfoModel
	{
        /// <summary>
        /// Requires the same conditions as the visibility check. It then enables the button when
        /// the mark is not yet confirmed, or when multi-quantity marks apply and fewer codes were
        /// scanned than the amount.
        /// </summary>
        private bool CalculateIsScanMarkButtonEnabled() {
            if (SelectedItem == null) {
                return false;
            }

            var (isMarkable, isMarkConfirmed) = SelectedItem.CheckOrderItemIsMarkable();
            if (!isMarkable) {
                return false;
            }

            if (Routine != CashServerRoutine.TableService) {
                return false;
            }

            if (IsFastFoodOrder) {
                return false;
            }

            if (Mode != OrderEditMode.SingleSelection) {
                return false;
            }

            if (CurrentProduct.State == OrderProductState.CookingCompleted) {
                return false;
            }

            var isMultiQty = false;
            // Multi-quantity applies only to dishes that are not sold from balance and have no
            // containers.
            if (Services.License.IsMultiQtyMarksActive && SelectedItem is IOrderItemWithDishModelBase itemWithDish &&
                !itemWithDish.BaseOrderEntry.Dish.UseBalanceForSell &&
                !itemWithDish.BaseOrderEntry.Dish.Containers.Any())
            {
                // Example: Amount 3 with 1 code gives true, so a confirmed item stays enabled for
                // more scans. A null Codes makes the lifted comparison false.
                isMultiQty = itemWithDish.Amount > itemWithDish.BaseOrderEntry.Codes?.Count;
            }

            return !isMarkConfirmed || isMultiQty;
        }

        /// <summary>
        /// Ignores mark confirmation, so a fully confirmed item still shows the button; the enabled
        /// check then disables it.
        /// </summary>
        private bool CalculateIsScanMarkButtonVisible() {
            return SelectedItem != null
                   && Routine == CashServerRoutine.TableService
                   && !IsFastFoodOrder
                   && Mode == OrderEditMode.SingleSelection
                   && SelectedItem.CheckOrderItemIsMarkable().isMarkable
                   && !(CurrentProduct.State == OrderProductState.CookingCompleted);
        }

        /// <summary>
        /// A reserve id that TryGet cannot resolve yields null, and null != true is true, so it
        /// still counts as a reserve order. Only a banquet reserve returns false.
        /// </summary>
        private bool CalculateIsReserveOrder() {
            if (ReserveId == Guid.Empty) return false;
            var reserve =
                (IReserve)ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(ReserveId);
            return reserve?.IsBanquet != true;
        }

        /// <summary>
        /// A banquet reserve qualifies at once. Otherwise every product and compound must still be
        /// Added, and an empty order passes because All on no items is true.
        /// </summary>
        private bool CalculateIsReserveOrderOrCanConvertToReserveOrder()
        {
            if (ReserveId != Guid.Empty)
            {
                var reserve = (IReserve)ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(ReserveId);
                if (reserve?.IsBanquet == true) 
                    return true;
            }

            return ProductsWithCompounds.All(p => p.GetState() == OrderProductState.Added);
        }

        /// <summary>
        /// The checks run in priority order, and the first match wins. A printed precheque
        /// overrides every product state, and any new item outranks cooking states.
        /// </summary>
        private TableServiceState CalculateState() {
            if (PrechequeTime.HasValue)
                return TableServiceState.BillPrinted;

            // новые и печатаются
            if (Products.Any(p => p.State == OrderProductState.Added && !p.Deleted) ||
                ProductsWithCompounds.OfType<IOrderItemCompoundModel>().Any(p => p.State == OrderProductState.Added && !p.Deleted))
                return TableServiceState.New;

            // готовятся
            if (Products.Any(p => p.State == OrderProductState.CookingStarted && !p.Deleted) ||
                ProductsWithCompounds.OfType<IOrderItemCompoundModel>().Any(p => p.State == OrderProductState.CookingStarted && !p.Deleted))
                return TableServiceState.CookingStarted;

            // приготовлены
            if (Products.Any(p => p.State == OrderProductState.PrintedNotCooking && !p.Deleted) ||
                ProductsWithCompounds.OfType<IOrderItemCompoundModel>().Any(p => p.State == OrderProductState.PrintedNotCooking && !p.Deleted))
                return TableServiceState.CookingCompleted;

            // Items already in the bill still report the order as CookingCompleted, not
            // BillPrinted.
            if (Products.Any(p => p.State == OrderProductState.InBill && !p.Deleted) ||
                ProductsWithCompounds.OfType<IOrderItemCompoundModel>().Any(p => p.State == OrderProductState.InBill && !p.Deleted))
                return TableServiceState.CookingCompleted;

            if (Products.Any(p => p.State == OrderProductState.Added && !p.Deleted) ||
                ProductsWithCompounds.OfType<IOrderItemCompoundModel>().Any(p => p.State == OrderProductState.Added && !p.Deleted))
                return TableServiceState.New;

            // Reached only when no non-deleted item is Added, CookingStarted, PrintedNotCooking or
            // InBill.
            if (Products.Any(p => p.State == OrderProductState.CookingCompleted) ||
                ProductsWithCompounds.OfType<IOrderItemCompoundModel>().Any(p => p.State == OrderProductState.CookingCompleted && !p.Deleted))
            {
                return TableServiceState.BillPrinted;
            }

            if (Products.Any(p => p.State == OrderProductState.Added && !p.Deleted) ||
                ProductsWithCompounds.OfType<IOrderItemCompoundModel>().Any(p => p.State == OrderProductState.Added && !p.Deleted))
            {
                return TableServiceState.New;
            }

            // Fallback, for example for an empty order or one whose items are all deleted.
            return TableServiceState.New;
        }
        
        /// <summary>
        /// Needs a current user, a licensed EGAIS regional feature, the unseal-bottle permission
        /// and at least one EGAIS setting. The null test comes before Settings is dereferenced.
        /// </summary>
        private bool CalcShowUnsealTareButton()
        {
            if (CurrentUser == null)
                return false;

            var currentUserPermissions = ModelFactory.ActiveSession.CurrentUserPermissions;

            return Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.EGAIS)
                   && currentUserPermissions.Contains(Permission.CAN_UNSEAL_BOTTLE)
                   && Services.Config.RestarauntDepartment.EgaisSettings != null
                   && Services.Config.RestarauntDepartment.EgaisSettings.Settings.Any();
        }

        private bool CalculateCanPay()
        {
            // returns null if need to calculate IsBill (this logic was extracted in separate method)
            var canPay = CalculateCanPayOrPrepayCommon();
            // A non-null common result is final. Null falls through to the bill and section rules
            // below.
            if (canPay != null)
            {
                return (bool)canPay;
            }

            if (IsBill)
                return true;

            // With no section, payment is allowed; otherwise the section must allow paying without
            // a precheque.
            return Section == null || Section.PayWithoutPrechequeAllowed;
        }

        /// <summary>
        /// A null common result counts as allowed. Because fiscalize-on-main is rejected here
        /// first, the first branch of the common method only affects CalculateCanPay.
        /// </summary>
        private bool CalculateCanPrepay()
        {
            return !ProductsWithOpenPriceConflict.Any() &&
                   !ModelFactory.GroupSettings.FiscalizeOnMainTerminalInstead &&
                   (CalculateCanPayOrPrepayCommon() ?? true);
        }

        private bool? CalculateCanPayOrPrepayCommon()
        {
            // On such a terminal, the decision passes to the caller (null) only when the section
            // requires a fiscal cheque before payment; otherwise paying is refused.
            if (ModelFactory.GroupSettings.FiscalizeOnMainTerminalInstead)
            {
                return Section?.RestaurantSection.FiscalChequeBeforePayment == true ? default(bool?) : false;
            }

            // Checked before the delivery and routine branches, so waiter stations never pay or
            // prepay.
            if (ModelFactory.GroupSettings.IsWaiterStation)
                return false;

            if (IsDeliveryOrder)
            {
                // Delivery orders need at least one non-deleted item.
                return ProductsWithCompounds.Any(p => !p.Deleted);
            }

            if (Routine == CashServerRoutine.TableService || IsFastFoodOrder)
            {
                // Unlike delivery, deleted items still count here.
                return ProductsWithCompounds.Count > 0;
            }

            return default(bool?);
        }

        private bool CalculateCanChangeAmount()
        {
            // Amounts are locked while any product has an open price conflict.
            return !ProductsWithOpenPriceConflict.Any();
        }

        private bool CalculateCanDeleteSelection()
        {
            if (!IsEditable)
                return false;
            if (ItemsInMultipleSelection.Count == 0)
                return false;
            // Selected combos are collected so that their own child items can be skipped below.
            var combos = new HashSet<IOrderItemComboModel>(ItemsInMultipleSelection.OfType<IOrderItemComboModel>());
            // If any combo is selected, each of them must be deletable.
            if (combos.Count > 0 && !combos.All(i => i.CanDelete))
                return false;
            // Items whose combo is itself selected are dropped, because the combo's CanDelete
            // already covers them.
            var items =
                ItemsInMultipleSelection.Select(i => new {item = i, combo = i.GetCombo()})
                    .Where(i => i.combo == null || !combos.Contains(i.combo))
                    .Select(i => i.item)
                    .ToList();
            // True when a product-type item remains and every with-children and compound item
            // allows deletion.
            var products = items.Any(
                oi =>
                    oi is IOrderItemWithChildrenModelBase || oi is IOrderItemCompoundModel)
                                && items.OfType<IOrderItemWithChildrenModelBase>().All(p => p.CanDelete)
                                && items.OfType<IOrderItemCompoundModel>().All(p => p.CanDelete);
            // Example: a selection of only a combo and its children leaves items empty. Here All
            // returns true, so deletion is allowed.
            if (!products)
            {
                //Если выделеные элементы в ItemsInMultipleSelection не продукты, тогда разрешаем удалять только если все CanDelete()
                return items.All(oi => oi.CanDelete);
            }
            return true;
        }
	}
}
