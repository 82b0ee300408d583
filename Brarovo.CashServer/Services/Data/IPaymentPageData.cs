using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Контейнер для данных страницы оплаты
    /// </summary>
    public interface IPaymentPageData
    {
        /// <summary>
        /// Заказы, отправляемые в оплату.
        /// Могут быть не полностью загружены в случае, если оплата доставки производится на странице оплаты заказа
        /// (<see cref="IsMultipleOrdersPayment"/> == <c>false</c>).
        /// </summary>
        [NotNull]
        ReadOnlyCollection<IBaseOrderEntity> Orders { get; }

        /// <summary>
        /// Идентификаторы заказов, для которых на сервере был взят лок при оплате
        /// </summary>
        ILockedObjectsToken LockedObjectsToken { get; }

        /// <summary>
        /// Изначальная сумма к оплате в базовой валюте
        /// </summary>
        decimal InitialSum { get; }

        /// <summary>
        /// Способ платежа, предлагаемый клиентом при запуске страницы оплаты.
        /// </summary>
        [CanBeNull]
        IPaymentType InitialPaymentType { get; }

        /// <summary>
        /// Словарь локов по ид заказа (заказа, в котором является payable, не список заказов)
        /// </summary>
        IDictionary<Guid, ILockHolder> LockHolders { get; }

        /// <summary>
        /// true, если производится оплата нескольких заказов,
        /// false, если оплачивается один заказ.
        /// </summary>
        bool IsMultipleOrdersPayment { get; }

        /// <summary>
        /// Дополнительные данные по доплате за отмененные позиции при мерже заказов на доставку
        /// </summary>
        DeliveryAdditionalPaymentData DeliveryAdditionalPaymentData { get; }

        /// <summary>
        /// Возвращает данные о разделении заказа на основной и дочерний (для дочерних заказов). 
        /// Если для заданного идентификатора не требуется показывать автогенерированные данные, возвращает <see cref="OrderSplitInfo.Empty"/>.
        /// </summary>
        [NotNull, Pure]
        OrderSplitInfo GetOrderSplitInfoFor(Guid orderId);

        /// <summary>
        /// Касса, с которой производится оплата для данного заказа.
        /// </summary>
        [NotNull, Pure]
        ICashRegister GetCashRegisterFor(Guid orderId);

        /// <summary>
        /// Система налогообложения для данного заказа.
        /// </summary>
        [NotNull, Pure]
        TaxationSystem GetTaxationSystemFor(Guid orderId);
    }
}
