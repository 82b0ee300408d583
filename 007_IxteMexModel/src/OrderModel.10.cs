/*
 * Declares the order model's dependency properties and, in the static constructor, ties each
 * derived one to the calculation that produces it and to the object paths whose changes trigger
 * it. Read-only values come in pairs: an internal key that holds the right to set the value, and
 * the DependencyProperty that bindings and other rules read. The static constructor builds paths
 * into the order's item collections, its current selection and the global settings reached through
 * ModelFactory. It then registers one rule per derived value on the shared Tracker. Many rules
 * read other derived values, so one change can ripple along a chain such as PrepaySum to HasPrepay
 * to CanDelete.
 */
using IxteMex.Common.eInvoice;
using IxteMex.Model.Data.Visits;
using IxteMex.Model.Sections;
using Brarovo.Framework;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;
using IxteMex.Common.Data;
using IxteMex.Common.Filter;
using IxteMex.Common.RestaurantSetupManager.Modifications;
using IxteMex.Common.TimerCook;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.BusinessLogic.OrderTransactions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Common.WaiterCalls;
using IxteMex.Common.WaiterCallSettingsManagement;
using IxteMex.Model.Data.EntityInterfaces;
using IxteMex.Model.Data.EntityProxies;
using IxteMex.Model.Data.Util;
using IxteMex.Model.Mobile;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.DependencyTracking;
using Brarovo.CashServer.Services.Data.Assortment;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PackOrders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.ServicePrice;
using Brarovo.CashServer.Services.Data.StopLists;
using Brarovo.CashServer.Services.Data.TabletBindingTask;
using Brarovo.CashServer.Services.RkeeperIntegration;
using Brarovo.Common.Components;
using Brarovo.Common.Ui;
using IxteMex.Common.Devices.ShoppingCheck;
using IxteMex.Model.Data.ModelProjectorTargets;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalDiscounts;
using IxteMex.Model.Data.Brd;
using IxteMex.Common.StopListConfig;
using Brarovo.Framework.Common.Calculation;
using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.Common.MetaInfo;
using System.Reactive;

namespace IxteMex.Model
{
    sealed partial class OrderModel : DisposableModelBase<OrderModel>, ILockableWithDependents, IOrderModel, ILockable, IEntity, IWithId<Guid>, IOrderInfoModel
    {
        /// <summary>
        /// One tracker serves every OrderModel instance. It only holds the rules; the static
        /// constructor adds one rule per derived property, made of a calculation and the paths that
        /// should cause it to run again.
        /// </summary>
        private static readonly DependenciesTracker<OrderModel> Tracker = new DependenciesTracker<OrderModel>();

        /// <summary>
        /// Plain Register yields a settable property, unlike the RegisterReadOnly pairs below.
        /// PriceCategoryChanged_UpdateCache is passed as the callback for value changes.
        /// </summary>
        internal static readonly DependencyProperty PriceCategoryProperty = Register<IPriceCategoryModel>(o => o.PriceCategory, PriceCategoryChanged_UpdateCache);

        /// <summary>
        /// Static field initializers run in textual order, so each key must stay above the line
        /// that reads its DependencyProperty. If the two lines were swapped, the second would
        /// dereference a null key and type initialization would fail.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey DefaultPriceCategoryPropertyKey = RegisterReadOnly<IPriceCategoryModel>(o => o.DefaultPriceCategory, DefaultPriceCategoryChanged_UpdateCache);
        internal static readonly DependencyProperty DefaultPriceCategoryProperty = DefaultPriceCategoryPropertyKey.DependencyProperty;

        /// <summary>
        /// Read by the HasPrepay rule, which uses a strict greater-than-zero test, so a prepaid sum
        /// of 0 or below counts as no prepayment.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey PrepaySumPropertyKey = RegisterReadOnly(o => o.PrepaySum, 0.0m);
        internal static readonly DependencyProperty PrepaySumProperty = PrepaySumPropertyKey.DependencyProperty;

        /// <summary>
        /// The CanDelete rule requires this to be false, so a donated order can never be deleted.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey IsDonatedPropertyKey = RegisterReadOnly(o => o.IsDonated, false);
        internal static readonly DependencyProperty IsDonatedProperty = IsDonatedPropertyKey.DependencyProperty;

        /// <summary>
        /// Feeds three rules: CanPrint and ShowPrintButton both go false while this is true, and
        /// CanPay lists it as a trigger.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey IsBillPropertyKey = RegisterReadOnly(o => o.IsBill, false);
        internal static readonly DependencyProperty IsBillProperty = IsBillPropertyKey.DependencyProperty;

        /// <summary>
        /// This property has no rule of its own here, yet it gates many others: CanSplit,
        /// CanAddGuest, the selection-amount and copy rules and most of the button visibility rules
        /// list it as a trigger.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey IsEditablePropertyKey = RegisterReadOnly(o => o.IsEditable, false);
        internal static readonly DependencyProperty IsEditableProperty = IsEditablePropertyKey.DependencyProperty;

        /// <summary>
        /// Computed by CalcIsFullSumPrepaid and refreshed when HasPrepay, TotalSum or PrepaySum
        /// changes.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey IsFullSumPrepaidPropertyKey = RegisterReadOnly(o => o.IsFullSumPrepaid, false);
        internal static readonly DependencyProperty IsFullSumPrepaidProperty = IsFullSumPrepaidPropertyKey.DependencyProperty;

        /// <summary>
        /// The count test uses ProductsWithCompounds, which includes deleted items, so an order
        /// whose only items are deleted still passes it.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CanBillPropertyKey = RegisterReadOnly(o => o.CanBill, false);
        internal static readonly DependencyProperty CanBillProperty = CanBillPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey CanCancelBillPropertyKey = RegisterReadOnly(o => o.CanCancelBill, false);
        internal static readonly DependencyProperty CanCancelBillProperty = CanCancelBillPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey ShowRePrintButtonPropertyKey = RegisterReadOnly(o => o.ShowRePrintButton, false);
        internal static readonly DependencyProperty ShowRePrintButtonProperty = ShowRePrintButtonPropertyKey.DependencyProperty;

        /// <summary>
        /// Refreshed by group settings, waiter-station mode, item Deleted flags, IsBill, the
        /// section's pay-without-precheque flag and the main-terminal fiscalization setting. The
        /// result itself comes from CalculateCanPay.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CanPayPropertyKey = RegisterReadOnly(o => o.CanPay, false);
        internal static readonly DependencyProperty CanPayProperty = CanPayPropertyKey.DependencyProperty;

        /// <summary>
        /// Uses almost the same triggers as CanPay, but not IsBill or the section flag; open-price
        /// conflicts are listed instead.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CanPrepayPropertyKey = RegisterReadOnly(o => o.CanPrepay, false);
        internal static readonly DependencyProperty CanPrepayProperty = CanPrepayPropertyKey.DependencyProperty;

        /// <summary>
        /// CanSplit listens to amount, state, combo and Deleted changes on items as well as
        /// selection and mode, because CalculateCanSplit evaluates the selection against those item
        /// properties.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CanSplitPropertyKey = RegisterReadOnly(o => o.CanSplit, false);
        internal static readonly DependencyProperty CanSplitProperty = CanSplitPropertyKey.DependencyProperty;

        /// <summary>
        /// It is one of five properties here registered with true; CanSelectItem, CanOrderTable,
        /// AreTaxesIncluded and DisplayGuests are the others.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CanMovePropertyKey = RegisterReadOnly(o => o.CanMove, true);
        internal static readonly DependencyProperty CanMoveProperty = CanMovePropertyKey.DependencyProperty;

