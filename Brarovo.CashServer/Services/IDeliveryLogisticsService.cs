using System;
using JetBrains.Annotations;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис для взаимодействия с терминалом доставки.
    /// </summary>
    public interface IDeliveryLogisticsService
    {
        /// <param name="request">Данные для запроса.</param>
        /// <param name="resultHandler">
        /// Обработчик результата.
        /// </param>
        /// <param name="errorCancelAsyncCallHandler">
        /// Обработчик, вызываемый при отмене запроса из-за ошибки.
        /// </param>
        void SendAssignCouriersToOrdersRequest(
            [NotNull] AssignCouriersToOrdersRequestDto request,
            [NotNull] AsyncResultHandler<AssignCouriersToOrdersResponseDto> resultHandler,
            [NotNull] AsyncErrorHandler errorCancelAsyncCallHandler);

        /// <param name="request">Запрос на расчет.</param>
        /// <param name="resultHandler">
        /// Обработчик результата.
        /// </param>
        /// <param name="errorCancelAsyncCallHandler">
        /// Обработчик, вызываемый при отмене запроса из-за ошибки.
        /// </param>
        void SendCalculateCourierComeBackTime(
            [NotNull] CourierComeBackTimeRequestDto request,
            [NotNull] AsyncResultHandler<CourierComeBackTimeResponseDto> resultHandler,
            [NotNull] AsyncErrorHandler errorCancelAsyncCallHandler);

        /// <summary>
        /// Stores a courier's come-back time for one delivery, keyed by both deliveryId and
        /// courierId. It is synchronous, unlike the Send requests above, which report back only
        /// through resultHandler or errorCancelAsyncCallHandler. Those requests take all three
        /// arguments marked NotNull, so callers must pass both handlers.
        /// </summary>
        void SaveCourierComeBackTime(
            Guid deliveryId,
            Guid courierId,
            DateTime comeBackTime);

        /// <summary>
        /// Проверяет что сервис включен
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Address of the delivery terminal that this service talks to; check IsEnabled before
        /// sending requests.
        /// </summary>
        string DeliveryTerminalAddress { get; }
    }
}
