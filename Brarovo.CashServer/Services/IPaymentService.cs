using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис работы с платежами.
    /// </summary>
    public interface IPaymentService
    {
        /// <summary>
        /// Проверяет что для всех категорий товаров задано необходимое количество способов оплаты
        /// </summary>
        /// <param name="orderPayments">Платежи</param>
        /// <param name="orderItems">элементы состава заказа</param>
        /// <param name="appliedDiscountItems">скидки на позиции</param>
        /// <param name="changeSum">Сдача</param>
        /// <param name="order">Заказ (хэдер)</param>
        /// <param name="orderPrices">Цены в заказе.</param>
        /// <param name="orderTaxes">Налоги в заказе.</param>
        bool CheckPaymentsAndProductCategoriesCompatibility(
            IList<IPaymentItem> orderPayments,
            IEnumerable<IRootOrderItem> orderItems,
            IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems,
            decimal changeSum,
            IBaseOrder order,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes);

        /// <summary>
        /// Возвращает сумму позиций, которые совместимы со способом оплаты
        /// </summary>
        /// <param name="paymentType">Способ оплаты</param>
        /// <param name="appliedDiscountItems">скидки на позиции</param>
        /// <param name="order">Заказ (хэдер)</param>
        /// <param name="orderPrices">Цены в заказе.</param>
        /// <param name="orderTaxes">Налоги в заказе.</param>
        /// <param name="guestId">Id гостя</param>
        decimal GetItemsSumCompatibleWithPayment(
            IPaymentType paymentType,
            IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems,
            IBaseOrder order,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            Guid? guestId = null);

        /// <summary>
        /// Возвращает сумму позиций, которые несовместимы со способом оплаты
        /// </summary>
        /// <param name="paymentType">Способ оплаты</param>
        /// <param name="appliedDiscountItems">скидки на позиции</param>
        /// <param name="order">Заказ (хэдер)</param>
        /// <param name="orderPrices">Цены в заказе.</param>
        /// <param name="orderTaxes">Налоги в заказе.</param>
        decimal GetItemsSumIncompatibleWithPayment(
            IPaymentType paymentType,
            IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems,
            IBaseOrder order,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes);

        /// <summary>
        /// Возвращает максимальную сумму, которую можно внести на счет для заданного типа оплаты
        /// </summary>
        /// <param name="order">Счет</param>
        /// <param name="paymentTypeToAdd">Тип оплаты</param>
        decimal GetAvailableMaxPaymentSum(IBaseOrder order, IPaymentType paymentTypeToAdd);

        /// <summary>
        /// Поддерживается ли сервером запрошенный вид оплаты
        /// </summary>
        /// <param name="paymentType">Вид оплаты</param>
        /// <param name="allowHidden">Считать результат положительным если требуемый вид оплаты скрыт в купюрнике,
        /// но поддерживается сервером.</param>
        bool IsEnabled([NotNull] IPaymentType paymentType, bool allowHidden = false);

        /// <summary>
        /// Проверяет доступность типа оплаты для внесения предоплаты.
        /// </summary>
        bool IsAvailableForPrepayment(IPaymentType paymentType, IBaseOrderBuilder order);

        /// <summary>
        /// Проверяет, можно ли использовать тип оплаты для определенного типа печатного документа
        /// </summary>
        bool IsValidPaymentType(IConfigurablePaymentType paymentType, Data.Documents.DocumentType documentType, IDocumentTypeSettings settings);

        /// <summary>
        /// Возвращает список всех типов оплат с их настройками.
        /// </summary>
        IReadOnlyList<IConfigurablePaymentType> GetConfigurablePaymentTypes();

        /// <summary>
        /// Что способ оплаты допустим для заказов.
        /// </summary>
        /// <param name="type">способ оплаты заказа</param>
        bool IsPaymentTypeValidForOrders(IPaymentType type);

        /// <summary>
        /// Что способ оплаты можно использовать для возврата по старому чеку.
        /// </summary>
        /// <param name="paymentType">Способ оплаты</param>
        bool IsAvailableForReturnProducts(IPaymentType paymentType);

        /// <summary>
        /// Совместим ли способ оплаты с типом заказа
        /// </summary>
        /// <param name="paymentType">Способ оплаты</param>
        /// <param name="isDeliveryOrder">Признак что заказ - доставка</param>
        bool IsPaymentTypeCompatibleWithOrder(IPaymentType paymentType, bool isDeliveryOrder);

        /// <summary>
        /// Проверяет бонусы для заказа.
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="user">Пользователь</param>
        bool CheckBonuses(IBaseOrder order, IUser user);

        /// <summary>
        /// Проверка складов для товаров заказа.
        /// </summary>
        [NotNull]
        Pair<bool, string> CheckStores(IBaseOrder order);

        /// <summary>
        /// Проверка на то, что среди типов оплат не встречаются несочетаемые.
        /// </summary>
        [NotNull]
        Pair<bool, string> CheckNonCombinablePaymentTypes([NotNull] IList<IPaymentType> paymentTypes);

        /// <summary>
        /// Добавляет в заказ платеж
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="paymentItem">Платеж</param>
        void AddPaymentItem([NotNull] IBaseOrderBuilder order, [NotNull] IPaymentItem paymentItem);

        /// <summary>
        /// Удаляет из заказа платеж
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="paymentItem">Платеж</param>
        void RemovePaymentItem([NotNull] IBaseOrderBuilder order, [NotNull] IPaymentItem paymentItem);

        /// <summary>
        /// Добавляет в заказ бонус
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="bonus">Бонус</param>
        void AddBonusItem(IBaseOrderBuilder order, BaseBonusItem bonus);

        /// <summary>
        /// Удаляет из заказа бонус
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="bonus">Бонус</param>
        void RemoveBonusItem(IBaseOrderBuilder order, BaseBonusItem bonus);

        /// <summary>
        /// Получить доступные способы оплат для заказа с данными о возможных суммах платежей в доп. валюте.
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="currencyRates">Словарик с курсами валют.</param>
        /// <returns>Раскдадка по типам и валютам с суммами.</returns>
        IEnumerable<PaymentTypeAndCurrency> GetAvailablePayments(IBaseOrder order, IReadOnlyDictionary<IAdditionalCurrency, decimal> currencyRates);
    }
}