        /// <summary>
        /// Derived from item states, HasPrepay and IsDonated; the rule in the static constructor
        /// lists the exact conditions.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CanDeletePropertyKey = RegisterReadOnly(o => o.CanDelete, false);
        internal static readonly DependencyProperty CanDeleteProperty = CanDeletePropertyKey.DependencyProperty;

        /// <summary>
        /// Capped by guest count; see the CanAddGuest rule for the limit of 50.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CanAddGuestPropertyKey = RegisterReadOnly(o => o.CanAddGuest, false);
        internal static readonly DependencyProperty CanAddGuestProperty = CanAddGuestPropertyKey.DependencyProperty;

        /// <summary>
        /// Narrows CanAddGuest further by DisplayGuests, so a view that hides guests never offers
        /// adding one.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CanAddGuestFromViewPropertyKey = RegisterReadOnly(o => o.CanAddGuestFromView, false);
        internal static readonly DependencyProperty CanAddGuestFromViewProperty = CanAddGuestFromViewPropertyKey.DependencyProperty;

        /// <summary>
        /// CanPrint also calls CalcIsExitNoPrintActive directly inside its rule rather than reading
        /// IsExitNoPrintActive.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CanPrintPropertyKey = RegisterReadOnly(o => o.CanPrint, false);
        internal static readonly DependencyProperty CanPrintProperty = CanPrintPropertyKey.DependencyProperty;

        /// <summary>
        /// Along with the next three pairs, these enable selection commands. Their rules read the
        /// CanAddOne, CanRemoveOne and CanDelete flags of every item in ItemsInMultipleSelection.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CanDeleteSelectionPropertyKey = RegisterReadOnly(o => o.CanDeleteSelection, false);
        internal static readonly DependencyProperty CanDeleteSelectionProperty = CanDeleteSelectionPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey CanCopySelectedItemsPropertyKey = RegisterReadOnly(o => o.CanCopySelectedItems, false);
        internal static readonly DependencyProperty CanCopySelectedItemsProperty = CanCopySelectedItemsPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey CanIncreaseSelectionAmountPropertyKey = RegisterReadOnly(o => o.CanIncreaseSelectionAmount, false);
        internal static readonly DependencyProperty CanIncreaseSelectionAmountProperty = CanIncreaseSelectionAmountPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey CanDecreaseSelectionAmountPropertyKey = RegisterReadOnly(o => o.CanDecreaseSelectionAmount, false);
        internal static readonly DependencyProperty CanDecreaseSelectionAmountProperty = CanDecreaseSelectionAmountPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey CanChangeAmountPropertyKey = RegisterReadOnly(o => o.CanChangeAmount, false);
        internal static readonly DependencyProperty CanChangeAmountProperty = CanChangeAmountPropertyKey.DependencyProperty;

        /// <summary>
        /// This pair and CanOrderTable are recomputed only when the Products collection itself is
        /// replaced or notifies, not on item property changes.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CanSelectItemPropertyKey = RegisterReadOnly(o => o.CanSelectItem, true);
        internal static readonly DependencyProperty CanSelectItemProperty = CanSelectItemPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey CanOrderTablePropertyKey = RegisterReadOnly(o => o.CanOrderTable, true);
        internal static readonly DependencyProperty CanOrderTableProperty = CanOrderTablePropertyKey.DependencyProperty;

        /// <summary>
        /// True as soon as NotDeletedProductsWithCompounds holds at least one item.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey HaveNotDeletedProductsPropertyKey = RegisterReadOnly(o => o.HaveNotDeletedProducts, false);
        internal static readonly DependencyProperty HaveNotDeletedProductsProperty = HaveNotDeletedProductsPropertyKey.DependencyProperty;

        /// <summary>
        /// Despite the wording, the rule checks only the Deleted flag, across
        /// ProductsWithCompounds. For three items with one deleted, HavePrinted is true and
        /// HaveOnly is false; if all three are deleted, both are true; for an empty list, both are
        /// false.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey HavePrintedDeletedProductsPropertyKey = RegisterReadOnly(o => o.HavePrintedDeletedProducts, false);
        internal static readonly DependencyProperty HavePrintedDeletedProductsProperty = HavePrintedDeletedProductsPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey HaveOnlyPrintedDeletedProductsPropertyKey = RegisterReadOnly(o => o.HaveOnlyPrintedDeletedProducts, false);
        internal static readonly DependencyProperty HaveOnlyPrintedDeletedProductsProperty = HaveOnlyPrintedDeletedProductsPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey HaveCookingCompletedProductsPropertyKey = RegisterReadOnly(o => o.HaveCookingCompletedProducts, false);
        internal static readonly DependencyProperty HaveCookingCompletedProductsProperty = HaveCookingCompletedProductsPropertyKey.DependencyProperty;

        /// <summary>
        /// The banquet, reserve and reserve-or-convertible flags all hang off ReserveId; the third
        /// also watches item states.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey IsBanquetOrderPropertyKey = RegisterReadOnly(o => o.IsBanquetOrder, false);
        internal static readonly DependencyProperty IsBanquetOrderProperty = IsBanquetOrderPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey IsReserveOrderPropertyKey = RegisterReadOnly(o => o.IsReserveOrder, false);
        internal static readonly DependencyProperty IsReserveOrderProperty = IsReserveOrderPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey IsReserveOrderOrCanConvertToReserveOrderPropertyKey = RegisterReadOnly(o => o.IsReserveOrderOrCanConvertToReserveOrder, false);
        internal static readonly DependencyProperty IsReserveOrderOrCanConvertToReserveOrderProperty = IsReserveOrderOrCanConvertToReserveOrderPropertyKey.DependencyProperty;

        /// <summary>
        /// True only when BaseOrder exists and its EInvoiceOrganizationId is non-empty; a null
        /// BaseOrder falls back to Guid.Empty and yields false.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey IsEInvoiceOrganizationSelectedPropertyKey = RegisterReadOnly(o => o.IsEInvoiceOrganizationSelected, false);
        internal static readonly DependencyProperty IsEInvoiceOrganizationSelectedProperty = IsEInvoiceOrganizationSelectedPropertyKey.DependencyProperty;

        /// <summary>
        /// A plain settable flag with no derived rule here.
        /// </summary>
        internal static readonly DependencyProperty IsTopCookingPriorityProperty = Register(o => o.IsTopCookingPriority, false);

        internal static readonly ReadOnlyDependencyPropertyKey PositionInWaiterOrdersPropertyKey = RegisterReadOnly(o => o.PositionInWaiterOrders, 0);
        internal static readonly DependencyProperty PositionInWaiterOrdersProperty = PositionInWaiterOrdersPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey InitialGuestCountPropertyKey = RegisterReadOnly(o => o.InitialGuestCount, 0);
        internal static readonly DependencyProperty InitialGuestCountProperty = InitialGuestCountPropertyKey.DependencyProperty;

        /// <summary>
        /// Settable, with a do-nothing change callback and OnSelectedItemCoerce as the final
        /// callback, so an assigned item can be adjusted before it is stored. It is the main
        /// trigger for the Current* values and many button rules.
        /// </summary>
        internal static readonly DependencyProperty SelectedItemProperty = Register(o => o.SelectedItem, (IOrderItemModel)null, (o, _) => { }, OnSelectedItemCoerce);

