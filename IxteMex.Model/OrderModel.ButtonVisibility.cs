/*
 * Decides which order-editing buttons are shown or enabled, picks the item list to display,
 * forwards property-change callbacks, and exposes the order's state as dependency properties. Each
 * static Calc method takes the model and combines other dependency properties, such as IsEditable,
 * Mode, SelectedItem, Section and CurrentProduct, into one flag. Some of these flags read other
 * computed flags: CalcShowCompoundButton and IsComboSizeChangeAvailable read ShowEditComboButton,
 * so they are only as current as that value. Properties with a private setter write through their
 * *PropertyKey and are read-only to callers; expression-bodied properties only read their
 * dependency property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Collections.Processing;
using Brarovo.Data;
using Brarovo.Data.Dto;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Views.ListCollapse;
using Brarovo.CashServer.Services.Barcode;
using Brarovo.CashServer.Services.Combos;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.OrderActionInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.KDSExport;
using Brarovo.CashServer.Services.KDSExport.Data;
using Brarovo.CashServer.Services.Orders;
using Brarovo.CashServer.Services.Receipt;
using Brarovo.CashServer.Services.Send;
using Brarovo.CashServer.Services.Sending;
using Brarovo.CashServer.Services.Validators;
using Brarovo.CashServer.Services.Validators.TimePayValidator;
using Brarovo.Data.Databind;
using Brarovo.Data.Dto.OrderEntities;
using Brarovo.Data.Dto.Orders.Exceptions;
using Brarovo.Data.Dto.OrderServices;
using Brarovo.Data.OLAP;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DeliveryEnrichment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discounts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discounts.Banquet;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Model.Extensions;
using Brarovo.Framework;
using Brarovo.CashServer.Services.Data.Kitchen.ToMobile;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Send.TemplateReceipts;
using Brarovo.CashServer.Services.Data.OrderServices;
using Brarovo.CashServer.Services.Features;
using Brarovo.CashServer.Services.LoyaltyAPI;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions.Kitchen;
using Brarovo.Data.Contracts;
using Brarovo.Infrastructure;
using IxteMex.Common.Ui.MvcFramework.TemplateReceipts;
using Brarovo.Data.Dto.Orders.Exceptions.Deliveries;
using Brarovo.CashServer.Services.Logging;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data.Dto.Orders.Bonuses;
using System.Reactive.Linq;
using System.Runtime;

namespace IxteMex.Model
{
    internal sealed partial class OrderModel
    {
        #region [DependencyProperties]

        /// <summary>
        /// Returns true only when every relevant item is in the multiple selection. If any product
        /// or compound is in the Added state, only Added items count; otherwise only non-Added
        /// items count. Example: product A (Added, selected) and product B (not Added, not
        /// selected) count as all selected, because B is filtered out.
        /// </summary>
        private bool CalculateAllItemsSelected()
        {
            // "All selected" has meaning only in multiple-selection mode, so every other mode
            // yields false.
            if (Mode != OrderEditMode.MultipleSelection)
            {
                return false;
            }

            IOrderItemRootModel[] items = NotDeletedProductsWithCompounds.ToArray();
            // With no items, the All checks below would return true on empty sets, so an empty
            // order is reported as not all selected.
            if (items.Length == 0)
            {
                return false;
            }

            List<IOrderItemWithChildrenModelBase> productModels = items.OfType<IOrderItemWithChildrenModelBase>().ToList();
            List<IOrderItemCompoundModel> compoundModels = items.OfType<IOrderItemCompoundModel>().ToList();

            bool hasNewProductModels = productModels.Any(p => p.State == OrderProductState.Added);
            bool hasNewCompoundModels = compoundModels.Any(p => p.State == OrderProductState.Added);
            // The filter covers products and compounds together: one new compound is enough to
            // switch product filtering to Added items as well.
            Predicate<OrderProductState> stateSelector = hasNewProductModels || hasNewCompoundModels
                                                             ? (OrderProductState s) => s == OrderProductState.Added
                                                             : (OrderProductState s) => s != OrderProductState.Added;

            // All returns true for an empty filtered sequence, so when no product matches the
            // filter, the result depends only on the compounds.
            if (productModels.Where(p => stateSelector(p.State)).All(p => p.InMultipleSelection))
            {
                return compoundModels.Where(p => stateSelector(p.State)).All(p => p.InMultipleSelection);
            }

            return false;
        }

        /// <summary>
        /// Shown only for an editable order in single-selection mode, when the selected item's
        /// combo exists and is still in the Added state.
        /// </summary>
        private static bool CalcShowEditCombo(OrderModel orderModel)
        {
            if (!orderModel.IsEditable)
            {
                return false;
            }

            if (orderModel.Mode != OrderEditMode.SingleSelection)
            {
                return false;
            }

            IOrderItemComboModel combo = orderModel.SelectedItem.GetCombo();
            return combo != null && combo.State == OrderProductState.Added;
        }

        /// <summary>
        /// Uses the same editability and single-selection checks as the combo button. It returns
        /// false whenever ShowEditComboButton is true, so the combo and compound buttons are never
        /// both shown.
        /// </summary>
        private static bool CalcShowCompoundButton(OrderModel o)
        {
            if (!o.IsEditable)
            {
                return false;
            }

            if (o.Mode != OrderEditMode.SingleSelection)
            {
                return false;
            }

            // Reads the already computed combo flag rather than recalculating it, so this result
            // follows the current ShowEditComboButton value.
            if (o.ShowEditComboButton)
            {
                return false;
            }

            IOrderItemCompoundModel compound = o.SelectedItem.GetCompound();
            return compound != null && compound.State == OrderProductState.Added;
        }

        /// <summary>
        /// The course button requires a section that shows courses and any mode other than
        /// ReadOnly. Its further checks depend on whether the mode is multiple or single selection.
        /// </summary>
        private static bool CalcShowCourseButton(OrderModel o)
        {
            if (o.Section == null)
            {
                return false;
            }

            if (!o.Section.ShowCourses)
            {
                return false;
            }

            if (o.Mode == OrderEditMode.ReadOnly)
            {
                return false;
            }

            if (o.Mode == OrderEditMode.MultipleSelection)
            {
                // In multiple selection, at least one selected item must be Added, and no selected
                // item may be a time-pay service or time-pay service entry. If nothing selected is
                // Added, the result is false.
                if (o.ItemsInMultipleSelection.Any(p => p.GetState() == OrderProductState.Added))
                {
                    return o.ItemsInMultipleSelection.All(
                        p => !(p is IOrderItemTimePayServiceModel || p is IOrderItemTimePayServiceEntryModel));
                }

                return false;
            }

            // In any remaining mode, combos and time-pay items are excluded, and the selected item
            // itself must be in the Added state.
            return
                !(o.SelectedItem is IOrderItemComboModel) &&
                o.SelectedItem.GetState() == OrderProductState.Added &&
                !(o.SelectedItem is IOrderItemTimePayServiceModel || o.SelectedItem is IOrderItemTimePayServiceEntryModel);
        }

        /// <summary>
        /// Requires an editable order in single selection whose current product is a non-deleted
        /// product model outside any combo, with open price allowed. The cast to
        /// IOrderItemProductModel comes after the type test in the &amp;&amp; chain, so it runs
        /// only when that test passed.
        /// </summary>
        private static bool CalcShowEditProductOpenPriceButton(OrderModel o)
        {
            return
                o.IsEditable &&
                o.Mode == OrderEditMode.SingleSelection &&
                !o.CalculateContainsInCombo(o.CurrentProduct) &&
                o.CurrentProduct is IOrderItemProductModel &&
                o.CurrentProduct.State != OrderProductState.Deleted &&
                ((IOrderItemProductModel)o.CurrentProduct).ProductOrderItem.CanSetOpenPrice &&
                !o.CurrentProduct.Deleted;
        }

        /// <summary>
        /// For a combo selection, size change depends on the combo's edit button and size. For any
        /// other selection, it is enough that CurrentProductSize is set. Outside editable single
        /// selection the button is hidden.
        /// </summary>
        private static bool CalcShowSelectSizeButton(OrderModel o)
        {
            if (o.IsEditable && o.Mode == OrderEditMode.SingleSelection)
            {
                var combo = o.SelectedItem as IOrderItemComboModel;
                return combo == null ? o.CurrentProductSize != null : IsComboSizeChangeAvailable(o, combo);
            }
            return false;
        }

        /// <summary>
        /// True only when the combo edit button is shown and the combo's base order combo has a
        /// size.
        /// </summary>
        private static bool IsComboSizeChangeAvailable(OrderModel o, IOrderItemComboModel combo)
        {
            return o.ShowEditComboButton && combo.BaseOrderCombo.Size != null;
        }

        /// <summary>
        /// Used by the open-price check, so a product that belongs to a combo cannot get an open
        /// price.
        /// </summary>
        private bool CalculateContainsInCombo(IOrderItemModel item)
        {
            return item.GetCombo() != null;
        }

        /// <summary>
        /// Uses exact decimal equality: a total of 100.00 with a prepay of 100.00 gives true, while
        /// a prepay of 99.99 gives false, as does any order without a prepay.
        /// </summary>
        private static bool CalcIsFullSumPrepaid(OrderModel model)
        {
            return model.HasPrepay && model.TotalSum == model.PrepaySum;
        }

        /// <summary>
        /// Selecting items is blocked while any product still has an open-price conflict.
        /// </summary>
        private static bool CalcCanSelectItem(OrderModel model)
        {
            return !model.ProductsWithOpenPriceConflict.Any();
        }

        /// <summary>
        /// Requires no open-price conflicts and an existing BaseOrder. The order must also either
        /// not be fiscalized before payment, or have had its bill cancelled after fiscalization.
        /// </summary>
        private static bool CalcCanOrderTable(OrderModel model)
        {
            return !model.ProductsWithOpenPriceConflict.Any() && model.BaseOrder != null &&
                (!model.Builder.IsFiscalizedBeforePayment() || model.Builder.BillCancelledAfterFiscalization);
        }

        #endregion

        #region [Methods]

        /// <summary>
        /// Shown only for banquet orders, when the licensed module checked here is present and the
        /// cafe setup requires requisites to be filled from organization details.
        /// </summary>
        private static bool CalcShowEInvoiceOrganizationDetailsEditButton(OrderModel o)
        {
            return o.IsBanquetOrder
                && Services.License.IsModulePresent(21057109)
                && Services.Config.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_DETAILS;
        }
        
        /// <summary>
        /// The "is true" test treats a null BaseOrder as false. The current user must also be
        /// non-null and listed in the order's ExitNoPrintUsers.
        /// </summary>
        private static bool CalcIsExitNoPrintActive(OrderModel o)
        {
            return Services.License.IsModulePresent(21107301) &&
                   CurrentUser != null && o.BaseOrder?.ExitNoPrintUsers.Contains(CurrentUser.Id) is true;
        }

        /// <summary>
        /// Delivery orders always use the guests list. Fast-food orders use the FastFood branch
        /// whatever Routine says; other orders branch on Routine.
        /// </summary>
        private IReadOnlyObservableCollection<IOrderItemModel> GetLinear()
        {
            if (IsDeliveryOrder) return linearGuests;

            var routine = IsFastFoodOrder ? CashServerRoutine.FastFood : Routine;
            switch (routine)
            {
                case CashServerRoutine.FastFood:
                    // The HidePrintedDeletedProducts setting picks between the list that excludes
                    // deleted products and the full product list.
                    return Services.Config.HidePrintedDeletedProducts
                               ? notDeletedLinearProducts
                               : linearProducts;
                case CashServerRoutine.TableService:
                    // Exactly one of the two collapsible groups is expanded, chosen by
                    // IsCourseViewMode. A new composite of both groups is built on every call.
                    collapsibleGuestsLinear.IsExpanded = !IsCourseViewMode;
                    collapsibleCoursesLinear.IsExpanded = IsCourseViewMode;
                    return new CompositeCollectionEx<IOrderItemModel>(collapsibleGuestsLinear, collapsibleCoursesLinear);
                default:
                    // Any routine other than FastFood or TableService is rejected with an
                    // exception rather than an empty list.
                    throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", Routine);
            }
        }

        /// <summary>
        /// Static change callbacks receive the owning model and forward to its instance methods.
        /// Most of them ignore the event args.
        /// </summary>
        private static void PriceCategoryChanged_UpdateCache(OrderModel self, DpChangedEventArgs<IPriceCategoryModel> e)
        {
            self.PriceCategoryChanged();
        }

        private static void DefaultPriceCategoryChanged_UpdateCache(OrderModel self,
                                                                    DpChangedEventArgs<IPriceCategoryModel> e)
        {
            // The only callback here that passes the change args on, giving the handler access to
            // the changed price category values.
            self.DefaultPriceCategoryChanged(e);
        }

        private static void SumChanged_UpdateCache(OrderModel self, DpChangedEventArgs<decimal> e)
        {
            // Any change of Sum recomputes discounts and the total sum, passing null as the
            // argument.
            self.UpdateDiscountsAndTotalSum(null);
        }

        private static void ShowOnlyNotDeletedNotDeliveredOrPrechequedItemsChanged_UpdateCache(
            OrderModel self, DpChangedEventArgs<bool> e)
        {
            self.ShowOnlyNotDeletedNotDeliveredOrPrechequedItemsChanged();
        }

        private static void IsCourseViewModeChanged_UpdateCache(OrderModel self, DpChangedEventArgs<bool> e)
        {
            self.IsCourseViewModeChanged();
        }

        private static void DisplayGuestsChanged_UpdateCache(OrderModel self, DpChangedEventArgs<bool> e)
        {
            self.DisplayGuestsChanged();
        }

        #endregion

        #region [Read-only binding properties]

        public IPriceCategoryModel PriceCategory
        {
            // PriceCategory has a public setter and writes through PriceCategoryProperty directly,
            // unlike the key-based read-only properties.
            get { return (IPriceCategoryModel) GetValue(PriceCategoryProperty); }
            set { SetValue(PriceCategoryProperty, value); }
        }

        public IPriceCategoryModel DefaultPriceCategory
        {
            get { return (IPriceCategoryModel) GetValue(DefaultPriceCategoryProperty); }
            // The private setter writes through DefaultPriceCategoryPropertyKey, so only this
            // class can change the value.
            private set { SetValue(DefaultPriceCategoryPropertyKey, value); }
        }

        public decimal PrepaySum
        {
            get { return (decimal) GetValue(PrepaySumProperty); }
            private set { SetValue(PrepaySumPropertyKey, value); }
        }

        public bool IsDonated
        {
            get { return (bool) GetValue(IsDonatedProperty); }
            private set { SetValue(IsDonatedPropertyKey, value); }
        }

        public bool IsBill
        {
            get { return (bool) GetValue(IsBillProperty); }
            private set { SetValue(IsBillPropertyKey, value); }
        }

        public bool IsEditable
        {
            get { return (bool) GetValue(IsEditableProperty); }
            // IsEditable is the first gate in most of the button calculations above, so changing
            // it affects several buttons.
            private set { SetValue(IsEditablePropertyKey, value); }
        }

        /// <summary>
        /// This property has no setter, so its value comes from whatever the model assigns to
        /// IsFullSumPrepaidProperty. CalcIsFullSumPrepaid computes the matching condition.
        /// </summary>
        public bool IsFullSumPrepaid => (bool)GetValue(IsFullSumPrepaidProperty);

        public bool CanBill => (bool)GetValue(CanBillProperty);

        public bool CanCancelBill
        {
            get { return (bool) GetValue(CanCancelBillProperty); }
            private set { SetValue(CanCancelBillPropertyKey, value); }
        }

        public bool ShowRePrintButton
        {
            get { return (bool) GetValue(ShowRePrintButtonProperty); }
            private set { SetValue(ShowRePrintButtonPropertyKey, value); }
        }

        public bool CanPay => (bool)GetValue(CanPayProperty);

        public bool CanPrepay => (bool)GetValue(CanPrepayProperty);

        public bool CanSplit => (bool)GetValue(CanSplitProperty);

        public bool CanMove => (bool)GetValue(CanMoveProperty);

        public bool CanDelete => (bool)GetValue(CanDeleteProperty);

        public bool CanAddGuest => (bool)GetValue(CanAddGuestProperty);

        public bool CanAddGuestFromView => (bool)GetValue(CanAddGuestFromViewProperty);

        public bool CanPrint => (bool)GetValue(CanPrintProperty);

        public bool CanDeleteSelection => (bool)GetValue(CanDeleteSelectionProperty);

        public bool CanCopySelectedItems => (bool)GetValue(CanCopySelectedItemsProperty);

        public bool CanIncreaseSelectionAmount => (bool)GetValue(CanIncreaseSelectionAmountProperty);

        public bool CanDecreaseSelectionAmount => (bool)GetValue(CanDecreaseSelectionAmountProperty);

        public bool CanChangeAmount => (bool)GetValue(CanChangeAmountProperty);

        /// <summary>
        /// Mirrors CalcCanSelectItem and is false while open-price conflicts exist.
        /// </summary>
        public bool CanSelectItem => (bool)GetValue(CanSelectItemProperty);

        /// <summary>
        /// Mirrors the conditions of CalcCanOrderTable, including the fiscalization check.
        /// </summary>
        public bool CanOrderTable => (bool)GetValue(CanOrderTableProperty);

        public bool HaveNotDeletedProducts => (bool)GetValue(HaveNotDeletedProductsProperty); 

        public bool HavePrintedDeletedProducts => (bool)GetValue(HavePrintedDeletedProductsProperty);

        public bool HaveOnlyPrintedDeletedProducts => (bool)GetValue(HaveOnlyPrintedDeletedProductsProperty);

        public bool HaveCookingCompletedProducts => (bool)GetValue(HaveCookingCompletedProductsProperty);

        public bool IsBanquetOrder => (bool)GetValue(IsBanquetOrderProperty);

        public bool IsReserveOrder => (bool) GetValue(IsReserveOrderProperty);

        public bool IsReserveOrderOrCanConvertToReserveOrder => (bool)GetValue(IsReserveOrderOrCanConvertToReserveOrderProperty);

        public bool IsEInvoiceOrganizationSelected => (bool) GetValue(IsEInvoiceOrganizationSelectedProperty);

        /// <summary>
        /// IsTopCookingPriority is publicly settable, like PriceCategory and SelectedItem.
        /// </summary>
        public bool IsTopCookingPriority
        {
            get { return (bool) GetValue(IsTopCookingPriorityProperty); }
            set { SetValue(IsTopCookingPriorityProperty, value); }
        }

        public int PositionInWaiterOrders
        {
            get { return (int) GetValue(PositionInWaiterOrdersProperty); }
            private set { SetValue(PositionInWaiterOrdersPropertyKey, value); }
        }

        public int InitialGuestCount
        {
            get { return (int) GetValue(InitialGuestCountProperty); }
            private set { SetValue(InitialGuestCountPropertyKey, value); }
        }

        /// <summary>
        /// Public setter. The single-selection button calculations read SelectedItem, or helpers
        /// derived from it, to decide visibility.
        /// </summary>
        public IOrderItemModel SelectedItem
        {
            get { return (IOrderItemModel) GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public IOrderItemGuestModel CurrentGuest => (IOrderItemGuestModel)GetValue(CurrentGuestProperty);

        public int CurrentCourse => (int)GetValue(CurrentCourseProperty);

        /// <summary>
        /// The open-price calculation tests and casts this value, and passes it to
        /// CalculateContainsInCombo.
        /// </summary>
        public IOrderItemWithChildrenModelBase CurrentProduct => (IOrderItemWithChildrenModelBase)GetValue(CurrentProductProperty);

        public IOrderItemCompoundModel CurrentCompound => (IOrderItemCompoundModel)GetValue(CurrentCompoundProperty);

        /// <summary>
        /// For non-combo selections, the size button is visible exactly when this value is non-null
        /// in editable single selection.
        /// </summary>
        public IProductSize CurrentProductSize => (IProductSize)GetValue(CurrentProductSizeProperty);

        public TableServiceState State => (TableServiceState)GetValue(StateProperty);

        /// <summary>
        /// The button calculations branch on Mode: ReadOnly, SingleSelection and MultipleSelection
        /// each lead to different results.
        /// </summary>
        public OrderEditMode Mode
        {
            get { return (OrderEditMode) GetValue(ModeProperty); }
            private set { SetValue(ModePropertyKey, value); }
        }

        public decimal Sum => (decimal)GetValue(SumProperty);

        /// <summary>
        /// TotalSum is compared with PrepaySum for the full-prepay check, and it is set only inside
        /// this class.
        /// </summary>
        public decimal TotalSum
        {
            get { return (decimal) GetValue(TotalSumProperty); }
            private set { SetValue(TotalSumPropertyKey, value); }
        }

        public decimal TotalVatSum
        {
            get { return (decimal)GetValue(TotalVatSumProperty); }
            private set { SetValue(TotalVatSumPropertyKey, value); }
        }

        public IClientCardBindingModel ClientCardBinding
        {
            get { return (IClientCardBindingModel) GetValue(ClientCardBindingProperty); }
            private set { SetValue(ClientCardBindingPropertyKey, value); }
        }

        public string ProductListStringView
        {
            get { return (string) GetValue(ProductListStringViewProperty); }
            private set { SetValue(ProductListStringViewPropertyKey, value); }
        }

        public IWaiterModel Waiter
        {
            get { return (IWaiterModel) GetValue(WaiterProperty); }
            private set { SetValue(WaiterPropertyKey, value); }
        }

        public ITableModel FirstTable => (ITableModel)GetValue(FirstTableProperty);

        /// <summary>
        /// A null Section hides the course button regardless of mode or selection.
        /// </summary>
        public ISectionModel Section
        {
            get { return (ISectionModel) GetValue(SectionProperty); }
            private set { SetValue(SectionPropertyKey, value); }
        }

        public DateTime OpenTime
        {
            get { return (DateTime) GetValue(OpenTimeProperty); }
            private set { SetValue(OpenTimePropertyKey, value); }
        }

        public IOrderItemTimePayServiceModel StartedTimePayService => (IOrderItemTimePayServiceModel)GetValue(StartedTimePayServiceProperty);

        /// <summary>
        /// Nullable, so the getter may return null, and callers must handle a missing precheque
        /// time.
        /// </summary>
        public DateTime? PrechequeTime
        {
            get { return (DateTime?) GetValue(PrechequeTimeProperty); }
            private set { SetValue(PrechequeTimePropertyKey, value); }
        }

        #endregion
    }
}
