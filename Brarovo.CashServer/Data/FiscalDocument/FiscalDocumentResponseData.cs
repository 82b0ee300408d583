using Brarovo.CashServer.Services.Data.FiscalDocument;
using Brarovo.Data;
using System;

namespace Brarovo.CashServer.Data.FiscalDocument
{
    /// <summary>
    /// Данные для ответов выполнения длительных операций c фискальными документами
    /// </summary>
    [FrontRootEntity(IsUpgradable = true, IsConstant = true)]
    public sealed class FiscalDocumentResponseData : Entities.SynchronizedFrontEntity, IFiscalDocumentResponseData
    {
        /// <summary>
        /// Уникальный идентификатор операции
        /// </summary>
        public Guid OperationId { get; set; }

        /// <summary>
        /// Дата и время
        /// </summary>
        public DateTime? DateTime { get; set; }

        /// <summary>
        /// Регистрационный номер ККТ
        /// </summary>
        public string RegistrationNumber { get; set; }

        /// <summary>
        /// Номер ФД
        /// </summary>
        public string FsDocumentNumber { get; set; }

        /// <summary>
        /// Признак ФД
        /// </summary>
        public string FiscalSign { get; set; }

        /// <summary>
        /// Сумма расчета или корректировки
        /// </summary>
        public decimal? Sum { get; set; }

        /// <summary>
        /// Результат выполнения операции
        /// </summary>
        public AgentPostResult Result { get; set; }
    }
}