        internal static readonly ReadOnlyDependencyPropertyKey CurrentGuestPropertyKey = RegisterReadOnly(o => o.CurrentGuest);
        internal static readonly DependencyProperty CurrentGuestProperty = CurrentGuestPropertyKey.DependencyProperty;

        /// <summary>
        /// Starts at 1, which matches what the CurrentCourse rule returns whenever nothing is
        /// selected or course view is off.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CurrentCoursePropertyKey = RegisterReadOnly(o => o.CurrentCourse, 1);
        internal static readonly DependencyProperty CurrentCourseProperty = CurrentCoursePropertyKey.DependencyProperty;

        /// <summary>
        /// CurrentProduct and CurrentCompound are both recomputed from SelectedItem alone. Paths
        /// such as currentProductStatePath follow whichever item they currently point to.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey CurrentProductPropertyKey = RegisterReadOnly(o => o.CurrentProduct);
        internal static readonly DependencyProperty CurrentProductProperty = CurrentProductPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey CurrentCompoundPropertyKey = RegisterReadOnly(o => o.CurrentCompound);
        internal static readonly DependencyProperty CurrentCompoundProperty = CurrentCompoundPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey CurrentProductSizePropertyKey = RegisterReadOnly(o => o.CurrentProductSize);
        internal static readonly DependencyProperty CurrentProductSizeProperty = CurrentProductSizePropertyKey.DependencyProperty;

        /// <summary>
        /// Starts as New and is then computed by CalculateState from item states, compound states,
        /// Deleted flags and PrechequeTime.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey StatePropertyKey = RegisterReadOnly(o => o.State, TableServiceState.New);
        internal static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;

        /// <summary>
        /// Has no rule here. Several rules compare it with OrderEditMode.SingleSelection.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey ModePropertyKey = RegisterReadOnly(o => o.Mode);
        internal static readonly DependencyProperty ModeProperty = ModePropertyKey.DependencyProperty;

        /// <summary>
        /// Besides the rule below, SumChanged_UpdateCache is passed as a callback for changes.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey SumPropertyKey = RegisterReadOnly(o => o.Sum, 0.0m, SumChanged_UpdateCache);
        internal static readonly DependencyProperty SumProperty = SumPropertyKey.DependencyProperty;

        /// <summary>
        /// TotalSum has no rule of its own here. It is one input to IsFullSumPrepaid.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey TotalSumPropertyKey = RegisterReadOnly(o => o.TotalSum, 0.0m);
        internal static readonly DependencyProperty TotalSumProperty = TotalSumPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey TotalVatSumPropertyKey = RegisterReadOnly(o => o.TotalVatSum, 0.0m);
        internal static readonly DependencyProperty TotalVatSumProperty = TotalVatSumPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey ClientCardBindingPropertyKey = RegisterReadOnly(o => o.ClientCardBinding);
        internal static readonly DependencyProperty ClientCardBindingProperty = ClientCardBindingPropertyKey.DependencyProperty;

        /// <summary>
        /// Registered with an empty string rather than null.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey ProductListStringViewPropertyKey = RegisterReadOnly(o => o.ProductListStringView, string.Empty);
        internal static readonly DependencyProperty ProductListStringViewProperty = ProductListStringViewPropertyKey.DependencyProperty;

        /// <summary>
        /// HasRealWaiter is true whenever this differs from ModelFactory.NullWaiter, the
        /// placeholder used when no waiter is assigned.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey WaiterPropertyKey = RegisterReadOnly(o => o.Waiter);
        internal static readonly DependencyProperty WaiterProperty = WaiterPropertyKey.DependencyProperty;

        /// <summary>
        /// Holds the first entry of the tables list, or null when the list is empty.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey FirstTablePropertyKey = RegisterReadOnly(o => o.FirstTable);
        internal static readonly DependencyProperty FirstTableProperty = FirstTablePropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey SectionPropertyKey = RegisterReadOnly(o => o.Section);
        internal static readonly DependencyProperty SectionProperty = SectionPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey OpenTimePropertyKey = RegisterReadOnly(o => o.OpenTime);
        internal static readonly DependencyProperty OpenTimeProperty = OpenTimePropertyKey.DependencyProperty;

        /// <summary>
        /// The rule uses SingleOrDefault. At most one not-deleted time-pay service may be started
        /// and in a state other than PrintedNotCooking or Served; a second match would make the
        /// LINQ call throw InvalidOperationException.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey StartedTimePayServicePropertyKey = RegisterReadOnly(o => o.StartedTimePayService, null);
        internal static readonly DependencyProperty StartedTimePayServiceProperty = StartedTimePayServicePropertyKey.DependencyProperty;

        /// <summary>
        /// A change in PrechequeTime is one of the triggers for State.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey PrechequeTimePropertyKey = RegisterReadOnly(o => o.PrechequeTime, default(DateTime?));
        internal static readonly DependencyProperty PrechequeTimeProperty = PrechequeTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Derived by CalculateLastPrintTimeProperty from the cooking start times of not-deleted
        /// items and compounds.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey LastPrintTimePropertyKey = RegisterReadOnly(o => o.LastPrintTime, default(DateTime?));
        internal static readonly DependencyProperty LastPrintTimeProperty = LastPrintTimePropertyKey.DependencyProperty;

        /// <summary>
        /// ReserveId drives the IsBanquetOrder, IsReserveOrder and
        /// IsReserveOrderOrCanConvertToReserveOrder rules.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey ReserveIdPropertyKey = RegisterReadOnly(o => o.ReserveId);
        internal static readonly DependencyProperty ReserveIdProperty = ReserveIdPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey HasRealWaiterPropertyKey = RegisterReadOnly(o => o.HasRealWaiter, false);
        internal static readonly DependencyProperty HasRealWaiterProperty = HasRealWaiterPropertyKey.DependencyProperty;

        /// <summary>
        /// This and IsCourseViewMode are settable view switches, each with its own change callback.
        /// IsCourseViewMode also feeds CurrentGuest and CurrentCourse.
        /// </summary>
        internal static readonly DependencyProperty ShowOnlyNotDeletedNotDeliveredOrPrechequedItemsProperty = Register(
            o => o.ShowOnlyNotDeletedNotDeliveredOrPrechequedItems,
            false,
            ShowOnlyNotDeletedNotDeliveredOrPrechequedItemsChanged_UpdateCache);

        internal static readonly DependencyProperty IsCourseViewModeProperty = Register(
            o => o.IsCourseViewMode,
            false,
            IsCourseViewModeChanged_UpdateCache);

        /// <summary>
        /// Derived from PrepaySum; it then feeds CanDelete and IsFullSumPrepaid.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey HasPrepayPropertyKey = RegisterReadOnly(o => o.HasPrepay, false);
        internal static readonly DependencyProperty HasPrepayProperty = HasPrepayPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey IsCopyOfStornedPropertyKey = RegisterReadOnly(o => o.IsCopyOfStorned, false);
        internal static readonly DependencyProperty IsCopyOfStornedProperty = IsCopyOfStornedPropertyKey.DependencyProperty;

        /// <summary>
        /// Settable and not recomputed by any rule here.
        /// </summary>
        internal static readonly DependencyProperty ShowStopListButtonProperty = Register(o => o.ShowStopListButton, false);

