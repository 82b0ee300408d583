/*
 * Wraps a long-running operation together with its fiscal request and response data, and records
 * which of the three has been changed. The Set* methods change the operation in place. For request
 * and response they build new entities through CreateRequestFrom and CreateResponseFrom. Save then
 * writes only the changed parts. When it replaces a request or response, it deletes the previously
 * saved entity first and then saves the new one. Callers make their Set* calls and then call Save,
 * which clears the change flags.
 */
namespace Brarovo.CashServer.Data.LongRunningOperations
{
    using System;
    
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data.FiscalDocument;
    using Brarovo.CashServer.Services.Data.FrontAgentMessages;
    using Brarovo.CashServer.Services.Data.LongRunningOperations;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;

    using Data = Brarovo.CashServer.Data.FiscalDocument;
#pragma warning disable 618
    using ServicesData = Brarovo.CashServer.Services.Data.LongRunningOperations;
    using CashRegisterTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CashRegisterTask;

    /// <summary>
    /// Построитель долгосрочной операции.
    /// </summary>
    public sealed class LongRunningOperationBuilder : ILongRunningOperationBuilder
    {
        /// <summary>
        /// Данные долгосрочной операции.
        /// </summary>
        private readonly ILongRunningOperation operation;

        /// <summary>
        /// Данные для запроса.
        /// </summary>
        private IFiscalDocumentRequestData request;

        /// <summary>
        /// Данные для ответа.
        /// </summary>
        private IFiscalDocumentResponseData response;

        /// <summary>
        /// Данные для запроса (сохраненные).
        /// </summary>
        private IFiscalDocumentRequestData savedRequest;

        /// <summary>
        /// Данные для ответа (сохраненные).
        /// </summary>
        private IFiscalDocumentResponseData savedResponse;

        /// <summary>
        /// Изменилась ли долгосрочная операция.
        /// </summary>
        private bool operationChanged;

        /// <summary>
        /// Изменились ли данные для запроса.
        /// </summary>
        private bool requestChanged;

        /// <summary>
        /// Изменились ли данные для ответа.
        /// </summary>
        private bool responseChanged;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="operation">Долгосрочная операция.</param>
        /// <param name="request">Запрос.</param>
        /// <param name="response">Ответ.</param>
        public LongRunningOperationBuilder(
            ILongRunningOperation operation,
            IFiscalDocumentRequestData request = null,
            IFiscalDocumentResponseData response = null)
        {
            // The operation is required, and a null one throws at once. The incoming request and
            // response may be null.
            this.operation = operation ?? throw new ArgumentNullException(nameof(operation));
            this.request = request;
            this.response = response;

            this.operationChanged = false;
            this.requestChanged = false;
            this.responseChanged = false;

            // The saved copies start as the passed entities, so the first Save that replaces one
            // of them knows which stored entity to delete.
            this.savedRequest = request;
            this.savedResponse = response;
        }

        /// <summary>
        /// Долгосрочная операция.
        /// </summary>
        public ILongRunningOperation Operation => this.operation;

        /// <summary>
        /// Данные для запроса.
        /// </summary>
        public IFiscalDocumentRequestData Request => this.request;

        /// <summary>
        /// Данные для ответа.
        /// </summary>
        public IFiscalDocumentResponseData Response => this.response;

        /// <summary>
        /// Устанавливает статус долгосрочной операции.
        /// </summary>
        /// <param name="status">Статус.</param>
        public ILongRunningOperationBuilder SetStatus(ServicesData.OperationStatus status)
        {
            this.operation.Status = status;

            // Marks the operation dirty so that Save calls operation.Save.
            this.operationChanged = true;

            return this;
        }

        /// <summary>
        /// Устанавливает данные для проверки долгосрочной операции.
        /// </summary>
        /// <param name="verifierData">Данные для проверки.</param>
        public ILongRunningOperationBuilder SetDefaultVerifierData(ServicesData.IVerifierData verifierData)
        {
            this.operation.DefaultVerifierData = verifierData;

            this.operationChanged = true;

            return this;
        }

        /// <summary>
        /// Устанавливает данные запроса.
        /// </summary>
        /// <param name="task">Задача агенту/кухне.</param>
        public ILongRunningOperationBuilder SetRequestData(CashRegisterTask task)
        {
            // If there is no current task and no new one, nothing changes and no flag is set.
            if ((this.request?.Task == null) && (task == null))
            {
                return this;
            }

            // A change is found when exactly one side has a task, or when both do and their XML
            // forms differ ordinally. By short-circuit, the XML comparison is reached only when
            // both tasks are non-null. The both-null case has already returned.
            var isRequestDataChanged = (this.request?.Task == null) && (task != null)
                || (this.request?.Task != null) && (task == null)
                || !string.Equals(
                    ServiceFactory.Instance.Serialization.ToXml(this.request.Task),
                    ServiceFactory.Instance.Serialization.ToXml(task),
                    StringComparison.Ordinal);

            if (!isRequestDataChanged)
            {
                return this;
            }

            // A new request entity is built rather than editing the current one. Its identifiers
            // are copied from the current request, or else from the operation.
            this.requestChanged = true;

            var request = this.CreateRequestFrom(this.request, task);

            // Keeps the operation's CashRegisterId equal to the task's DeviceId. A null task sets
            // it to null, and the operation is then marked dirty.
            if (this.operation != null && this.operation.CashRegisterId != task?.DeviceId)
            {
                this.operation.CashRegisterId = task?.DeviceId;
                this.operationChanged = true;
            }

            // The old request stays in savedRequest until Save deletes it.
            this.request = request;

            return this;
        }

