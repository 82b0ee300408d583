using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// Интерфейс веб-сервиса, определяющего методы обработки проверок ограничений платежей
    /// </summary>
    public interface IPaymentConstraintsManager
    {
        /// <summary>
        /// Метод обработки установки новой связки между проверкой ограничения платежа и скидкой.
        /// </summary>
        /// <param name="paymentType">Тип платежа для обработки проверок ограничений</param>
        /// <param name="discountType">Тип скидки для обработки проверок ограничений</param>
        /// <param name="isUnbound">Признак отвязки скидки от проверки ограничений платежа</param>
        IServiceMethodCall<PaymentTypeDiscountConstraint> SetConstraint(PaymentType paymentType, DiscountType discountType, bool isUnbound);

        /// <summary>
        /// Метод обработки установки новой связки между проверкой ограничения платежа и скидкой. Тот же метод что и <see cref="SetConstraint(PaymentType paymentType, DiscountType discountType, bool isUnbound)"/>,
        /// но исполняется асинхронно. Для часто повторяющихся событий рекомендуется использовать <see cref="SetConstraint(PaymentType paymentType, DiscountType discountType, bool isUnbound)"/>
        /// </summary>
        /// <param name="paymentType">Тип платежа для обработки проверок ограничений</param>
        /// <param name="discountType">Тип скидки для обработки проверок ограничений</param>
        /// <param name="isUnbound">Признак отвязки скидки от проверки ограничений платежа</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void SetConstraint(PaymentType paymentType, DiscountType discountType, bool isUnbound, AsyncErrorHandler errorHandler, System.Action<PaymentTypeDiscountConstraint> resultHandler);

        /// <summary>
        /// Метод обработки установки новой связки между проверкой ограничения платежа и скидкой. Тот же метод что и <see cref="SetConstraint(PaymentType paymentType, DiscountType discountType, bool isUnbound, AsyncErrorHandler errorHandler, System.Action{PaymentTypeDiscountConstraint} resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>
        /// <param name="paymentType">Тип платежа для обработки проверок ограничений</param>
        /// <param name="discountType">Тип скидки для обработки проверок ограничений</param>
        /// <param name="isUnbound">Признак отвязки скидки от проверки ограничений платежа</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<PaymentTypeDiscountConstraint> SetConstraint(PaymentType paymentType, DiscountType discountType, bool isUnbound, object asyncState, TimeSpan? requestTimeout = null);
    }
}
