using Brarovo.CashServer.Services.Data.LongRunningOperations;
using System;

namespace Brarovo.CashServer.Data.FiscalDocument
{
    /// <summary>
    /// Дополнительные данные ответов фискального оператора, которые загружает CashServer Agent.
    /// Данные хранятся на Front и синхронизируются на сервер
    /// </summary>
    [FrontRootEntity(IsUpgradable = true)]
    public sealed class FiscalDocumentCustomData : FrontEntity, IFiscalDocumentCustomData
    {
        /// <summary>
        /// Уникальный идентификатор операции
        /// </summary>
        public Guid OperationId { get; set; }

        /// <summary>
        /// Данные ответов фискального оператора, которые загружает CashServer Agent
        /// </summary>
        public string CustomData { get; set; }
    }
}
