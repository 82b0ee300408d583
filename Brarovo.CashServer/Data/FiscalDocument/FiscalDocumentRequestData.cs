using System;
using Brarovo.CashServer.Services.Data.FiscalDocument;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LongRunningOperations;

namespace Brarovo.CashServer.Data.FiscalDocument
{
    /// <summary>
    /// Данные для запроса на выполнения операции с фискальным документом
    /// </summary>
    [FrontRootEntity(IsUpgradable = true, IsConstant = true)]
    public sealed class FiscalDocumentRequestData : Entities.SynchronizedFrontEntity, IFiscalDocumentRequestData
    {
        #region Properties

        /// <summary>
        /// Уникальный идентификатор заказа
        /// </summary>
        public Guid? OrderId { get; set; }

        /// <summary>
        /// Идентификатор кассового рабочего места
        /// </summary>
        public Guid CashRegisterId { get; set; }

        /// <summary>
        /// Идентификатор сессии на кассе
        /// </summary>
        public Guid? SessionId { get; set; }

        /// <summary>
        /// Идентификатор кассового агента
        /// </summary>
        public Guid? AgentId { get; set; }

        /// <summary>
        /// Уникальный идентификатор операции
        /// </summary>
        public Guid OperationId { get; set; }

        /// <summary>
        /// Тип операции
        /// </summary>
        public OperationType OperationType { get; set; }

        /// <summary>
        /// Задание, полученное по REST
        /// </summary>
        public CashRegisterTask Task { get; set; }

        #endregion
    }
}