        /// <summary>
        /// Shown whenever HaveOnlyPrintedDeletedProducts is false, so an empty order shows it too,
        /// because that flag is false for an empty list.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey ShowPrechequeButtonPropertyKey = RegisterReadOnly(o => o.ShowPrechequeButton, false);
        internal static readonly DependencyProperty ShowPrechequeButtonProperty = ShowPrechequeButtonPropertyKey.DependencyProperty;

        /// <summary>
        /// Simply the negation of IsBill.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey ShowPrintButtonPropertyKey = RegisterReadOnly(o => o.ShowPrintButton, false);
        internal static readonly DependencyProperty ShowPrintButtonProperty = ShowPrintButtonPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey ShowCourseButtonsPropertyKey = RegisterReadOnly(o => o.ShowCourseButtons, false);
        internal static readonly DependencyProperty ShowCourseButtonsProperty = ShowCourseButtonsPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey ShowEditProductCommentButtonPropertyKey = RegisterReadOnly(o => o.ShowEditProductCommentButton, false);
        internal static readonly DependencyProperty ShowEditProductCommentButtonProperty = ShowEditProductCommentButtonPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey ShowEditProductOpenPriceButtonPropertyKey = RegisterReadOnly(o => o.ShowEditProductOpenPriceButton, false);
        internal static readonly DependencyProperty ShowEditProductOpenPriceButtonProperty = ShowEditProductOpenPriceButtonPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey ShowChangePriceListDocumentButtonPropertyKey = RegisterReadOnly(o => o.ShowChangePriceListDocumentButton, false);
        internal static readonly DependencyProperty ShowChangePriceListDocumentButtonProperty = ShowChangePriceListDocumentButtonPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey ShowSelectAdditionalInactivePriceListDocumentButtonPropertyKey = RegisterReadOnly(o => o.ShowSelectAdditionalInactivePriceListDocumentButton, false);
        internal static readonly DependencyProperty ShowSelectAdditionalInactivePriceListDocumentButtonProperty = ShowSelectAdditionalInactivePriceListDocumentButtonPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey ShowSelectSizeButtonPropertyKey = RegisterReadOnly(o => o.ShowSelectSizeButton, false);
        internal static readonly DependencyProperty ShowSelectSizeButtonProperty = ShowSelectSizeButtonPropertyKey.DependencyProperty;

        /// <summary>
        /// The percent pair and IsAverageIncrease are registered without an explicit value.
        /// IsAverageIncrease is later derived from AverageIncreasePercent being above zero.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey AverageDiscountPercentPropertyKey = RegisterReadOnly(o => o.AverageDiscountPercent);
        internal static readonly DependencyProperty AverageDiscountPercentProperty = AverageDiscountPercentPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey AverageIncreasePercentPropertyKey = RegisterReadOnly(o => o.AverageIncreasePercent);
        internal static readonly DependencyProperty AverageIncreasePercentProperty = AverageIncreasePercentPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey IsAverageIncreasePropertyKey = RegisterReadOnly(o => o.IsAverageIncrease);
        internal static readonly DependencyProperty IsAverageIncreaseProperty = IsAverageIncreasePropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey AreTaxesIncludedPropertyKey = RegisterReadOnly(o => o.AreTaxesIncluded, true);
        internal static readonly DependencyProperty AreTaxesIncludedProperty = AreTaxesIncludedPropertyKey.DependencyProperty;

        /// <summary>
        /// The Mix and ScanMark visibility and enablement flags each have their own Calculate
        /// method. They share the group-settings routine, section, mode and current-product-state
        /// triggers.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey IsMixButtonVisiblePropertyKey = RegisterReadOnly(o => o.IsMixButtonVisible, false);
        internal static readonly DependencyProperty IsMixButtonVisibleProperty = IsMixButtonVisiblePropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey IsMixButtonEnabledPropertyKey = RegisterReadOnly(o => o.IsMixButtonEnabled, false);
        internal static readonly DependencyProperty IsMixButtonEnabledProperty = IsMixButtonEnabledPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey IsScanMarkButtonEnabledPropertyKey = RegisterReadOnly(o => o.IsScanMarkButtonEnabled, false);
        internal static readonly DependencyProperty IsScanMarkButtonEnabledProperty = IsScanMarkButtonEnabledPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey IsScanMarkButtonVisiblePropertyKey = RegisterReadOnly(o => o.IsScanMarkButtonVisible, false);
        internal static readonly DependencyProperty IsScanMarkButtonVisibleProperty = IsScanMarkButtonVisiblePropertyKey.DependencyProperty;

        /// <summary>
        /// Settable with a change callback. CanAddGuestFromView reads it, so hiding guests also
        /// disables adding one from the view.
        /// </summary>
        internal static readonly DependencyProperty DisplayGuestsProperty = Register(o => o.DisplayGuests, true, DisplayGuestsChanged_UpdateCache);

        internal static readonly ReadOnlyDependencyPropertyKey OrderTypePropertyKey = RegisterReadOnly(o => o.OrderType);
        internal static readonly DependencyProperty OrderTypeProperty = OrderTypePropertyKey.DependencyProperty;

        /// <summary>
        /// These price-list fields use plain Register and no rule here sets them.
        /// </summary>
        internal static readonly DependencyProperty ActivePriceListDocumentsNameProperty = Register(o => o.ActivePriceListDocumentsName);

        internal static readonly DependencyProperty SelectedPriceListDocumentByScheduleProperty = Register(o => o.SelectedPriceListDocumentBySchedule);

        internal static readonly DependencyProperty UseBasePriceListDocumentProperty = Register(o => o.UseBasePriceListDocument);

        internal static readonly ReadOnlyDependencyPropertyKey ShowUnsealTareButtonPropertyKey = RegisterReadOnly(o => o.ShowUnsealTareButton, false);
        internal static readonly DependencyProperty ShowUnsealTareButtonProperty = ShowUnsealTareButtonPropertyKey.DependencyProperty;

        internal static readonly DependencyProperty HasActivePriceListDocumentsByScheduleProperty = Register(o => o.HasActivePriceListDocumentsBySchedule);

        /// <summary>
        /// Read-only like the others, but no rule in the static constructor computes it.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey IsUpdatingPropertyKey = RegisterReadOnly(o => o.IsUpdating, false);
        internal static readonly DependencyProperty IsUpdatingProperty = IsUpdatingPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey ShowEditCompoundItemButtonPropertyKey = RegisterReadOnly(o => o.ShowEditCompoundItemButton, false);
        internal static readonly DependencyProperty ShowEditCompoundItemButtonProperty = ShowEditCompoundItemButtonPropertyKey.DependencyProperty;

        /// <summary>
        /// Other rules list ShowEditCombo as a trigger: ShowSelectSizeButton,
        /// ShowEditCompoundItemButton and IsMixButtonVisible are recalculated when it changes.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey ShowEditComboButtonPropertyKey = RegisterReadOnly(o => o.ShowEditComboButton, false);
        internal static readonly DependencyProperty ShowEditComboButtonProperty = ShowEditComboButtonPropertyKey.DependencyProperty;

        /// <summary>
        /// Computed by CalculateAllItemsSelected from the multiple-selection flag and state of each
        /// not-deleted item, and from Mode.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey AllItemsSelectedPropertyKey = RegisterReadOnly(o => o.AllItemsSelected, false);
        internal static readonly DependencyProperty AllItemsSelectedProperty = AllItemsSelectedPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey CustomerBindedPropertyKey = RegisterReadOnly(o => o.CustomerBinded, false);
        internal static readonly DependencyProperty CustomerBindedProperty = CustomerBindedPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey TabNamePropertyKey = RegisterReadOnly(o => o.TabName);
        internal static readonly DependencyProperty TabNameProperty = TabNamePropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey ExternalNumberPropertyKey = RegisterReadOnly(o => o.ExternalNumber);
        internal static readonly DependencyProperty ExternalNumberProperty = ExternalNumberPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey SourceKeyPropertyKey = RegisterReadOnly(o => o.SourceKey);
        internal static readonly DependencyProperty SourceKeyProperty = SourceKeyPropertyKey.DependencyProperty;

