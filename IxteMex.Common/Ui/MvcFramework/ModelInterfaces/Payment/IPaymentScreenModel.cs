/*
 * Defines the PaymentKind enum and the contract for the model behind a payment screen. The model
 * is disposable. It exposes the order being paid, both as IBaseOrder and through its builder,
 * along with observable read-only collections of payment items and cash registers, many read-only
 * flags and Decimal sums, and a few settable members such as the current reserve, split VAT and
 * organization details. Callers change the entered amount through SetCurrentSum and SetExactSum,
 * and refresh state through the Update overloads, UpdatePaymentItems and UpdatePaymentSum. Save
 * needs a lock token. Per-order data such as the cash register is looked up by order id, because
 * one payment can cover several orders.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using DeliveryAdditionalPaymentData = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
    /// <summary>
    /// No member has an explicit value, so each takes its position from zero: Automatic is 0,
    /// Payment is 3, and Card, the last of 36 members, is 35. Adding or moving a member shifts
    /// every later value, which matters wherever these values are stored or compared as numbers.
    /// </summary>
    public enum PaymentKind
    {
        Automatic,
        ExternalNonProcessed,
        ExternalProcessed,
        Payment,
        Preliminary,
        Prepay,
        Donation,
        Unknown,
        Cash,
        Credit,
        Bonus,
        WriteOff,
        UserCard,
        OwnFunds,
        Default,
        Loyalty,
        RoundingPadding,
        VatPadding,
        PricePadding,
        Change,
        DisplayChange,
        InnerCash,
        VerificationPayment,
        Operations,
        MoneyCard,
        SplitItem,
        External,
        ExternalTerminal,
        ExactType,
        ExactAmount,
        Amount,
        AdvanceFromDeposits,
        ControlCheck,
        PrepaidUsed,
        PrepaidClosedUsed,
        Card
    }

    /// <summary>
    /// Extends IDisposable, so the code that obtains an instance must call Dispose when it is
    /// finished with it.
    /// </summary>
    public interface IPaymentScreenModel : IDisposable
    {
        Boolean IsDonationVisible { get; }

        Boolean IsMultipleOrdersPayment { get; }
        Boolean IsDeliveryOrder { get; }
        Boolean IsFastFoodOrder { get; }

        IBaseOrder Order { get; }

        IBaseOrderBuilder OrderBuilder { get; }

        /// <summary>
        /// Read-only to callers: the interface exposes no add or remove, so the item list changes
        /// through the model, for example through UpdatePaymentItems.
        /// </summary>
        IReadOnlyObservableCollection<IPaymentItemModel> PaymentItems { get; }

        IReadOnlyObservableCollection<CashRegisterWrapper> CashRegisters { get; }

        /// <summary>
        /// Its element type, IPaymentItemBaseModel, differs from that of PaymentItems, which holds
        /// IPaymentItemModel.
        /// </summary>
        IReadOnlyObservableCollection<IPaymentItemBaseModel> PaymentItemsWrapper { get; }
        IMoneyValueInputModel SumNumpadState { get; }

        /// <summary>
        /// Текущее значение суммы платежа выраженной в валюте с максимальным приоритетом (см DefaultValueDisplay)
        /// </summary>
        Decimal CurrentSum { get; }

        Decimal CurrentCurrencySum { get; }
        IReadOnlyCollection<IBaseOrderEntity> Orders { get; }

        DeliveryAdditionalPaymentData DeliveryAdditionalPaymentData { get; }

        /// <summary>
        /// Включены ли налоги
        /// </summary>
        Boolean AreTaxesIncluded { get; }

        /// <summary>
        /// A currency with no entry has no rate here. The IReadOnlyDictionary indexer throws
        /// KeyNotFoundException for a missing key, so lookups should use TryGetValue.
        /// </summary>
        IReadOnlyDictionary<IAdditionalCurrency, Decimal> CurrencyRates { get; }

        /// <summary>
        /// Текущая запись о предварительном резерве, полученная с сервера или введённая пользователем. IsPreliminary = true
        /// </summary>
        IReserveEntity CurrentReserve { get; set; }

        /// <summary>
        /// Флаг - скрывать кнопку по условиям скидки
        /// </summary>
        Boolean HideDecrease { get; }

        /// <summary>
        /// Флаг - скрывать кнопку по условиям наценки
        /// </summary>
        Boolean HideIncrease { get; }

        ReserveCancelCause ReserveCancelCause { get; set; }
        DelayedOrderSaver DelayedSaver { get; }

        /// <summary>
        /// Флаг - Показывать ли предоплату
        /// </summary>
        Boolean IsPrepayVisible { get; }

        IReadOnlyCollection<IAppliedDiscountItem> AppliedDiscounts { get; }
        ISplitPaymentsBetweenGuestsModel CurrentSplitInfo { get; }

        /// <summary>
        /// Разрешен ли разделить счёт между гостями
        /// </summary>
        Boolean IsPaymentSplitEnabled { get; }

        /// <summary>
        /// Является ли заказ счетом (статус = Предварительный заказ и ордер типа = обычный счёт).
        /// </summary>
        Boolean IsBill { get; }

        PaymentSplitMode PaymentSplitMode { get; }

        /// <summary>
        /// Если заказ разбит по гостям, то сумма предоплаты для выбранного гостя.
        /// Если заказ не разбит по гостям, то сумма предоплаты заказа для выбранной кассы и типа и валюты оплаты.
        /// </summary>
        Decimal SelectedGuestPrepaySum { get; }

        /// <summary>
        /// Если заказ разбит по гостям, то сумма заказа для выбранного гостя.
        /// Если заказ не разбит по гостям, то сумма заказа.
        /// </summary>
        Decimal SelectedGuestTotalSum { get; }

        Boolean IsSelectedGuestProcessed { get; }
        Boolean OneUnprocessedGuestLeft { get; }

        String SelectedGuestName { get; }

        Boolean AllowChangeOrganizationDetails { get; }

        IReadOnlyCollection<IOrderItemInfoBase> ItemsWithOpenPriceConflict { get; }
        Boolean IsSplitDishesByGuestsEnabled { get; }
        Boolean IsEditDiscountEnabled { get; }
        IOrderPrices OrderPrices { get; }
        IOrderTaxes OrderTaxes { get; }
        Boolean IsSplitVat { get; set; }
        PaCompanyDetails PaCompanyDetails { get; set; }
        String DecreasePercentsLabelText { get; }
        String IncreasePercentsLabelText { get; }
        Decimal AverageIncreaseSum { get; }
        Decimal AverageDecreaseSum { get; }
        /// <summary>
        /// Nullable Guid, so callers must handle the case where no value is set.
        /// </summary>
        Guid? SplitPaymentParentOrderId { get; }
        Boolean IsPaymentsAddingEnabled { get; }
        Boolean IsEInvoiceEnabled { get; }
        Boolean IsNeedPrintEInvoiceCheque { get; set; }
        Boolean IsPaymentSplitAllowedByLicense { get; }
        Boolean IsPortugalInvoiceActive { get; }
        Boolean IsNeedPrintMemoCheque { get; set; }
        Decimal NondiscountRoundingSum { get; }
        String OrganizationDetailsButtonText { get; }
        Boolean AllowSetOrganizationDetails { get; }
        OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }
        IReadOnlyObservableCollectionSlim<IPluginButton> PluginButtons { get; }

        /// <summary>
        /// Selects one item by payment type and currency together, not by either alone.
        /// </summary>
        IPaymentItemModel GetPaymentItemFiltered(IPaymentType paymentType, IAdditionalCurrency currency);
        void InvalidateAppliedDiscounts();
        void InvalidateOrderPrices();
        void UpdatePaymentItems();
        Boolean NeedResetPaymentSplitModeToWholeOrder();
        /// <summary>
        /// PaymentSplitMode has only a getter, so the split mode is changed through this method.
        /// </summary>
        void SetCurrentSplitInfo(PaymentSplitMode mode);

        /// <summary>
        /// CurrentSum has no setter, so this method is the way to change it; the Boolean result
        /// reports the outcome and should be checked.
        /// </summary>
        Boolean SetCurrentSum(Decimal value);

        /// <summary>
        /// forAllOrders only makes a difference when the model covers several orders, as Orders and
        /// IsMultipleOrdersPayment allow.
        /// </summary>
        Boolean SetExactSum(Boolean forAllOrders);

        /// <summary>
        /// This lookup and the two below are keyed by order id, so each order in a multi-order
        /// payment can resolve to its own register, taxation system and split info.
        /// </summary>
        ICashRegister GetCashRegisterFor(Guid orderId);

        TaxationSystem GetTaxationSystemFor(Guid orderId);

        OrderSplitInfo GetOrderSplitInfoFor(Guid orderId);

        /// <summary>
        /// needResetSplitInfo defaults to false, so a plain Update() keeps the current split info.
        /// C# compiles default values into each call site, so if the default changes here, callers
        /// must be rebuilt.
        /// </summary>
        void Update(Boolean needResetSplitInfo = false);

        /// <summary>
        /// Same reset flag as the overload above, but scoped to one given order entity, such as one
        /// of Orders.
        /// </summary>
        void Update(IBaseOrderEntity order, Boolean needResetSplitInfo = false);

        void UpdatePaymentSum();

        /// <summary>
        /// Takes an ILockedObjectsToken, so the caller must obtain the lock token before calling
        /// Save.
        /// </summary>
        void Save(ILockedObjectsToken token);

        IPaymentItemModel CurrentPaymentItem { get; set; }

        IPaymentItemModel CurrentPaymentInfo { get; set; }

        Decimal SubTotalSum { get; }

        Decimal DiscountsSum { get; }

        Decimal TotalSum { get; }

        Decimal TotalSumNds { get; }

        OrderInfo OrderInfo { get; }

        Decimal OtherOrdersSum { get; }

        Boolean IsFiscalizedBeforePayment { get; }

        Boolean IsChequeSendVisible { get; }

        Boolean NeedPrintFiscalChequeBeforePayment { get; }

        Boolean CanPrintCheque { get; }

        Boolean CanRepeatCheque { get; }

        Boolean CanGoToOrderEdit { get; }

        Boolean CanEditPaymentItems { get; }

        Boolean CanPrepay { get; }

        Boolean IsAverageIncrease { get; }

        Boolean IsPaymentEnabled { get; }

        Boolean IsPaymentButtonVisible { get; }

        Boolean IsSplitPayButtonVisible { get; }

        Boolean IsPrintFiscalChequeBeforePaymentButtonEnabled { get; }

        Boolean IsPrintFiscalChequeBeforePaymentButtonVisible { get; }

        Boolean IsGuestPaymentEnabled { get; }

        Boolean IsExactSumButtonEnabled { get; }

        Boolean IsChange { get; }

        Boolean IsNumpadEnabled { get; }

        Decimal AverageDiscountPercent { get; }

        Decimal AverageIncreasePercent { get; }

        Decimal TotalPayIn { get; }

        /// <summary>
        /// Фактическая предоплата выбранного гостя (для счётов не по гостям, если заказ частично проведен)
        /// </summary>
        Decimal PrepaySum { get; }

        String PayInSum { get; }

        String PayInAdditionalCurrenciesSums { get; }

        PaymentTypeAndCurrency CurrentPaymentTypeAndCurrency { get; }

        Decimal CashlessSum { get; }

        Decimal CashSum { get; }

        Boolean CanPayAuth { get; }

        Decimal PaymentsWithChangeSum { get; }

        Decimal PaymentsWithoutChangeSum { get; }

        Decimal CurrentResultSum { get; }

        Boolean HasPayments { get; }

        Decimal RemainingSum { get; }

        Decimal TotalRemainingSum { get; }

        Decimal ChangeSum { get; }

        Decimal TotalChangeSum { get; }

        Decimal CardSum { get; }

        Decimal CardSumWithoutDonations { get; }

        Boolean CardPaymentsValid { get; }

        CustomerDisplayData CustomerDisplayData { get; }
    }
}
