using System;
using System.Threading.Tasks;

namespace Brarovo.Data {
    /// <summary>
    /// Интерфейс сервиса для отправки почтовых сообщений.
    /// </summary>
    public interface IEmailSendingService {

        #region Методы

        /// <summary>
        /// Отправляет почтовое сообщение.
        /// </summary>
        /// <param name="request">Интересующие данные для отправки сообщения.</param>
        /// <returns>Результат выполнения.</returns>
        IServiceMethodCall<EmailSendingResultDto> SendEmail(EmailSendingRequest request);

        /// <summary>
        /// Callback form of SendEmail; resultHandler receives the sending result DTO, and transport
        /// failures reach errorHandler.
        /// </summary>
        void SendEmail(EmailSendingRequest request, AsyncErrorHandler errorHandler, Action<EmailSendingResultDto> resultHandler);

        /// <summary>
        /// Task form of SendEmail; asyncState is passed through, and a null requestTimeout leaves
        /// the timeout to the implementation.
        /// </summary>
        Task<EmailSendingResultDto> SendEmail(EmailSendingRequest request, object asyncState, TimeSpan? requestTimeout = null);

        #endregion

    }
}