        /// <summary>
        /// Compares the order's table ids with the default table set in group settings.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey IsOnDefaultTablePropertyKey = RegisterReadOnly(o => o.IsOnDefaultTable);
        internal static readonly DependencyProperty IsOnDefaultTableProperty = IsOnDefaultTablePropertyKey.DependencyProperty;

        /// <summary>
        /// This flag, IsEInvoiceOrganizationSelected, IsExitNoPrintActive and ShowExitNoPrintButton
        /// each list only their own property as the trigger in their rules.
        /// </summary>
        internal static readonly ReadOnlyDependencyPropertyKey ShowEInvoiceOrganizationDetailsButtonPropertyKey = RegisterReadOnly(o => o.ShowEInvoiceOrganizationDetailsButton, false);
        internal static readonly DependencyProperty ShowEInvoiceOrganizationDetailsButtonProperty = ShowEInvoiceOrganizationDetailsButtonPropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey IsExitNoPrintActivePropertyKey = RegisterReadOnly(o => o.IsExitNoPrintActive, false);
        internal static readonly DependencyProperty IsExitNoPrintActiveProperty = IsExitNoPrintActivePropertyKey.DependencyProperty;

        internal static readonly ReadOnlyDependencyPropertyKey ShowExitNoPrintButtonPropertyKey = RegisterReadOnly(o => o.ShowExitNoPrintButton, false);
        internal static readonly DependencyProperty ShowExitNoPrintButtonProperty = ShowExitNoPrintButtonPropertyKey.DependencyProperty;

