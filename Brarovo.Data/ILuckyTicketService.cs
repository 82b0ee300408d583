using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// Интерфейс веб-сервиса, который отвечает за функционал, связанный c оплатой "счастливыми билетами"
    /// </summary>
    public interface ILuckyTicketService
    {
        /// <summary>
        /// Отменяет операцию применения скидки.
        /// </summary>
        /// <param name="discountInfo">Информация о скидке</param>
        IServiceMethodCall<object> CancelDicount(LuckyTicketDiscountInfo discountInfo);

        /// <summary>
        /// Получает информацию о карточных данных "счастливого билета".
        /// </summary>
        /// <param name="trackData">Данные карты магнитной дорожки</param>
        IServiceMethodCall<LuckyTickedBaseCardInfo> GetLuckyTicketCardInfo(MagnetTrackData trackData);

        /// <summary>
        /// Отменяет окончательное списание средств по "счастливому билету".
        /// </summary>
        /// <param name="transaction">Еще один идентификатор (отдельный от paymentId) транзакции по списанию средств со счета счастливого билета</param>
        /// <param name="chequeInfo">Информация о чеке. Ставится в одно из свойств SpecialReceipt чека</param>
        IServiceMethodCall<LuckyTicketChequeInfo> ProcessCancelPayment(string transaction, LuckyTicketChequeInfo chequeInfo);

        /// <summary>
        /// Применяет скидку на заказ/счет.
        /// </summary>
        /// <param name="orderInfo">Информация о текущем заказе/счете</param>
        /// <param name="discountInfo">Информация о скидке</param>
        IServiceMethodCall<string> ProcessDicount(OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo);

        /// <summary>
        /// Отправляет запрос по списанию средств со счета "счастливого билета".
        /// </summary>
        /// <param name="orderInfo">Информация о текущем заказе/счете</param>
        /// <param name="paymentInfo">Информация о платеже</param>
        /// <param name="chequeInfo">Информация о чеке. Ставится в одно из свойств SpecialReceipt чека</param>
        IServiceMethodCall<LuckyTicketChequeInfo> ProcessPayment(OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo);

        /// <summary>
        /// Отменяет операцию применения скидки. Тот же метод что и <see cref="CancelDicount(LuckyTicketDiscountInfo discountInfo)"/>, но исполняется асинхронно.
        /// Для часто повторяющихся событий рекомендуется использовать <see cref="CancelDicount(LuckyTicketDiscountInfo)"/>
        /// </summary> 
        /// 
        /// <param name="discountInfo">Информация о скидке</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void CancelDicount(LuckyTicketDiscountInfo discountInfo, AsyncErrorHandler errorHandler, System.Action resultHandler);

        /// <summary>
        /// Получает информацию о карточных данных "счастливого билета". Тот же метод что и <see cref="GetLuckyTicketCardInfo(MagnetTrackData trackData)"/>, но исполняется асинхронно.
        /// Для часто повторяющихся событий рекомендуется использовать <see cref="GetLuckyTicketCardInfo(MagnetTrackData)"/>
        /// </summary>         
        /// 
        /// <param name="trackData">Данные карты магнитной дорожки</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">Результат работы асинхронного метода</param>
        void GetLuckyTicketCardInfo(MagnetTrackData trackData, AsyncErrorHandler errorHandler, System.Action<Brarovo.Data.LuckyTickedBaseCardInfo> resultHandler);

        /// <summary>
        /// Отменяет окончательное списание средств по "счастливому билету". Тот же метод что и <see cref="ProcessCancelPayment(String transaction, LuckyTicketChequeInfo chequeInfo)"/>, но исполняется асинхронно.
        /// Для часто повторяющихся событий рекомендуется использовать <see cref="ProcessCancelPayment(String transaction, LuckyTicketChequeInfo chequeInfo)"/>
        /// </summary>         
        /// 
        /// <param name="transaction">Еще один идентификатор (отдельный от paymentId) транзакции по списанию средств со счета счастливого билета</param>
        /// <param name="chequeInfo">Информация о чеке. Ставится в одно из свойств SpecialReceipt чека</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">Результат работы асинхронного метода</param>
        void ProcessCancelPayment(string transaction, LuckyTicketChequeInfo chequeInfo, AsyncErrorHandler errorHandler, System.Action<LuckyTicketChequeInfo> resultHandler);

        /// <summary>
        /// Применяет скидку на заказ/счет. Тот же метод что и <see cref="ProcessDicount(OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo)"/>, но исполняется асинхронно.
        /// Для часто повторяющихся событий рекомендуется использовать <see cref="ProcessDicount(OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo)"/>
        /// </summary>
        ///  
        /// <param name="orderInfo">Информация о текущем заказе/счете</param>
        /// <param name="discountInfo">Информация о скидке</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">Результат работы асинхронного метода</param>
        void ProcessDicount(OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo, AsyncErrorHandler errorHandler, System.Action<string> resultHandler);

        /// <summary>
        /// Отправляет запрос по списанию средств со счета "счастливого билета". Тот же метод что и <see cref="ProcessPayment(OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo)"/>, но исполняется асинхронно.
        /// Для часто повторяющихся событий рекомендуется использовать <see cref="ProcessPayment(OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo)"/>
        /// </summary>          
        /// 
        /// <param name="orderInfo">Информация о текущем заказе/счете</param>
        /// <param name="paymentInfo">Информация о платеже</param>
        /// <param name="chequeInfo">Информация о чеке. Ставится в одно из свойств SpecialReceipt чека</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">Результат работы асинхронного метода</param>
        void ProcessPayment(OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo, AsyncErrorHandler errorHandler, System.Action<LuckyTicketChequeInfo> resultHandler);

        /// <summary>
        /// Отменяет операцию применения скидки. Тот же метод что и <see cref="CancelDicount(LuckyTicketDiscountInfo discountInfo, AsyncErrorHandler errorHandler, System.Action resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary> 
        /// 
        /// <param name="discountInfo">Информация о скидке</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<object> CancelDicount(LuckyTicketDiscountInfo discountInfo, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// Получает информацию о карточных данных "счастливого билета". Тот же метод что и <see cref="GetLuckyTicketCardInfo(MagnetTrackData trackData, AsyncErrorHandler errorHandler, System.Action<Brarovo.Data.LuckyTickedBaseCardInfo> resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>         
        /// 
        /// <param name="trackData">Данные карты магнитной дорожки</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<Brarovo.Data.LuckyTickedBaseCardInfo> GetLuckyTicketCardInfo(MagnetTrackData trackData, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// Отменяет окончательное списание средств по "счастливому билету". Тот же метод что и <see cref="ProcessCancelPayment(String transaction, LuckyTicketChequeInfo chequeInfo, AsyncErrorHandler errorHandler, System.Action<LuckyTicketChequeInfo> resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>         
        /// 
        /// <param name="transaction">Еще один идентификатор (отдельный от paymentId) транзакции по списанию средств со счета счастливого билета</param>
        /// <param name="chequeInfo">Информация о чеке. Ставится в одно из свойств SpecialReceipt чека</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<LuckyTicketChequeInfo> ProcessCancelPayment(string transaction, LuckyTicketChequeInfo chequeInfo, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// Применяет скидку на заказ/счет. Тот же метод что и <see cref="ProcessDicount(OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo, AsyncErrorHandler errorHandler, System.Action<string> resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary> 
        /// 
        /// <param name="orderInfo">Информация о текущем заказе/счете</param>
        /// <param name="discountInfo">Информация о скидке</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<string> ProcessDicount(OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// Отправляет запрос по списанию средств со счета "счастливого билета". Тот же метод что и <see cref="ProcessPayment(OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo, AsyncErrorHandler errorHandler, System.Action<LuckyTicketChequeInfo> resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>          
        /// 
        /// <param name="orderInfo">Информация о текущем заказе/счете</param>
        /// <param name="paymentInfo">Информация о платеже</param>
        /// <param name="chequeInfo">Информация о чеке. Ставится в одно из свойств SpecialReceipt чека</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<LuckyTicketChequeInfo> ProcessPayment(OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo, object asyncState, TimeSpan? requestTimeout = null);
    }
}
