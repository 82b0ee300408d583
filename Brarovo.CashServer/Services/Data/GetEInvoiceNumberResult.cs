using Brarovo.CashServer.Services.DataExchange.Serialization.Wcf;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Результат запроса номера счет-фактуры
    /// </summary>
    [ValueObject]
    public sealed class GetEInvoiceNumberResult
    {
        /// <summary>
        /// Номер счет-фактуры
        /// </summary>
        public string EInvoiceNumber { get; }
        /// <summary>
        /// Признак успешности выполнения запроса
        /// </summary>
        public bool Succeeded { get; }
        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        [CanBeNull]
        public string Message { get; }

        /// <summary>
        /// Nothing is validated. A failed result may still carry a number, and a successful one may
        /// carry a message.
        /// </summary>
        public GetEInvoiceNumberResult(string eInvoiceNumber, bool succeeded, [CanBeNull] string message)
        {
            this.EInvoiceNumber = eInvoiceNumber;
            this.Succeeded = succeeded;
            this.Message = message;
        }
    }
}