        /// <summary>
        /// Runs once per type, after every static field initializer above, so all keys and
        /// properties it references already exist when the rules are registered.
        /// </summary>
        static OrderModel()
        {
            // Root paths to the three item collections. Combine appends a property step, so the
            // derived paths reach a property on each item of a collection.
            ObjectPath.LinearPath productsNotifier = ObjectPath.Create((OrderModel o) => o.Products),
                productsWithCompoundsNotifier = ObjectPath.Create((OrderModel o) => o.ProductsWithCompounds),
                productsWithOpenPriceConflictNotifier = ObjectPath.Create((OrderModel o) => o.ProductsWithOpenPriceConflict);
            // Watches the Deleted property of items in Products. The next path does the same for
            // ProductsWithCompounds.
            ObjectPath.LinearPath productsIsDeletedChangedPath = productsNotifier
                .Combine(OrderItemModel.DeletedProperty);
            ObjectPath.LinearPath productsWithCompoundsIsDeletedChangedPath = productsWithCompoundsNotifier
                .Combine(OrderItemModel.DeletedProperty);

            // Rules built on this collection ignore deleted items. Their State path serves both
            // the cooking-completed rule and StartedTimePayService.
            ObjectPath.LinearPath notDeletedProductsWithCompoundsNotifier = ObjectPath.Create((OrderModel o) => o.NotDeletedProductsWithCompounds);
            ObjectPath.LinearPath notDeletedProductsStateChangedPath = notDeletedProductsWithCompoundsNotifier
                .Combine(OrderItemWithChildrenModelBase.StateProperty);

            // Root for every rule that looks at the items currently in a multiple selection.
            ObjectPath.LinearPath multipleSelectionNotifier = ObjectPath.Create((OrderModel o) => o.ItemsInMultipleSelection);

            // The lambda parameter is ignored, so these paths start at ModelFactory's global
            // settings rather than at the order. A change there therefore reaches every order
            // model.
            ObjectPath.LinearPath groupSettingNotifier = ObjectPath.Create((OrderModel _) => ModelFactory.GroupSettings);
            ObjectPath.LinearPath cafeSetupNotifier = ObjectPath.Create((OrderModel _) => ModelFactory.CafeSetup);
            ObjectPath.LinearPath finalizationAccessChangedPath = groupSettingNotifier.Combine(GroupSettingsModel.RoutineProperty);
            ObjectPath.LinearPath waiterStationChangedPath = groupSettingNotifier.Combine(GroupSettingsModel.IsWaiterStationProperty);
            ObjectPath.LinearPath fiscalizeOnMainTerminalChangedPath = groupSettingNotifier.Combine(GroupSettingsModel.FiscalizeOnMainTerminalInsteadProperty);
            // Follows the permissions of the active session's current user; ShowUnsealTareButton
            // depends on it.
            ObjectPath.LinearPath currentUserPermissionsChangedPath = ObjectPath.Create((OrderModel _) => ModelFactory.ActiveSession.CurrentUserPermissions);
            // Built from the order's own CurrentProduct and CurrentCompound properties. Their
            // State steps follow whichever item is current, so a new selection moves the watch
            // with it.
            ObjectPath.LinearPath currentProductPath = ObjectPath.CreatePath(CurrentProductProperty);
            ObjectPath.LinearPath currentProductStatePath = currentProductPath.Combine(OrderItemWithChildrenModelBase.StateProperty);
            ObjectPath.LinearPath currentCompoundPath = ObjectPath.CreatePath(CurrentCompoundProperty);
            ObjectPath.LinearPath currentCompoundStatePath = currentCompoundPath.Combine(OrderItemCompoundModel.StateProperty);
            // The default-table path and tablesNotifier together let IsOnDefaultTable react both
            // to a settings change and to the order moving tables.
            ObjectPath.LinearPath defaultTableChangedPath = groupSettingNotifier.Combine(GroupSettingsModel.DefaultTableProperty);
            ObjectPath.LinearPath tablesNotifier = ObjectPath.Create((OrderModel o) => o.Tables);

            // Sums PriceWithChildren across not-deleted items and compounds; both price properties
            // are listed so that a price change on either kind triggers it.
            Tracker.AddDependency(SumPropertyKey,
                o => o.CalculateSum(),
                notDeletedProductsWithCompoundsNotifier.Combine(OrderItemWithChildrenModelBase.PriceWithChildrenProperty),
                notDeletedProductsWithCompoundsNotifier.Combine(OrderItemCompoundModel.PriceWithChildrenProperty));

            // IsBanquetOrder needs a non-empty ReserveId and CalculateIsReserveOrder to be false.
            // The two flags cannot both be true in one evaluation, and an empty ReserveId always
            // gives false for the banquet flag.
            Tracker.AddDependency(IsBanquetOrderPropertyKey,
                o => o.ReserveId != Guid.Empty && !o.CalculateIsReserveOrder(),
                ReserveIdProperty);
            Tracker.AddDependency(IsReserveOrderPropertyKey,
                o => o.CalculateIsReserveOrder(),
                ReserveIdProperty);
            // Item and compound states are triggers because convertibility to a reserve order is
            // judged from the items as well as ReserveId.
            Tracker.AddDependency(IsReserveOrderOrCanConvertToReserveOrderPropertyKey,
                o=>o.CalculateIsReserveOrderOrCanConvertToReserveOrder(),
                ReserveIdProperty,
                productsNotifier.Combine(OrderItemWithChildrenModelBase.StateProperty),
                productsWithCompoundsNotifier.Combine(OrderItemCompoundModel.StateProperty),
                productsWithCompoundsNotifier);
            // Cooking start times of not-deleted items are the only triggers.
            Tracker.AddDependency(LastPrintTimePropertyKey,
                o => o.CalculateLastPrintTimeProperty(),
                notDeletedProductsWithCompoundsNotifier.Combine(OrderItemWithChildrenModelBase.CookingStartTimeProperty),
                notDeletedProductsWithCompoundsNotifier.Combine(OrderItemCompoundModel.CookingStartTimeProperty));
            // Lists both the product and compound flavours of amount, state and combo, so
            // splitting re-evaluates whichever kind of line changed.
            Tracker.AddDependency(CanSplitPropertyKey,
                o=>o.CalculateCanSplit(),
                IsEditableProperty,
                ModeProperty,
                currentProductPath,
                currentCompoundPath,
                ObjectPath.Create((OrderModel o) => o.ItemsInMultipleSelection),
                productsNotifier.Combine(OrderItemWithChildrenModelBase.AmountProperty),
                productsNotifier.Combine(OrderItemWithChildrenModelBase.StateProperty),
                productsNotifier.Combine(OrderItemProductModel.ComboProperty),
                productsWithCompoundsNotifier.Combine(OrderItemCompoundModel.AmountProperty),
                productsWithCompoundsNotifier.Combine(OrderItemCompoundModel.StateProperty),
                productsWithCompoundsNotifier.Combine(OrderItemCompoundModel.ComboProperty),
                productsIsDeletedChangedPath);
            // Unlike CanSplit, it does not list IsEditable or compound paths, but it does include
            // open-price conflicts.
            Tracker.AddDependency(CanMovePropertyKey,
                o => o.CalculateCanMove(),
                ModeProperty,
                currentProductPath,
                productsWithOpenPriceConflictNotifier,
                ObjectPath.Create((OrderModel o) => o.ItemsInMultipleSelection),
                productsNotifier.Combine(OrderItemWithChildrenModelBase.AmountProperty),
                productsNotifier.Combine(OrderItemWithChildrenModelBase.StateProperty),
                productsNotifier.Combine(OrderItemProductModel.ComboProperty),
                productsIsDeletedChangedPath);
            // HaveOnlyPrintedDeletedProducts needs a non-empty list because All on an empty list
            // is true; the Count check keeps an empty order at false.
            Tracker.AddDependency(HaveOnlyPrintedDeletedProductsPropertyKey,
                o => o.ProductsWithCompounds.Count > 0 && o.ProductsWithCompounds.All(p => p.Deleted),
                productsWithCompoundsIsDeletedChangedPath);
            // Any on an empty list is already false, so the Count check here only mirrors the rule
            // above.
            Tracker.AddDependency(HavePrintedDeletedProductsPropertyKey,
                o => o.ProductsWithCompounds.Count > 0 && o.ProductsWithCompounds.Any(p => p.Deleted),
                productsWithCompoundsIsDeletedChangedPath);
            // Triggered by the collection alone, since membership is all the count depends on.
            Tracker.AddDependency(HaveNotDeletedProductsPropertyKey,
                o => o.NotDeletedProductsWithCompounds.Count > 0,
                notDeletedProductsWithCompoundsNotifier);
            // Either part suffices: at least one not-deleted product with cooking completed or at
            // least one not-deleted compound with cooking completed. An order with no compounds
            // therefore depends on its products alone.
            Tracker.AddDependency(HaveCookingCompletedProductsPropertyKey,
                o => o.NotDeletedProducts.Any(p => p.State == OrderProductState.CookingCompleted) || o.NotDeletedProductsWithCompounds.Where(i => i is IOrderItemCompoundModel).Any(p => ((IOrderItemCompoundModel)p).State == OrderProductState.CookingCompleted),
                notDeletedProductsStateChangedPath,
                notDeletedProductsWithCompoundsNotifier.Combine(OrderItemCompoundModel.StateProperty));
            // Depends only on the selected item and on open-price conflicts.
            Tracker.AddDependency(CanChangeAmountPropertyKey,
                o => o.CalculateCanChangeAmount(),
                SelectedItemProperty,
                productsWithOpenPriceConflictNotifier);
            // Increase also depends on SelectedItem, while decrease below reads only the
            // multiple-selection flags and IsEditable.
            Tracker.AddDependency(CanIncreaseSelectionAmountPropertyKey,
                o => o.CalculateCanIncreaseSelectionAmount(),
                IsEditableProperty,
                SelectedItemProperty,
                multipleSelectionNotifier.Combine(OrderItemModel.CanAddOneProperty),
                multipleSelectionNotifier.Combine(OrderItemModel.CanRemoveOneProperty));
            // Reacts to changes in the multiple-selection collection itself, not to item flags.
            Tracker.AddDependency(CanCopySelectedItemsPropertyKey,
                o => o.CalculateCanCopySelectedItems(),
                IsEditableProperty,
                SelectedItemProperty,
                multipleSelectionNotifier);
            Tracker.AddDependency(CanDecreaseSelectionAmountPropertyKey,
                o => o.CalculateCanDecreaseSelectionAmount(),
                IsEditableProperty,
                multipleSelectionNotifier.Combine(OrderItemModel.CanAddOneProperty),
                multipleSelectionNotifier.Combine(OrderItemModel.CanRemoveOneProperty));
            // Combo changes on products and compounds are triggers because
            // CalculateCanDeleteSelection reads them together with each item's CanDelete.
            Tracker.AddDependency(CanDeleteSelectionPropertyKey,
                o => o.CalculateCanDeleteSelection(),
                IsEditableProperty,
                multipleSelectionNotifier.Combine(OrderItemModel.CanDeleteProperty),
                multipleSelectionNotifier.Combine(OrderItemProductModel.ComboProperty),
                multipleSelectionNotifier.Combine(OrderItemCompoundModel.ComboProperty));
            // Allows at most 50 guests: with 49 guests on an editable order outside Reserve it is
            // true, and adding the 50th turns it false. Reserve state blocks it regardless of
            // count.
            Tracker.AddDependency(CanAddGuestPropertyKey,
                o => o.IsEditable && o.guests.Count < 50 && o.State != TableServiceState.Reserve,
                IsEditableProperty,
                ObjectPath.Create((OrderModel o)=>o.guests),
                StateProperty);
            // Both inputs are properties on this order, so either one changing refreshes it.
            Tracker.AddDependency(CanAddGuestFromViewPropertyKey,
                o => o.CanAddGuest && o.DisplayGuests,
                CanAddGuestProperty,
                DisplayGuestsProperty);
            Tracker.AddDependency(CanDeletePropertyKey,
                o =>
                {
                    // All is true on an empty sequence, so an order with no not-deleted items and
                    // no prepay or donation can be deleted. One item in any state other than
                    // PrintedNotCooking, for example CookingCompleted, blocks deletion.
                    if (o.NotDeletedProducts.All(p => p.State == OrderProductState.PrintedNotCooking)
                        && o.NotDeletedProductsWithCompounds.OfType<IOrderItemCompoundModel>().All(p => p.State == OrderProductState.PrintedNotCooking)
                        && !o.HasPrepay
                        && !o.IsDonated)
                        return true;
                    return false;
                },
                notDeletedProductsWithCompoundsNotifier.Combine(OrderItemWithChildrenModelBase.StateProperty),
                notDeletedProductsWithCompoundsNotifier.Combine(OrderItemCompoundModel.StateProperty),
                HasPrepayProperty,
                IsDonatedProperty);
            // True when there is at least one item and no open-price conflict.
            Tracker.AddDependency(CanBillPropertyKey,
                o => o.ProductsWithCompounds.Count > 0 && !o.ProductsWithOpenPriceConflict.Any(),
                productsWithCompoundsNotifier,
                productsWithOpenPriceConflictNotifier);
            Tracker.AddDependency(CurrentGuestPropertyKey,
                o =>
                {
                    // With no selection or a course row selected, course view falls back to the
                    // first guest, and First throws if guests is empty; outside course view there
                    // is then no current guest.
                    if (o.SelectedItem == null || o.SelectedItem is IOrderItemCourseModel)
                        return o.IsCourseViewMode ? o.guests.First() : null;
                    // Any other selection takes the guest that owns the selected line.
                    return o.SelectedItem.GetGuest();
                },
                ObjectPath.Create((OrderModel o) => o.guests),
                SelectedItemProperty,
                IsCourseViewModeProperty);
            // In course view, selecting an item in course 2 yields 2. Selecting a combo, guest,
            // time-pay service or service entry keeps the current value, so the last course stays
            // chosen. With course view off or no selection, the result is 1.
            Tracker.AddDependency(CurrentCoursePropertyKey,
                o => o.SelectedItem != null && o.IsCourseViewMode
                    ? !(o.SelectedItem is OrderItemComboModel) && !(o.SelectedItem is OrderItemGuestModel) && !(o.SelectedItem is OrderItemTimePayServiceModel) && !(o.SelectedItem is OrderItemTimePayServiceEntryModel)
                        ? o.SelectedItem.GetCourse()
                        : o.CurrentCourse
                    : 1,
                SelectedItemProperty,
                IsCourseViewModeProperty);
            // Both current-item values depend only on SelectedItem. GetCompound is called even
            // when SelectedItem is null.
            Tracker.AddDependency(CurrentProductPropertyKey,
                o => o.CalculateCurrentProduct(),
                SelectedItemProperty);
            Tracker.AddDependency(CurrentCompoundPropertyKey,
                o => o.SelectedItem.GetCompound(),
                SelectedItemProperty);
            // Recomputed only when Waiter changes.
            Tracker.AddDependency(HasRealWaiterPropertyKey,
                o => o.Waiter != ModelFactory.NullWaiter,
                WaiterProperty);
            Tracker.AddDependency(HasPrepayPropertyKey,
                o => o.PrepaySum > 0,
                PrepaySumProperty);
            // The section step in this path follows whichever section the order has, so switching
            // sections re-evaluates CanPay.
            Tracker.AddDependency(CanPayPropertyKey,
                o => o.CalculateCanPay(),
                finalizationAccessChangedPath,
                waiterStationChangedPath,
                productsWithCompoundsNotifier.Combine(OrderItemModel.DeletedProperty),
                IsBillProperty,
                ObjectPath.CreatePath(SectionProperty).Combine(SectionModel.PayWithoutPrechequeAllowedProperty),
                fiscalizeOnMainTerminalChangedPath);
            Tracker.AddDependency(CanPrepayPropertyKey,
                o=>o.CalculateCanPrepay(),
                finalizationAccessChangedPath,
                waiterStationChangedPath,
                productsWithOpenPriceConflictNotifier,
                productsWithCompoundsNotifier.Combine(OrderItemModel.DeletedProperty),
                fiscalizeOnMainTerminalChangedPath);
            // Deleted flags on items are included because removing an item can change the overall
            // order state.
            Tracker.AddDependency(StatePropertyKey,
                o=>o.CalculateState(),
                productsNotifier.Combine(OrderItemWithChildrenModelBase.StateProperty),
                productsWithCompoundsNotifier.Combine(OrderItemCompoundModel.StateProperty),
                productsWithCompoundsNotifier.Combine(OrderItemModel.DeletedProperty),
                PrechequeTimeProperty);
            // CanPrint requires no bill, at least one not-deleted item, no open-price conflict and
            // an inactive exit-no-print state. The last condition is computed inline and is not
            // among the listed triggers.
            Tracker.AddDependency(CanPrintPropertyKey,
                o => !o.IsBill && o.HaveNotDeletedProducts && !o.ProductsWithOpenPriceConflict.Any() && !CalcIsExitNoPrintActive(o),
                IsBillProperty,
                HaveNotDeletedProductsProperty,
                productsWithOpenPriceConflictNotifier);
            // It matches a time-pay service that is started and neither PrintedNotCooking nor
            // Served. The IsStarted path is a trigger so that starting a service updates the value
            // immediately.
            Tracker.AddDependency(StartedTimePayServicePropertyKey,
                o => o.NotDeletedProducts.OfType<IOrderItemTimePayServiceModel>().SingleOrDefault(p => p.IsStarted && p.State != OrderProductState.PrintedNotCooking && !(p.State == OrderProductState.Served)),
                notDeletedProductsStateChangedPath,
                notDeletedProductsWithCompoundsNotifier.Combine(OrderItemTimePayServiceModel.IsStartedProperty));
            // Chained on another derived flag, so it changes only after
            // HaveOnlyPrintedDeletedProducts is recomputed.
            Tracker.AddDependency(ShowPrechequeButtonPropertyKey,
                o => !o.HaveOnlyPrintedDeletedProducts,
                HaveOnlyPrintedDeletedProductsProperty);

            // Reacts to permission changes and to the cafe setup's Egais settings, both reached
            // through global paths.
            Tracker.AddDependency(ShowUnsealTareButtonPropertyKey,
                o => o.CalcShowUnsealTareButton(),
                currentUserPermissionsChangedPath,
                cafeSetupNotifier.Combine(CafeSetupModel.EgaisSettingsProperty));
            Tracker.AddDependency(ShowPrintButtonPropertyKey,
                o => !o.IsBill,
                IsBillProperty);
            Tracker.AddDependency(ShowEInvoiceOrganizationDetailsButtonPropertyKey,
                CalcShowEInvoiceOrganizationDetailsEditButton,
                ShowEInvoiceOrganizationDetailsButtonProperty);
            // The size, compound and combo edit buttons all react to ShowEditCombo, so their
            // visibility stays consistent with the combo button.
            Tracker.AddDependency(ShowSelectSizeButtonPropertyKey, CalcShowSelectSizeButton,
                IsEditableProperty,
                CurrentProductSizeProperty,
                SelectedItemProperty,
                currentProductPath,
                ShowEditComboButtonProperty);
            // Watches the states of multiple-selected items as well as the current product, so
            // course buttons update in both selection modes.
            Tracker.AddDependency(ShowCourseButtonsPropertyKey, CalcShowCourseButton,
                IsEditableProperty,
                SectionProperty,
                ModeProperty,
                currentProductStatePath,
                SelectedItemProperty,
                multipleSelectionNotifier.Combine(OrderItemWithChildrenModelBase.StateProperty));
            // The comment button needs a section with item comments enabled and single selection.
            // Because && binds tighter than ||, either clause is enough on its own: a product line
            // in PrintedNotCooking, or a current compound in PrintedNotCooking.
            Tracker.AddDependency(ShowEditProductCommentButtonPropertyKey,
                o =>
                    o.Section != null
                    && o.Section.OrderItemCommentEnabled
                    && o.Mode == OrderEditMode.SingleSelection
                    && (o.CurrentProduct is IOrderItemProductModel && o.CurrentProduct.State == OrderProductState.PrintedNotCooking || o.CurrentCompound != null && o.CurrentCompound.State == OrderProductState.PrintedNotCooking),
                SectionProperty,
                ModeProperty,
                currentProductStatePath,
                SelectedItemProperty);

            // Only editability, mode and current product state trigger it.
            Tracker.AddDependency(ShowEditProductOpenPriceButtonPropertyKey,
                CalcShowEditProductOpenPriceButton,
                IsEditableProperty,
                ModeProperty,
                currentProductStatePath);

            Tracker.AddDependency(ShowEditCompoundItemButtonPropertyKey, CalcShowCompoundButton,
                IsEditableProperty,
                ModeProperty,
                SelectedItemProperty,
                currentProductPath,
                ShowEditComboButtonProperty);
            // Also watches the ProductSize of the current product, so changing a size refreshes it
            // without a new selection.
            Tracker.AddDependency(CurrentProductSizePropertyKey, o => o.CalcCurrentProductSize(),
                ModeProperty, SelectedItemProperty, currentProductStatePath, currentProductPath.Combine(OrderItemProductModel.ProductSizeProperty));
            Tracker.AddDependency(ShowChangePriceListDocumentButtonPropertyKey,
                o =>
                {
                    // Requires editability and single selection. The selection must then be either
                    // a dish line other than a group modifier or time-pay service whose product is
                    // not Served, or a component-free compound, component or compound modifier
                    // whose compound is not Served. A null or non-compound selection makes the ?.
                    // test null, and null == true is false.
                    if (o.IsEditable && o.Mode == OrderEditMode.SingleSelection
                        && ((o.SelectedItem is IOrderItemWithDishModelBase && !(o.SelectedItem is IOrderItemGroupModifierModel || o.SelectedItem is IOrderItemTimePayServiceModel)
                                    && o.CurrentProduct != null && o.CurrentProduct.State != OrderProductState.Served)
                            || (((o.SelectedItem as IOrderItemCompoundModel)?.Components.IsEmpty() == true
                                    || o.SelectedItem is IOrderItemComponentModel || o.SelectedItem is IOrderItemCompoundModifierModelBase)
                                && o.CurrentCompound != null
                                && !(o.CurrentCompound.State == OrderProductState.Served))))
                        return true;
                    // Any other selection or mode hides the button.
                    return false;
                },
                IsEditableProperty,
                ModeProperty,
                SelectedItemProperty,
                currentProductStatePath,
                currentCompoundStatePath);
            // Visible while editable unless the order is in Reserve state.
            Tracker.AddDependency(ShowSelectAdditionalInactivePriceListDocumentButtonPropertyKey,
                o => o.IsEditable && !(o.State == TableServiceState.Reserve),
                IsEditableProperty,
                StateProperty);
            // Strictly above zero, so 0 percent counts as no increase.
            Tracker.AddDependency(IsAverageIncreasePropertyKey,
                 o => o.AverageIncreasePercent > 0,
                 AverageIncreasePercentProperty);
            Tracker.AddDependency(IsMixButtonVisiblePropertyKey,
                o => o.CalculateIsMixButtonVisible(),
                IsEditableProperty,
                finalizationAccessChangedPath,
                SectionProperty,
                ModeProperty,
                ShowEditComboButtonProperty,
                currentProductStatePath);
            // Visibility and enablement of the scan-mark button come from separate rules. The
            // enablement rule also watches whether a commodity mark is required and whether one is
            // already set.
            Tracker.AddDependency(IsScanMarkButtonVisiblePropertyKey,
                o => o.CalculateIsScanMarkButtonVisible(),
                IsEditableProperty,
                finalizationAccessChangedPath,
                SectionProperty,
                ModeProperty,
                SelectedItemProperty,
                currentProductStatePath);
            // Also watches the current product's Mix property, so toggling mix on the line updates
            // the button's enabled state.
            Tracker.AddDependency(IsMixButtonEnabledPropertyKey,
                o => o.CalculateIsMixButtonEnabled(),
                finalizationAccessChangedPath,
                SectionProperty,
                ModeProperty,
                SelectedItemProperty,
                currentProductStatePath,
                currentProductPath.Combine(OrderItemProductModel.MixProperty));
            Tracker.AddDependency(IsScanMarkButtonEnabledPropertyKey,
                o => o.CalculateIsScanMarkButtonEnabled(),
                finalizationAccessChangedPath,
                SectionProperty,
                ModeProperty,
                SelectedItemProperty,
                currentProductStatePath,
                currentProductPath.Combine(OrderItemProductModel.IsCommodityMarkRequiredProperty),
                currentProductPath.Combine(OrderItemWithChildrenModelBase.CommodityMarkProperty));
            // Reads the tables field, but the trigger is the Tables property path.
            Tracker.AddDependency(FirstTablePropertyKey,
                o => o.tables.FirstOrDefault(),
                ObjectPath.Create((OrderModel o) => o.Tables));
            // Both item and compound state paths are listed because CalculateAllItemsSelected
            // reads each not-deleted line's state along with its selection flag.
            Tracker.AddDependency(AllItemsSelectedPropertyKey,
                o => o.CalculateAllItemsSelected(),
                notDeletedProductsWithCompoundsNotifier.Combine(OrderItemModel.InMultipleSelectionProperty),
                notDeletedProductsWithCompoundsNotifier.Combine(OrderItemWithChildrenModelBase.StateProperty),
                notDeletedProductsWithCompoundsNotifier.Combine(OrderItemCompoundModel.StateProperty),
                ModeProperty);
            // The combo button rule watches editability, mode, selection and the current product.
            Tracker.AddDependency(ShowEditComboButtonPropertyKey, CalcShowEditCombo,
                IsEditableProperty,
                ModeProperty,
                SelectedItemProperty,
                currentProductPath);
            // Refreshed by any of its three inputs; HasPrepay and TotalSum are themselves
            // properties tracked on this order.
            Tracker.AddDependency(IsFullSumPrepaidPropertyKey, CalcIsFullSumPrepaid,
                             HasPrepayProperty,
                             TotalSumProperty,
                             PrepaySumProperty);
            // False when the order has no tables. Otherwise it is true if any table's Id equals
            // the Id of the group settings' DefaultTable.
            Tracker.AddDependency(IsOnDefaultTablePropertyKey, o => o.Tables.Any(table => table.Id == ModelFactory.GroupSettings.DefaultTable.Id), defaultTableChangedPath, tablesNotifier);

            // These two rules are refreshed only by the Products collection itself.
            Tracker.AddDependency(CanSelectItemPropertyKey, CalcCanSelectItem, ObjectPath.Create((OrderModel o) => o.Products));
            Tracker.AddDependency(CanOrderTablePropertyKey, CalcCanOrderTable, ObjectPath.Create((OrderModel o) => o.Products));
            // A null BaseOrder or an empty organization id gives false.
            Tracker.AddDependency(IsEInvoiceOrganizationSelectedPropertyKey, o => (o.BaseOrder?.EInvoiceOrganizationId ?? Guid.Empty) != Guid.Empty, IsEInvoiceOrganizationSelectedProperty);
            Tracker.AddDependency(IsExitNoPrintActivePropertyKey, CalcIsExitNoPrintActive, IsExitNoPrintActiveProperty);
            // The result depends only on whether the licensing service reports the given module as
            // present.
            Tracker.AddDependency(ShowExitNoPrintButtonPropertyKey, o => Services.License.IsModulePresent(21107301), ShowExitNoPrintButtonProperty);
        }
    }
}
