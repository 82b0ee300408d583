/*
 * Holds the state of the payment screen for one or more orders that are paid together. The
 * constructor checks its inputs, builds one editable order from the first order and wraps it in a
 * delayed saver. It then decides the guest split mode and builds the list that the screen shows.
 * That list merges the payment items, filtered to the selected guest when the bill is split, with
 * the bonus items, and keeps them sorted. Prices, discounts and taxes are worked out on first read
 * and kept afterwards. Dependency tracking starts only once everything above is set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;
using OrdersPaymentInfo = Brarovo.CashServer.Services.OrdersPaymentInfo;
using DeliveryAdditionalPaymentData = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;

namespace IxteMex.Model.Payment {

    internal sealed partial class PaymentScreenModel : DisposableModelBase<PaymentScreenModel>, IPaymentScreenModel {

        /// <summary>
        /// Коллекция отбитых платежей заказов.
        /// </summary>
        private readonly ObservableCollectionEx<IPaymentItemModel> paymentItems = new ObservableCollectionEx<IPaymentItemModel>();

        /// <summary>
        /// Коллекция отбитых платежей и связанных с платежами бонусов (бонусы связаны с платежами, с которых они фискализированы).
        /// </summary>
        private readonly ReadOnlySortingObservableCollection<IPaymentItemBaseModel> paymentItemsWrapper;

        /// <summary>
        /// Callers reach this collection only through the read-only CashRegisters view.
        /// </summary>
        private readonly ObservableCollectionEx<CashRegisterWrapper> cashRegisters;

        /// <summary>
        /// The constructor throws if this is null. It supplies Orders and
        /// SplitPaymentParentOrderId.
        /// </summary>
        [NotNull]
        private readonly OrdersPaymentInfo ordersPaymentInfo;

        [CanBeNull]
        private readonly List<Type> bonusTypes;

        /// <summary>
        /// Коллекция использованных бонусов.
        /// </summary>
        private readonly ObservableCollectionEx<IBonusItemModel> bonusItems = new ObservableCollectionEx<IBonusItemModel>();

        /// <summary>
        /// Filled on first read of AppliedDiscounts and reused after that. A null result from the
        /// service would be requested again on the next read.
        /// </summary>
        private IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts;

        /// <summary>
        /// These two caches work the same way as appliedDiscounts. orderTaxes is computed from
        /// orderPrices and the applied discounts, so reading taxes first fills all three caches.
        /// </summary>
        private IOrderPrices orderPrices;
        private IOrderTaxes orderTaxes;

        /// <summary>
        /// Модель отдельной оплаты блюд для гостей
        /// </summary>
        private SplitPaymentsBetweenGuestsByDishModel splitByDishModel;

        private SplitPaymentsBetweenGuestsByPriceModel splitByPriceModel;

        /// <summary>
        /// One static tracker is shared by every instance. The constructor passes it to
        /// StartTracking as its last step.
        /// </summary>
        private static readonly DependenciesTracker<PaymentScreenModel> Tracker;

        /// <summary>
        /// Passed to the payment filter with CurrentSplitInfoProperty, so the filter runs again
        /// when the selected guest inside the split info changes and not only when the split info
        /// is replaced.
        /// </summary>
        private static ObjectPath.LinearPath PathToSelectedItem;

        /// <summary>
        /// The properties with no matching DependencyPropertyKey are IsNeedPrintMemoCheque,
        /// OrganizationDetailsInfo, CurrentPaymentItem, CurrentPaymentInfo, IsSplitVat and
        /// PaCompanyDetails. All other properties come in key and property pairs.
        /// </summary>
        public static readonly DependencyProperty IsNeedPrintMemoChequeProperty;
        public static readonly DependencyProperty OrganizationDetailsInfoProperty;
        public static readonly DependencyProperty CurrentPaymentItemProperty;
        public static readonly DependencyProperty CurrentPaymentInfoProperty;
        /// <summary>
        /// In WPF, a private DependencyPropertyKey is what allows a read-only dependency property
        /// to be set. Only code holding the key can write the value, while bindings read through
        /// the public DependencyProperty declared next to it.
        /// </summary>
        private static readonly DependencyPropertyKey SubTotalSumPropertyKey;
        public static readonly DependencyProperty SubTotalSumProperty;
        private static readonly DependencyPropertyKey DiscountsSumPropertyKey;
        public static readonly DependencyProperty DiscountsSumProperty;
        private static readonly DependencyPropertyKey TotalSumPropertyKey;
        public static readonly DependencyProperty TotalSumProperty;
        private static readonly DependencyPropertyKey TotalSumNdsPropertyKey;
        public static readonly DependencyProperty TotalSumNdsProperty;
        private static readonly DependencyPropertyKey OrderInfoPropertyKey;
        public static readonly DependencyProperty OrderInfoProperty;
        private static readonly DependencyPropertyKey OtherOrdersSumPropertyKey;
        public static readonly DependencyProperty OtherOrdersSumProperty;
        private static readonly DependencyPropertyKey IsFiscalizedBeforePaymentPropertyKey;
        public static readonly DependencyProperty IsFiscalizedBeforePaymentProperty;
        private static readonly DependencyPropertyKey IsChequeSendVisiblePropertyKey;
        public static readonly DependencyProperty IsChequeSendVisibleProperty;
        private static readonly DependencyPropertyKey NeedPrintFiscalChequeBeforePaymentPropertyKey;
        public static readonly DependencyProperty NeedPrintFiscalChequeBeforePaymentProperty;
        private static readonly DependencyPropertyKey CanPrintChequePropertyKey;
        public static readonly DependencyProperty CanPrintChequeProperty;
        private static readonly DependencyPropertyKey CanRepeatChequePropertyKey;
        public static readonly DependencyProperty CanRepeatChequeProperty;
        private static readonly DependencyPropertyKey CanGoToOrderEditPropertyKey;
        public static readonly DependencyProperty CanGoToOrderEditProperty;
        private static readonly DependencyPropertyKey CanEditPaymentItemsPropertyKey;
        public static readonly DependencyProperty CanEditPaymentItemsProperty;
        private static readonly DependencyPropertyKey CanPrepayPropertyKey;
        public static readonly DependencyProperty CanPrepayProperty;
        private static readonly DependencyPropertyKey IsAverageIncreasePropertyKey;
        public static readonly DependencyProperty IsAverageIncreaseProperty;
        private static readonly DependencyPropertyKey IsPaymentEnabledPropertyKey;
        public static readonly DependencyProperty IsPaymentEnabledProperty;
        private static readonly DependencyPropertyKey IsPaymentButtonVisiblePropertyKey;
        public static readonly DependencyProperty IsPaymentButtonVisibleProperty;
        private static readonly DependencyPropertyKey IsSplitPayButtonVisiblePropertyKey;
        public static readonly DependencyProperty IsSplitPayButtonVisibleProperty;
        private static readonly DependencyPropertyKey IsPrintFiscalChequeBeforePaymentButtonEnabledPropertyKey;
        public static readonly DependencyProperty IsPrintFiscalChequeBeforePaymentButtonEnabledProperty;
        private static readonly DependencyPropertyKey IsPrintFiscalChequeBeforePaymentButtonVisiblePropertyKey;
        public static readonly DependencyProperty IsPrintFiscalChequeBeforePaymentButtonVisibleProperty;
        private static readonly DependencyPropertyKey IsGuestPaymentEnabledPropertyKey;
        public static readonly DependencyProperty IsGuestPaymentEnabledProperty;
        private static readonly DependencyPropertyKey IsExactSumButtonEnabledPropertyKey;
        public static readonly DependencyProperty IsExactSumButtonEnabledProperty;
        private static readonly DependencyPropertyKey IsChangePropertyKey;
        public static readonly DependencyProperty IsChangeProperty;
        private static readonly DependencyPropertyKey IsNumpadEnabledPropertyKey;
        public static readonly DependencyProperty IsNumpadEnabledProperty;
        private static readonly DependencyPropertyKey AverageDiscountPercentPropertyKey;
        public static readonly DependencyProperty AverageDiscountPercentProperty;
        private static readonly DependencyPropertyKey AverageIncreasePercentPropertyKey;
        public static readonly DependencyProperty AverageIncreasePercentProperty;
        private static readonly DependencyPropertyKey TotalPayInPropertyKey;
        public static readonly DependencyProperty TotalPayInProperty;
        private static readonly DependencyPropertyKey PrepaySumPropertyKey;
        public static readonly DependencyProperty PrepaySumProperty;
        private static readonly DependencyPropertyKey PayInSumPropertyKey;
        public static readonly DependencyProperty PayInSumProperty;
        private static readonly DependencyPropertyKey PayInAdditionalCurrenciesSumsPropertyKey;
        public static readonly DependencyProperty PayInAdditionalCurrenciesSumsProperty;
        private static readonly DependencyPropertyKey CurrentPaymentTypeAndCurrencyPropertyKey;
        public static readonly DependencyProperty CurrentPaymentTypeAndCurrencyProperty;
        private static readonly DependencyPropertyKey CashlessSumPropertyKey;
        public static readonly DependencyProperty CashlessSumProperty;
        private static readonly DependencyPropertyKey CashSumPropertyKey;
        public static readonly DependencyProperty CashSumProperty;
        private static readonly DependencyPropertyKey CanPayAuthPropertyKey;
        public static readonly DependencyProperty CanPayAuthProperty;
        private static readonly DependencyPropertyKey PaymentsWithChangeSumPropertyKey;
        public static readonly DependencyProperty PaymentsWithChangeSumProperty;
        private static readonly DependencyPropertyKey PaymentsWithoutChangeSumPropertyKey;
        public static readonly DependencyProperty PaymentsWithoutChangeSumProperty;
        private static readonly DependencyPropertyKey CurrentResultSumPropertyKey;
        public static readonly DependencyProperty CurrentResultSumProperty;
        private static readonly DependencyPropertyKey HasPaymentsPropertyKey;
        public static readonly DependencyProperty HasPaymentsProperty;
        private static readonly DependencyPropertyKey RemainingSumPropertyKey;
        public static readonly DependencyProperty RemainingSumProperty;
        private static readonly DependencyPropertyKey TotalRemainingSumPropertyKey;
        public static readonly DependencyProperty TotalRemainingSumProperty;
        private static readonly DependencyPropertyKey ChangeSumPropertyKey;
        public static readonly DependencyProperty ChangeSumProperty;
        private static readonly DependencyPropertyKey TotalChangeSumPropertyKey;
        public static readonly DependencyProperty TotalChangeSumProperty;
        private static readonly DependencyPropertyKey CardSumPropertyKey;
        public static readonly DependencyProperty CardSumProperty;
        private static readonly DependencyPropertyKey CardSumWithoutDonationsPropertyKey;
        public static readonly DependencyProperty CardSumWithoutDonationsProperty;
        private static readonly DependencyPropertyKey CardPaymentsValidPropertyKey;
        public static readonly DependencyProperty CardPaymentsValidProperty;
        private static readonly DependencyPropertyKey CustomerDisplayDataPropertyKey;
        public static readonly DependencyProperty CustomerDisplayDataProperty;
        private static readonly DependencyPropertyKey CurrentSumPropertyKey;
        public static readonly DependencyProperty CurrentSumProperty;
        private static readonly DependencyPropertyKey CurrentCurrencySumPropertyKey;
        public static readonly DependencyProperty CurrentCurrencySumProperty;
        private static readonly DependencyPropertyKey AreTaxesIncludedPropertyKey;
        public static readonly DependencyProperty AreTaxesIncludedProperty;
        private static readonly DependencyPropertyKey HideDecreasePropertyKey;
        public static readonly DependencyProperty HideDecreaseProperty;
        private static readonly DependencyPropertyKey HideIncreasePropertyKey;
        public static readonly DependencyProperty HideIncreaseProperty;
        private static readonly DependencyPropertyKey IsPrepayVisiblePropertyKey;
        public static readonly DependencyProperty IsPrepayVisibleProperty;
        private static readonly DependencyPropertyKey CurrentSplitInfoPropertyKey;
        public static readonly DependencyProperty CurrentSplitInfoProperty;
        private static readonly DependencyPropertyKey IsPaymentSplitEnabledPropertyKey;
        public static readonly DependencyProperty IsPaymentSplitEnabledProperty;
        private static readonly DependencyPropertyKey IsBillPropertyKey;
        public static readonly DependencyProperty IsBillProperty;
        private static readonly DependencyPropertyKey PaymentSplitModePropertyKey;
        public static readonly DependencyProperty PaymentSplitModeProperty;
        private static readonly DependencyPropertyKey SelectedGuestPrepaySumPropertyKey;
        public static readonly DependencyProperty SelectedGuestPrepaySumProperty;
        private static readonly DependencyPropertyKey SelectedGuestTotalSumPropertyKey;
        public static readonly DependencyProperty SelectedGuestTotalSumProperty;
        private static readonly DependencyPropertyKey IsSelectedGuestProcessedPropertyKey;
        public static readonly DependencyProperty IsSelectedGuestProcessedProperty;
        private static readonly DependencyPropertyKey OneUnprocessedGuestLeftPropertyKey;
        public static readonly DependencyProperty OneUnprocessedGuestLeftProperty;
        private static readonly DependencyPropertyKey SelectedGuestNamePropertyKey;
        public static readonly DependencyProperty SelectedGuestNameProperty;
        private static readonly DependencyPropertyKey AllowChangeOrganizationDetailsPropertyKey;
        public static readonly DependencyProperty AllowChangeOrganizationDetailsProperty;
        private static readonly DependencyPropertyKey IsSplitDishesByGuestsEnabledPropertyKey;
        public static readonly DependencyProperty IsSplitDishesByGuestsEnabledProperty;
        private static readonly DependencyPropertyKey IsEditDiscountEnabledPropertyKey;
        public static readonly DependencyProperty IsEditDiscountEnabledProperty;
        public static readonly DependencyProperty IsSplitVatProperty;
        public static readonly DependencyProperty PaCompanyDetailsProperty;
        private static readonly DependencyPropertyKey DecreasePercentsLabelTextPropertyKey;
        public static readonly DependencyProperty DecreasePercentsLabelTextProperty;
        private static readonly DependencyPropertyKey IncreasePercentsLabelTextPropertyKey;
        public static readonly DependencyProperty IncreasePercentsLabelTextProperty;
        private static readonly DependencyPropertyKey AverageIncreaseSumPropertyKey;
        public static readonly DependencyProperty AverageIncreaseSumProperty;
        private static readonly DependencyPropertyKey AverageDecreaseSumPropertyKey;
        public static readonly DependencyProperty AverageDecreaseSumProperty;
        private static readonly DependencyPropertyKey SplitPaymentParentOrderIdPropertyKey;
        public static readonly DependencyProperty SplitPaymentParentOrderIdProperty;
        private static readonly DependencyPropertyKey IsPaymentsAddingEnabledPropertyKey;
        public static readonly DependencyProperty IsPaymentsAddingEnabledProperty;
        private static readonly DependencyPropertyKey ItemsWithOpenPriceConflictPropertyKey;
        public static readonly DependencyProperty ItemsWithOpenPriceConflictProperty;

        private OrderInfo _orderInfo_cached;
        private CustomerDisplayData _customerDisplayData_cached;

        /// <summary>
        /// Set once in the constructor from the donation types available on the first order only.
        /// </summary>
        public bool IsDonationVisible { get; }

        /// <summary>
        /// Can be null when the payment carries no delivery data.
        /// </summary>
        public DeliveryAdditionalPaymentData DeliveryAdditionalPaymentData { get; }

        /// <summary>
        /// Never null, because the constructor throws ArgumentNullException for a null numpad
        /// model.
        /// </summary>
        public IMoneyValueInputModel SumNumpadState { get; }

        public IReadOnlyDictionary<IAdditionalCurrency, decimal> CurrencyRates { get; private set; }

        /// <summary>
        /// Both flags are read once from OrderBuilder in the constructor and do not follow later
        /// changes. Either one being true forces the whole-order payment mode.
        /// </summary>
        public bool IsDeliveryOrder { get; }

        public bool IsFastFoodOrder { get; }

        /// <summary>
        /// Read straight through from ordersPaymentInfo, so its count and order are whatever the
        /// caller supplied.
        /// </summary>
        public IReadOnlyCollection<IBaseOrderEntity> Orders => ordersPaymentInfo.Orders;

        /// <summary>
        /// Групповая оплата банкетов нескольких столов.
        /// </summary>
        public bool IsMultipleOrdersPayment {
            get {
                // A single order gives false. Two orders, for example two tables paid together,
                // give true, which makes NeedResetPaymentSplitModeToWholeOrder force WholeOrder.
                return this.Orders.Count > 1;
            }
        }

        /// <summary>
        /// This is the unfiltered view of every payment item. The constructor builds the per-guest
        /// filter on top of it.
        /// </summary>
        public IReadOnlyObservableCollection<IPaymentItemModel> PaymentItems => paymentItems.ReadOnlyView;

        /// <summary>
        /// Filtered payments and bonus items merged into one list and ordered by
        /// PaymentItemsComparer.
        /// </summary>
        public IReadOnlyObservableCollection<IPaymentItemBaseModel> PaymentItemsWrapper => paymentItemsWrapper;

        public IReadOnlyObservableCollection<CashRegisterWrapper> CashRegisters => cashRegisters.ReadOnlyView;

        /// <inheritdoc cref="OrderBuilder"/>
        public IBaseOrder Order => OrderBuilder;

        /// <summary>
        /// Строитель заказа. Чтение и запись значений осуществляется
        /// через <see cref="DelayedSaver"/>.
        /// </summary>
        public IBaseOrderBuilder OrderBuilder { get; }

        /// <summary>
        /// Отложенный сохранитель объекта <see cref="OrderBuilder"/>.
        /// </summary>
        public DelayedOrderSaver DelayedSaver { get; }

        /// <summary>
        /// Бронирование, которое редактируется вместе с заказом.
        /// </summary>
        public IReserveEntity CurrentReserve { get; set; }

        /// <summary>
        /// Причина удаления заказа и бронирования, если они существуют и не будут оплачены.
        /// </summary>
        public ReserveCancelCause ReserveCancelCause { get; set; }

        /// <summary>
        /// Скидки и надбавки, которые нельзя удалить в данной модели.
        /// </summary>
        public IReadOnlyCollection<IAppliedDiscountItem> AppliedDiscounts => appliedDiscounts ??
            (appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(OrderBuilder, OrderPrices).ToArray());

        /// <summary>
        /// Computed from OrderBuilder on first read. AppliedDiscounts and OrderTaxes both depend on
        /// it.
        /// </summary>
        public IOrderPrices OrderPrices => orderPrices ??
            (orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(OrderBuilder));

        /// <summary>
        /// Reading this first makes OrderPrices and then AppliedDiscounts compute, because both are
        /// arguments to the tax calculation.
        /// </summary>
        public IOrderTaxes OrderTaxes => orderTaxes ??
            (orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(OrderBuilder, OrderPrices, AppliedDiscounts));

        /// <summary>
        /// Chosen once in the constructor: the e-invoice caption when IsEInvoiceEnabled is true,
        /// otherwise the organization details caption.
        /// </summary>
        public string OrganizationDetailsButtonText { get; }

        /// <summary>
        /// Property initializers run before the constructor body, so these service flags are read
        /// once per model and stay fixed for its lifetime.
        /// </summary>
        public bool AllowSetOrganizationDetails { get; } = Services.VatInvoice.IsNeedShowOrganizationDetails;

        /// <summary>
        /// Кнопки расширений на экране оплаты.
        /// </summary>
        public IReadOnlyObservableCollectionSlim<IPluginButton> PluginButtons { get; }

        /// <summary>
        /// The NeedResetPaymentSplitModeToWholeOrder check reads this cached value. The constructor
        /// queries the license again directly for the split parent check.
        /// </summary>
        public bool IsPaymentSplitAllowedByLicense { get; } = ServiceFactory.Instance.License.IsSplitBillBetweenGuestsActive();

        public bool IsEInvoiceEnabled { get; } = Services.VatInvoice.IsEInvoiceEnabled;

        /// <summary>
        /// Starts out equal to IsEInvoiceEnabled, but unlike that flag it can be changed
        /// afterwards.
        /// </summary>
        public bool IsNeedPrintEInvoiceCheque { get; set; } = Services.VatInvoice.IsEInvoiceEnabled;

        public bool IsPortugalInvoiceActive { get; } = Services.License.IsPortugalInvoiceActive();

        public decimal NondiscountRoundingSum { get; private set; }

        /// <summary>
        /// Steps run in a required order. Inputs are validated first. The order builder and its
        /// saver must exist before UpdateInternal and the split-mode decision. Split info must be
        /// set before guest details are assigned and before the payment filter that reads it is
        /// built. Tracking starts last.
        /// </summary>
        public PaymentScreenModel([NotNull] OrdersPaymentInfo ordersPaymentInfo, [NotNull] IMoneyValueInputModel numpadModel,
            [CanBeNull] DeliveryAdditionalPaymentData deliveryAdditionalPaymentData, [CanBeNull] OrganizationDetailsInfo organizationDetailsInfo,
            [CanBeNull] IReadOnlyDictionary<Guid, OrganizationDetailsInfo> detailedOrganizationDetailsInfo) {
            // This argument and numpadModel are required. Both are dereferenced below without
            // further checks.
            if (ordersPaymentInfo == null) {
                throw new ArgumentNullException(nameof(ordersPaymentInfo));
            }

            if (numpadModel == null) {
                throw new ArgumentNullException(nameof(numpadModel));
            }

            // A payment returning to a split parent order is rejected unless the license allows
            // splitting the bill between guests.
            if (ordersPaymentInfo.SplitPaymentParentOrderId != null && !ServiceFactory.Instance.License.IsSplitBillBetweenGuestsActive()) {
                throw new InvalidOperationException("Cannot return to split payment parent order without SPLIT_BILL_BETWEEN_GUESTS regional feature or without module id SplitBillBetweenGuests.");
            }

            DeliveryAdditionalPaymentData = deliveryAdditionalPaymentData;
            OrganizationDetailsInfo = organizationDetailsInfo;

            // Same license-free choice as the caption rule: the e-invoice edit text wins when
            // e-invoicing is enabled.
            OrganizationDetailsButtonText = IsEInvoiceEnabled
                ? PaymentPageLocalResources.EInvoiceEdit
                : PaymentPageLocalResources.OrganizationDetailsEdit;

            this.ordersPaymentInfo = ordersPaymentInfo;
            SumNumpadState = numpadModel;
            // First() throws InvalidOperationException on an empty Orders collection. At least one
            // order is therefore required.
            IsDonationVisible = this.Orders.First().GetAvailableDonationTypes(false).Any();
            // Even when several orders are paid together, only the first order gets a builder.
            // Order, the saver and the split flags all refer to that first order.
            OrderBuilder = this.Orders.First().CreateBuilder();
            IsDeliveryOrder = OrderBuilder is IDeliveryOrder;
            IsFastFoodOrder = OrderBuilder.IsFastFoodOrder();
            // The saver wraps this same builder instance, so edits through OrderBuilder and the
            // saver affect one object.
            DelayedSaver = new DelayedOrderSaver(OrderBuilder);
            // True when the main VAT invoice parameters or any of the detailed per-entry
            // parameters request a split VAT. A null parameter object or dictionary counts as
            // false through ?. combined with == true.
            IsSplitVat = OrderBuilder.VatInvoiceParameters?.IsSplitVat == true || OrderBuilder.DetailedVatInvoiceParameters?.Any(p => p.Value.IsSplitVat) == true;
            // Called before SetCurrentSplitInfo, whose mode check reads OrderInfo and the order's
            // items.
            UpdateInternal(false);
            // For example, a delivery order is forced to WholeOrder even if the builder stored a
            // guest split mode. A licensed dine-in order with guests, items and valid payment
            // guests keeps the builder's stored mode.
            SetCurrentSplitInfo(NeedResetPaymentSplitModeToWholeOrder() ? PaymentSplitMode.WholeOrder : OrderBuilder.PaymentSplitMode);

            // Skipped when no per-guest details were given or when no split info exists. Each
            // split guest gets the entry found under its guest id.
            if (detailedOrganizationDetailsInfo != null && CurrentSplitInfo != null) {
                CurrentSplitInfo.Items.ForEach(x => {
                    x.OrganizationDetailsInfo = detailedOrganizationDetailsInfo.GetOrDefault(x.Guest.Id);
                });
            }

            // The collection is taken from the extension service as is, without being copied.
            PluginButtons = Services.ApiExtensions.PaymentScreenButtons;

            // The local collection shadows the field of the same name. With no split, every
            // payment is shown. With a split, only the selected guest's payments are shown, plus
            // those matching IsAuthorizedBraratroCard51Payment whatever their guest. The filter is
            // re-evaluated when CurrentSplitInfo or its selected item changes.
            var paymentItems = AddDisposable(ReadOnlyFilterCollection<IPaymentItemModel>.Create(PaymentItems, p => {
                return CurrentSplitInfo == null || p.Item.GuestId == CurrentSplitInfo.SelectedItem.Guest.Id || p.Item.IsAuthorizedBraratroCard51Payment();
            }, CurrentSplitInfoProperty, PathToSelectedItem));

            // Payments come before bonus items in the composite, but PaymentItemsComparer decides
            // the order that is shown. The filter, the composite and the sorted view are all
            // registered with AddDisposable so that they are released together with the model.
            paymentItemsWrapper = AddDisposable(ReadOnlySortingObservableCollection<IPaymentItemBaseModel>.Create(
                AddDisposable(new CompositeCollectionEx<IPaymentItemBaseModel>(new IReadOnlyList<IPaymentItemBaseModel>[] { paymentItems, bonusItems })),
                new PaymentItemsComparer()));
            // Taken from the same info object that was checked against the license at the start of
            // the constructor.
            SplitPaymentParentOrderId = ordersPaymentInfo.SplitPaymentParentOrderId;
            // Started last so that the tracker first sees a fully built model, including split
            // info and the wrapped collections.
            StartTracking(Tracker);
        }

        /// <summary>
        /// Any one condition forces WholeOrder. The conditions are: no split license, several
        /// orders, a delivery or fast-food order, no guest entries in OrderInfo, no items on the
        /// order, or payments whose guest is null or invalid. With one licensed dine-in order that
        /// has two guests and items and no such payments, the result is false.
        /// </summary>
        public bool NeedResetPaymentSplitModeToWholeOrder() =>
            !IsPaymentSplitAllowedByLicense || IsMultipleOrdersPayment || IsDeliveryOrder || IsFastFoodOrder ||
            OrderInfo.Items.OfType<OrderGuestInfo>().IsEmpty() || OrderBuilder.Items.IsEmpty() || HasPaymentsWithNullOrInvalidGuests();
    }
}
