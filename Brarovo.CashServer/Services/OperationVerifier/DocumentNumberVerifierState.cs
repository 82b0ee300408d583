using System;
using Brarovo.CashServer.Services.Data.LongRunningOperations;

namespace Brarovo.CashServer.Services.OperationVerifier
{
    /// <summary>
    /// Данные проверщика пробития для номеров документов.
    /// Наличие номера документа означает, что в него включено выполнение соотв. фискальной операции.  
    /// </summary>
    [Serializable]
    public sealed class DocumentNumberVerifierState : IVerifierData
    {
        /// <summary>
        /// Последний фискальный номер документа фискального устройства.
        /// </summary>
        public int? FnDocumentNumber { get; set; }
        /// <summary>
        /// Последний статус смены фискального устройства.
        /// </summary>
        public int? FnSessionStatus { get; set; }
        /// <summary>
        /// Сумма в ящике до проведения операции.
        /// </summary>
        public decimal? CashSumBefore { get; set; }
        /// <summary>
        /// Сумма в ящике после проведения операции.
        /// </summary>
        public decimal? CashSumAfter { get; set; }
    }
}
