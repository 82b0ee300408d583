using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Результат исполнения задачи на получение значений фискальных тегов
    /// </summary>
    public sealed class FiscalTagsResult : AgentOkDeviceResult
    {
        /// <summary>
        /// This constructor exists only for deserialization; code should call the public
        /// constructor.
        /// </summary>
        [Obsolete]
        private FiscalTagsResult()
        {
        }

        public FiscalTagsResult(
            Guid? agentId,
            long localTime,
            string name,
            Guid? taskId,
            bool success,
            string message,
            bool warnings,
            Guid? deviceId,
            int documentType,
            List<FiscalTag> tags)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            // DocumentType stays a raw int, so the values the agent returns are kept as received.
            DocumentType = documentType;
            Tags = tags;
        }

        /// <summary>
        /// Тип запроса, по которому была пробита фискальная квитанция запрса
        /// </summary>
        public int DocumentType { get; private set; }

        /// <summary>
        /// Ответ, содержащий тэги с их значениями
        /// </summary>
        public List<FiscalTag> Tags { get; private set; }
    }
}
