using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Api.Buttons;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.Entity;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using DeliveryAdditionalPaymentData = IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
  /// <summary>
  /// Model of the payment screen for one order or several orders paid together. It owns
  /// subscriptions and resources, so callers must dispose it when the screen closes.
  /// </summary>
  public interface IPaymentScreenModel: IDisposable
  {
    /// <summary>
    /// Флаг необходимости печати немого чека
    /// </summary>
    bool IsNeedPrintMemoCheque { get; set; }
    
    /// <summary>
    /// Данные об организации полученные с сервера готовые к печати
    /// </summary>
    OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

    /// <summary>
    /// Текущий платеж для редактирования
    /// </summary>
    IPaymentItemModel CurrentPaymentItem { get; set; }

    /// <summary>
    /// Информация о платеже для отображения
    /// </summary>
    IPaymentItemModel CurrentPaymentInfo { get; set; }

    /// <summary>
    /// Сумма заказа без скидок
    /// </summary>
    decimal SubTotalSum { get; }

    /// <summary>
    /// Скидки по заказу
    /// </summary>
    decimal DiscountsSum { get; }

    /// <summary>
    /// Сумма заказа
    /// </summary>
    decimal TotalSum { get; }
    
    /// <summary>
    /// Сумма заказа, включая сумму налогова ЕНДВ.
    /// </summary>
    decimal TotalSumNds { get; }

    /// <summary>
    /// Инфо о заказе
    /// </summary>
    OrderInfo OrderInfo { get; }

    /// <summary>
    /// Сумма остальных заказов на терминале (если заказ не первый)
    /// </summary>
    decimal OtherOrdersSum { get; }

    /// <summary>
    /// Определяет видна ли кнопка печати пречека ФН
    /// </summary>
    bool CanPrintCheque { get; }

    /// <summary>
    /// Определяет видна ли кнопка повторной печати чека
    /// </summary>
    bool CanRepeatCheque { get; }

    /// <summary>
    /// Показывать ли кнопку перехода на экран редактирования
    /// </summary>
    bool CanGoToOrderEdit { get; }

    /// <summary>
    /// Является ли это доначислением если заказ уже был рассчитан.
    /// </summary>
    bool IsAverageIncrease { get; }

    /// <summary>
    /// Доступны ли кнопки оплаты.
    /// </summary>
    bool IsPaymentEnabled { get; }

    /// <summary>
    /// Видны ли кнопки оплаты
    /// </summary>
    bool IsPaymentButtonVisible { get; }

    /// <summary>
    /// Доступны ли кнопки оплаты для гостей
    /// </summary>
    bool IsGuestPaymentEnabled { get; }

    /// <summary>
    /// Доступна ли кнопка ровно.
    /// </summary>
    bool IsExactSumButtonEnabled { get;  }

    /// <summary>
    /// Есть ли сдача
    /// </summary>
    bool IsChange { get; }

    /// <summary>
    /// Доступен ли нумпад
    /// </summary>
    bool IsNumpadEnabled { get; }

    /// <summary>
    /// Средяя скидка
    /// </summary>
    decimal AverageDiscountPercent { get; }

    /// <summary>
    /// Средяя наценка
    /// </summary>
    decimal AverageIncreasePercent { get; }

    /// <summary>
    /// Внесено средств
    /// </summary>
    decimal TotalPayIn { get; }

    /// <summary>
    /// Внесено предоплаты
    /// </summary>
    decimal PrepaySum { get;  }

    /// <summary>
    /// Внесено средств (строка)
    /// </summary>
    string PayInSum { get; }

    /// <summary>
    /// Внесено средств в валютах (строка)
    /// </summary>
    string PayInAdditionalCurrenciesSums { get; }

    /// <summary>
    /// Payment type and currency that the numpad input currently applies to.
    /// </summary>
    PaymentTypeAndCurrency CurrentPaymentTypeAndCurrency { get; }

    /// <summary>
    /// Суммы оплат безналичными
    /// </summary>
    decimal CashlessSum{get;}

    /// <summary>
    /// Суммы оплат наличными
    /// </summary>
    decimal CashSum { get; }

    /// <summary>
    /// Whether payment with authorization is currently possible.
    /// </summary>
    bool CanPayAuth { get; }
    
    /// <summary>
    /// Суммы выставленных платежей с учетом сдачи и внесенных
    /// </summary>
    decimal PaymentsWithChangeSum { get; }

    /// <summary>
    /// Суммы выставленных платежей без учетом сдачи и внесенных
    /// </summary>
    decimal PaymentsWithoutChangeSum { get; }

    /// <summary>
    /// Sum that results from the current payment input, shown on the screen.
    /// </summary>
    decimal CurrentResultSum { get; }
      
    /// <summary>
    /// True when at least one payment has been added to the order.
    /// </summary>
    bool HasPayments { get; } 

    /// <summary>
    /// Сумма оставшаяся к оплате
    /// </summary>
    decimal RemainingSum { get; }

    /// <summary>
    /// Сумма оставшаяся к оплате по всем счетам.
    /// </summary>
    decimal TotalRemainingSum{get;}

    /// <summary>
    /// Сумма сдачи
    /// </summary>
    decimal ChangeSum { get; } 

    /// <summary>
    /// Суммарная сдача по всем счетам.
    /// </summary>
    decimal TotalChangeSum { get; } 

    /// <summary>
    /// Sum of the payments made by card.
    /// </summary>
    decimal CardSum { get; }

    /// <summary>
    /// Whether the card payments are in a state that allows the order to be closed.
    /// </summary>
    bool CardPaymentsValid { get; }

    /// <summary>
    /// Data mirrored to the customer display. It is recalculated together with the sums.
    /// </summary>
    CustomerDisplayData CustomerDisplayData { get; }

    /// <summary>
    /// Value currently entered for the selected payment, in the base currency.
    /// </summary>
    decimal CurrentSum { get; }

    /// <summary>
    /// Сумма внесенная в выбранной валюте.
    /// </summary>
    decimal CurrentCurrencySum { get; }

    /// <summary>
    /// Whether prices already include VAT, which affects how the totals are shown.
    /// </summary>
    bool IsVatIncluded { get; }

    /// <summary>
    /// Hide the discount row on the screen.
    /// </summary>
    bool HideDecrease { get; }
    bool HideIncrease { get; }

    /// <summary>
    /// Whether the prepayment block is shown for this order.
    /// </summary>
    bool IsPrepayVisible { get; }

    /// <summary>
    /// Current split of the bill among guests. It follows PaymentSplitMode and is replaced through
    /// SetCurrentSplitInfo.
    /// </summary>
    ISplitPaymentsBetweenGuestsModel CurrentSplitInfo { get; }

    /// <summary>
    /// Whether splitting can be used right now. This is separate from the license check in
    /// IsPaymentSplitAllowedByLicense.
    /// </summary>
    bool IsPaymentSplitEnabled { get; }

    bool IsBill { get; }

    /// <summary>
    /// Active split mode. NeedResetPaymentSplitModeToWholeOrder reports when it must fall back to
    /// paying the whole order.
    /// </summary>
    PaymentSplitMode PaymentSplitMode { get; }
    
    /// <summary>
    /// The selected-guest values below describe CurrentSplitInfo.SelectedItem and only make sense
    /// while a split by guests is active.
    /// </summary>
    decimal SelectedGuestPrepaySum { get; }
    decimal SelectedGuestTotalSum { get; }
    bool IsSelectedGuestProcessed { get; }
    /// <summary>
    /// True when only one guest is still unpaid, so the remaining sum falls entirely on that guest.
    /// </summary>
    bool OneUnprocessedGuestLeft { get; }
    string SelectedGuestName { get; }

    bool AllowChangeOrganizationDetails { get; }
    bool IsSplitDishesByGuestsEnabled { get; }
    bool IsEditDiscountEnabled { get; }

    /// <summary>
    /// Whether VAT is split across the split parts. This is settable because the user toggles it on
    /// the screen.
    /// </summary>
    bool IsSplitVat { get; set; }

    /// <summary>
    /// Данные готовые к печати
    /// </summary>
    PaCompanyDetails PaCompanyDetails { get; set; }

    /// <summary>
    /// Label texts and sums for the average decrease and increase rows. They correspond to
    /// AverageDiscountPercent and AverageIncreasePercent.
    /// </summary>
    string DecreasePercentsLabelText { get; }
    string IncreasePercentsLabelText { get; }

    decimal AverageIncreaseSum { get; }
    decimal AverageDecreaseSum { get; }

    /// <summary>
    /// Id of the parent order when this payment is one part of a split order. It is null otherwise.
    /// </summary>
    Guid? SplitPaymentParentOrderId { get; }

    bool IsPaymentsAddingEnabled { get; }

    /// <summary>
    /// Payment lines of the order. It is read-only for consumers and refreshed through
    /// UpdatePaymentItems.
    /// </summary>
    IReadOnlyObservableCollection<IPaymentItemModel> PaymentItems { get; }

    /// <summary>
    /// Оплата пожертвованиями
    /// </summary>
    bool IsDonationVisible { get; }
    /// <summary>
    /// When several orders are paid at once, Orders holds all of them, and the per-order lookups
    /// below pick the cash register, taxation system and split for each one.
    /// </summary>
    bool IsMultipleOrdersPayment { get; }
    bool IsDeliveryOrder { get; }
    bool IsFastFoodOrder { get; }
    bool IsChequeSendVisible { get; }
    /// <summary>
    /// One entry per cash register involved, because orders in a multi-order payment may print on
    /// different registers.
    /// </summary>
    IReadOnlyObservableCollection<CashRegisterWrapper> CashRegisters { get; }
    IReadOnlyObservableCollection<IPaymentItemBaseModel> PaymentItemsWrapper { get; }

    IBaseOrder Order { get; }
    IBaseOrderBuilder OrderBuilder { get; }
    IMoneyValueInputModel SumNumpadState { get; }
    IReadOnlyCollection<IBaseOrderEntity> Orders { get; }
    DeliveryAdditionalPaymentData DeliveryAdditionalPaymentData { get; }
    
    /// <summary>
    /// Exchange rates of the additional currencies against the base currency. They are used to
    /// convert CurrentCurrencySum.
    /// </summary>
    IReadOnlyDictionary<IAdditionalCurrency, decimal> CurrencyRates { get; }

    IReserveEntity CurrentReserve { get; set; }
    ReserveCancelCause ReserveCancelCause { get; set; }
    /// <summary>
    /// Defers saving the order, so that several edits can be written together instead of one by
    /// one.
    /// </summary>
    DelayedOrderSaver DelayedSaver { get; }
    /// <summary>
    /// These are cached values. Call InvalidateAppliedDiscounts or InvalidateOrderPrices after the
    /// order changes, or stale figures are shown.
    /// </summary>
    IReadOnlyCollection<IAppliedDiscountItem> AppliedDiscounts { get; }
    IOrderPrices OrderPrices { get; }

    string OrganizationDetailsButtonText { get; }
    bool AllowSetOrganizationDetails { get; }
    /// <summary>
    /// Отображаемые пользователю кнопки плагинов
    /// </summary>
    IReadOnlyObservableCollectionSlim<IPluginButton> PluginButtons { get; }


    /// <summary>
    /// Returns the payment line matching both the type and the currency. The same type in another
    /// currency counts as a different line.
    /// </summary>
    IPaymentItemModel GetPaymentItemFiltered(IPaymentType paymentType, IAdditionalCurrency currency);
    void InvalidateAppliedDiscounts();
    void InvalidateOrderPrices();
    /// <summary>
    /// Rebuilds PaymentItems from the order. Use UpdatePaymentSum when only the sums changed.
    /// </summary>
    void UpdatePaymentItems();
    /// <summary>
    /// Есть ли причины для сброса текущего режима оплат
    /// НЕ требует update
    /// </summary>
    bool NeedResetPaymentSplitModeToWholeOrder();
    /// <summary>
    /// Switches the split mode and rebuilds CurrentSplitInfo for it.
    /// </summary>
    void SetCurrentSplitInfo(PaymentSplitMode mode);
    /// <summary>
    /// Установить сумму
    /// </summary>
    /// <returns>
    /// Удалось ли установить сумму, если тип был выбран для оплаты - вернется false
    /// </returns>
    bool SetCurrentSum(decimal value);
    /// <summary>
    /// Установить текущий платеж равным сумме к оплате
    /// </summary>
    /// <param name="forAllOrders">Для всех ли сумм</param>
    bool SetExactSum(bool forAllOrders);

    /// <summary>
    /// Lookups by order id, for use in multi-order payment where each order may differ.
    /// </summary>
    ICashRegister GetCashRegisterFor(Guid orderId);

    TaxationSystem GetTaxationSystemFor(Guid orderId);

    OrderSplitInfo GetOrderSplitInfoFor(Guid orderId);

    /// <summary>
    /// Whether electronic invoices are available, and whether to print an e-invoice cheque for this
    /// payment.
    /// </summary>
    bool IsEInvoiceEnabled { get; }
    
    bool IsNeedPrintEInvoiceCheque { get; set; }

    /// <summary>
    /// Доступны ли пользователю деления и разделения
    /// </summary>
    bool IsPaymentSplitAllowedByLicense { get; }
  
    /// <summary>
    /// Обновить информацию из заказа
    /// </summary>
    /// <param name="needResetSplitInfo">
    /// Требуется ли сбросить текущий режим разделения
    /// </param>
    void Update(bool needResetSplitInfo = false);
    /// <summary>
    /// Обновить информацию из заказа
    /// </summary>
    /// <param name="order">
    /// Если требуется обновить позиции из определенного заказа
    /// </param>
    /// <param name="needResetSplitInfo">
    /// Требуется ли сбросить текущий режим разделения
    /// </param>
    void Update(IBaseOrderEntity order, bool needResetSplitInfo = false);

    /// <summary>
    /// Обновить суммы оплаты
    /// используется жля обновления только тех частей данных, которые зависят от оплаты
    /// </summary>
    void UpdatePaymentSum();

    /// <summary>
    /// Сохранение заказа в json-файл
    /// </summary>
    /// <param name="token">Токен блокировки объекта</param>
    /// <see cref="T:IxteMex.Common.Entity.UpdatedObjectDescription" />
    /// <seealso cref="lf_ObjectsLocking"></seealso>
    void Save(ILockedObjectsToken token);
  }
}
