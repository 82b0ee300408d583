using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Модель окна предварительной оплаты
    /// </summary>
    public interface IPreliminaryPaymentModel : IPrepayModelBase, IDisposable
    {
        /// <summary>
        /// Возвращает необходимые дополнительные данные для оплаты
        /// </summary>
        DeliveryAdditionalPaymentData AdditionalPaymentData { get; }

        /// <summary>
        /// Возвращает признак того что окно попапа предназначено для редактирования блюда кассой
        /// </summary>
        Boolean              EditMode         { get; }

        /// <summary>
        /// Возвращает признак того что предварительный чек может быть напечатан/заказ может быть подтвержден
        /// </summary>
        Boolean              CanPay           { get; }

        /// <summary>
        /// Возвращает сумму сдачи
        /// </summary>
        decimal              ChangeSum        { get; }

    }
}