        /// <summary>
        /// Устанавливает данные ответа.
        /// </summary>
        /// <param name="agentResult">Ответ агента/кухни.</param>
        public ILongRunningOperationBuilder SetResponseData(AgentPostResult agentResult)
        {
            // Unlike the request, the response is marked changed on every call, with no
            // comparison, and a new response entity is built each time.
            this.responseChanged = true;

            var response = this.CreateResponseFrom(this.response, agentResult);

            this.response = response;

            return this;
        }

        /// <summary>
        /// Сохраняет долгосрочную операцию и данные.
        /// </summary>
        public void Save()
        {
            // Save works in a fixed order: operation, then request, then response.
            if (this.operationChanged && this.operation != null)
            {
                this.operation.Save();
            }

            if (this.requestChanged)
            {
                if (this.savedRequest != null)
                {
                    // Deletes the previously persisted request before saving the new one, so only
                    // one request entity is kept per replacement.
                    ServiceFactory.Instance.FrontEntities.Delete(this.savedRequest);
                }

                if (this.request != null)
                {
                    this.request.Save();
                }

                // The new request becomes the saved one, so the next replacement deletes it.
                this.savedRequest = this.request;
            }

            if (this.responseChanged)
            {
                if (this.savedResponse != null)
                {
                    ServiceFactory.Instance.FrontEntities.Delete(this.savedResponse);
                }

                if (this.response != null)
                {
                    this.response.Save();
                }

                // The same replace pattern as for the request: the new response becomes the one
                // the next Save will delete.
                this.savedResponse = this.response;
            }

            // The flags are reset, so calling Save again with no Set* in between writes nothing.
            this.operationChanged = false;
            this.requestChanged = false;
            this.responseChanged = false;
        }

        /// <summary>
        /// Создает данные для запроса.
        /// </summary>
        /// <param name="source">Исходные данные запроса.</param>
        /// <param name="task">Задача агенту/кухне.</param>
        public Data.FiscalDocumentRequestData CreateRequestFrom(
            IFiscalDocumentRequestData source,
            CashRegisterTask task)
        {
            // At least one of source or operation must be present, because OperationId and
            // OperationType come from one of them.
            if (source == null && this.operation == null)
            {
                throw new ArgumentNullException("Both source and operation cannot be null");
            }

            // Each field comes from source first, then from the operation. For CashRegisterId the
            // task's DeviceId comes next, and Guid.Empty last. For example, with no source, an
            // operation with no CashRegisterId and a task with DeviceId X, the field gets X; with
            // all three missing it gets Guid.Empty.
            var request =
                new Data.FiscalDocumentRequestData
                {
                    OperationId = source != null ? source.OperationId : this.operation.Id,
                    OperationType = source != null ? source.OperationType : this.operation.OperationType,
                    OrderId = source?.OrderId ?? this.operation?.OrderId,
                    CashRegisterId = source?.CashRegisterId ?? this.operation?.CashRegisterId ?? task?.DeviceId ?? System.Guid.Empty,
                    SessionId = source?.SessionId ?? this.operation?.SessionId,
                    AgentId = source?.AgentId ?? this.operation?.AgentId,
                    Task = task
                };

            return request;
        }

        /// <summary>
        /// Создает данные для ответа.
        /// </summary>
        /// <param name="source">Исходные данные ответа.</param>
        /// <param name="agentResult">Ответ агента/кухни.</param>
        public Data.FiscalDocumentResponseData CreateResponseFrom(
            IFiscalDocumentResponseData source,
            AgentPostResult agentResult)
        {
            if (source == null && this.operation == null)
            {
                throw new ArgumentNullException("Both source and operation cannot be null");
            }

            // The fiscal fields (date, registration number, document number, sign, sum) carry over
            // from source, and are null when there is no source. OperationId then falls back to
            // the operation's Id. Result is always the new agent result.
            var response = new Data.FiscalDocumentResponseData
            {
                OperationId = source != null ? source.OperationId : this.operation.Id,
                DateTime = source?.DateTime,
                RegistrationNumber = source?.RegistrationNumber,
                FsDocumentNumber = source?.FsDocumentNumber,
                FiscalSign = source?.FiscalSign,
                Sum = source?.Sum,
                Result = agentResult
            };

            return response;
        }
    }
#pragma warning restore 618
}
