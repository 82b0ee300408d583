/*
 * Reads and creates long-running fiscal operations kept in the front entity store, each linked by
 * operation id to fiscal-document request, response and custom data records. Lookups go through
 * CollectOperationSet, which takes the first request and response for an operation. When one is
 * missing but can be rebuilt from the operation's own Task or Result, it creates and saves it
 * before returning the set. Builders wrap a set for further work; CreateBuilder saves a new
 * operation, and a request when a task is given, before returning. TryGetCompleted also falls back
 * to older request/response pairs that have no operation record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.CashServer.Data.FiscalDocument;
using Brarovo.CashServer.Data.LongRunningOperations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FiscalDocument;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Extensions;

using System.Linq;

namespace Brarovo.CashServer.Helpers
{
    internal sealed class LongRunningOperationsHelper : ILongRunningOperationsHelper
    {
        private IEntitiesManager entities;
        private ILocalDevicesService localDevices;

        public LongRunningOperationsHelper(IEntitiesManager entities, ILocalDevicesService localDevices)
        {
            this.entities = entities;
            this.localDevices = localDevices;
        }

        /// <summary>
        /// Builds the full set (operation, request, response) for one operation id via
        /// CollectOperationSet.
        /// </summary>
        public LongRunningOperationSet Get(Guid operationId)
        {
            var operation = entities.FrontEntities.Get<ILongRunningOperation>(operationId);
            return CollectOperationSet(operation);
        }

        public LongRunningOperationSet TryGet(Predicate<ILongRunningOperation> predicate)
        {
            // Because GetAll is an iterator, FirstOrDefault stops after the first match, so at
            // most one set is collected and at most one operation has its records restored.
            return GetAll(predicate).FirstOrDefault();
        }

        /// <summary>
        /// Sets are built, and missing records restored, only as the caller enumerates; enumerating
        /// twice runs the store query and the collection again.
        /// </summary>
        public IEnumerable<LongRunningOperationSet> GetAll(Predicate<ILongRunningOperation> predicate)
        {
            var operations = entities.FrontEntities.GetAll<ILongRunningOperation>(op => predicate(op));
            foreach (var operation in operations)
            {
                yield return CollectOperationSet(operation);
            }
        }

        public LongRunningOperationSet TryGetCompleted(Guid orderId, OperationType operationType)
        {
            // A completed operation for the order and type is preferred; e.g. if an order has a
            // New and a Completed operation of the same type, the Completed one is returned.
            var operation = TryGet(op =>
                op.OrderId == orderId && 
                op.OperationType == operationType &&
                op.Status == OperationStatus.Completed);
            if (operation != null)
            {
                return operation;
            }

            // Здесь разбираются операции печати старого формата (фронт 9.1 и ниже) - CashMessage.
            // Выполнять будут задачи вида: запечатать заказ, закрыть сессию.
            var allRequests = entities.FrontEntities.GetAll<IFiscalDocumentRequestData>(
                op => op.OrderId == orderId && op.OperationType == operationType);
            foreach (var request in allRequests)
            {
                // A legacy request counts as completed only if some response with its operation id
                // reports Success == true; a failed response or a null Result is skipped and the
                // next request is tried.
                var response = entities.FrontEntities.GetAll<IFiscalDocumentResponseData>(op => op.OperationId == request.OperationId && op.Result?.Success == true).FirstOrDefault();
                if (response != null)
                {
                    // The set has no operation record, so callers must not assume Operation is
                    // non-null.
                    return new LongRunningOperationSet(null, request, response);
                }
            }

            // Returns null when neither the new records nor the legacy ones show a completed
            // operation.
            return null;
        }

        public bool HasAny(Predicate<ILongRunningOperation> predicate)
        {
            // Any stops at the first match and builds no operation sets, so unlike TryGet this
            // never restores records.
            return entities.FrontEntities.GetAll<ILongRunningOperation>(op => predicate(op)).Any();
        }

        public IFiscalDocumentCustomData TryGetCustomData(Guid operationId)
        {
            return entities.FrontEntities.GetAll<IFiscalDocumentCustomData>(r => r.OperationId == operationId).FirstOrDefault();
        }

        public IFiscalDocumentCustomData GetOrCreateCustomData(Guid operationId)
        {
            // Once a record has been saved, later calls for the same id find it here instead of
            // creating another.
            var operation = TryGetCustomData(operationId);
            if (operation != null)
                return operation;

            operation = new FiscalDocumentCustomData
            {
                OperationId = operationId
            };
            operation.Save();
            return operation;
        }

        public ILongRunningOperationBuilder CreateBuilder(OperationType operationType, Guid? orderId = null)
        {
            // No session, cash register or task is given, so no request record is created and
            // CashRegisterId becomes Guid.Empty; the agent is the local terminal's, or Guid.Empty
            // when there is no local terminal.
            return CreateBuilder(operationType, null, orderId, null, localDevices.LocalTerminal?.AgentId ?? Guid.Empty, null);
        }

        public ILongRunningOperationBuilder CreateBuilder(OperationType operationType, Guid? sessionId, Guid? orderId, Guid? cashRegisterId, Guid agentId, CashRegisterTask task)
        {
            // В данной ситуации гарантированно заполнен либо идентификатор кассового аппарата, либо идентификатор терминала
            Guid deviceId = cashRegisterId ?? task?.DeviceId ?? Guid.Empty;

            // deviceId falls back from the explicit cash register to the task's device and then to
            // Guid.Empty; e.g. cashRegisterId null and task.DeviceId D gives D.
            var operation = new LongRunningOperation
            {
                OperationType = operationType,
                SessionId = sessionId,
                OrderId = orderId,
                AgentId = agentId,
                CashRegisterId = deviceId,
                Status = OperationStatus.New
            };
            // The operation is saved first; the request built below refers to it through
            // operation.Id.
            operation.Save();

            FiscalDocumentRequestData request = null;
            // Without a task no request record is written, and the builder starts with a null
            // request.
            if (task != null)
            {
                request = new FiscalDocumentRequestData
                {
                    OperationId = operation.Id,
                    AgentId = agentId,
                    CashRegisterId = deviceId,
                    OrderId = orderId,
                    OperationType = operationType,
                    Task = task
                };

                request.Save();
            }

            // A new operation never has a response yet, so the builder starts without one.
            return new LongRunningOperationBuilder(operation, request, null);
        }

        public ILongRunningOperationBuilder GetOrCreateBuilder(OperationType operationType, Guid? sessionId, Guid? orderId, Guid? cashRegisterId, Guid agentId, CashRegisterTask task)
        {
            Guid deviceId = cashRegisterId ?? task?.DeviceId ?? Guid.Empty;
            // Reuses the first stored operation with the same device and type; session and order
            // are checked only when supplied, so orderId null matches any order. Status is not
            // checked, so a completed operation is reused too.
            var operationSet = TryGet(op => op.CashRegisterId == deviceId &&
                op.OperationType == operationType &&
                (!sessionId.HasValue || op.SessionId == sessionId) &&
                (!orderId.HasValue || op.OrderId == orderId));

            if (operationSet != null)
            {
                return new LongRunningOperationBuilder(
                    operationSet.Operation,
                    operationSet.Request,
                    operationSet.Response);
            }

            // The original arguments are passed on, so CreateBuilder derives the same deviceId
            // that was searched for.
            return CreateBuilder(operationType, sessionId, orderId, cashRegisterId, agentId, task);
        }

        public ILongRunningOperationBuilder TryGetBuilder(Predicate<ILongRunningOperation> predicate)
        {
            // Returns null when nothing matches; otherwise the builder wraps the collected set,
            // including any existing response.
            var operationSet = TryGet(predicate);
            if (operationSet == null)
            {
                return null;
            }

            return new LongRunningOperationBuilder(operationSet.Operation, operationSet.Request, operationSet.Response);
        }

        public void Clean()
        {
            // Every operation, request, response and custom-data record in the front store is
            // deleted, not only those for one order or device.
            var operations = entities.FrontEntities.GetAll<ILongRunningOperation>();
            var requests = entities.FrontEntities.GetAll<IFiscalDocumentRequestData>();
            var responses = entities.FrontEntities.GetAll<IFiscalDocumentResponseData>();
            var customData = entities.FrontEntities.GetAll<IFiscalDocumentCustomData>();
            entities.FrontEntities.Delete(operations);
            entities.FrontEntities.Delete(requests);
            entities.FrontEntities.Delete(responses);
            entities.FrontEntities.Delete(customData);
        }

        public decimal? GetCashSumBefore(LongRunningOperationSet operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            // The sum is read from the operation's DefaultVerifierData; a legacy set with no
            // Operation, as TryGetCompleted can return, gives null rather than throwing.
            var fiscalResult = operation.Operation?.DefaultVerifierData;

            return fiscalResult?.CashSumBefore ?? null;
        }

        public decimal? GetCashSumAfter(LongRunningOperationSet operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            // Same source as GetCashSumBefore; null when there is no operation or no verifier
            // data.
            var fiscalResult = operation.Operation?.DefaultVerifierData;

            return fiscalResult?.CashSumAfter ?? null;
        }

        public bool IsLocalCashRegisterOperation(LongRunningOperationSet operationSet)
        {
            if (operationSet == null)
                throw new ArgumentNullException(nameof(operationSet));

            // An explicit agent id decides on its own: the operation is local only if it equals
            // the configured cash server agent id.
            if (operationSet.AgentId.HasValue)
            {
                return operationSet.AgentId.Value == ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            }

            // Такой код неэффективен, но на данный момент будет достаточно.
            // Не хочу лишний раз ходить в базу данных, тем более что ICashRegisterDataModelDB так и не выпилено.
            return localDevices.CashRegisters.Any(cr => cr.Id == operationSet.CashRegisterId);
        }

        private LongRunningOperationSet CollectOperationSet(ILongRunningOperation operation)
        {
            // Only the first request and the first response with this operation id are used; any
            // others are ignored.
            var request = entities.FrontEntities.GetAll<IFiscalDocumentRequestData>(
                r => r.OperationId == operation.Id)
                .FirstOrDefault();

            var response = entities.FrontEntities.GetAll<IFiscalDocumentResponseData>(
                r => r.OperationId == operation.Id)
                .FirstOrDefault();

            // This may create and save missing request or response records, so reading a set can
            // write to the store.
            RMS59753RestoreFiscalDataWorkaround(operation, ref request, ref response);

            return new LongRunningOperationSet(operation, request, response);
        }

        private void RMS59753RestoreFiscalDataWorkaround(ILongRunningOperation operation, ref IFiscalDocumentRequestData request, ref IFiscalDocumentResponseData response)
        {
            // A request is rebuilt from the operation's Task only when a device id is known,
            // either on the operation or on the task.
            if (request == null && operation.Task != null)
            {
                var cashRegisterId = operation.CashRegisterId ?? operation.Task?.DeviceId;
                if (cashRegisterId != null)
                {
                    request = new FiscalDocumentRequestData()
                    {
                        OperationId = operation.Id,
                        AgentId = operation.AgentId,
                        CashRegisterId = cashRegisterId.Value,
                        OrderId = operation.OrderId,
                        OperationType = operation.OperationType,
                        Task = operation.Task
                    };

                    // Saving the rebuilt request lets later lookups find it directly.
                    request.Save();
                }
            }

            // На стороне check-агента (Atol agent) операция не воспроизводилась успешно (зависание или как то так), поэтому результат не был записан в request log.
            if (response == null && operation.Result != null)
            {
                // The response is rebuilt from the Result stored on the operation itself and
                // saved, so later lookups by operation id find it.
                response = new FiscalDocumentResponseData()
                {
                    OperationId = operation.Id,
                    Result = operation.Result
                };

                response.Save();
            }
        }
    }
}
