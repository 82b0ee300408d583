/*
 * Bundles a long-running operation with an optional fiscal document request and response. Its
 * identifiers take the operation's values first and fall back to the request's values.
 */
using System;
using Brarovo.CashServer.Services.Data.FiscalDocument;

namespace Brarovo.CashServer.Services.Data.LongRunningOperations
{
    public sealed class LongRunningOperationSet
    {
        public LongRunningOperationSet(ILongRunningOperation operation, IFiscalDocumentRequestData request = null, IFiscalDocumentResponseData response = null)
        {
            Operation = operation;
            Request = request;
            Response = response;
        }

        public ILongRunningOperation Operation { get; }

        public IFiscalDocumentRequestData Request { get; }

        public IFiscalDocumentResponseData Response { get; }

        /// <summary>
        /// If neither an operation nor a request is present, OperationId and OperationType throw
        /// InvalidOperationException. In that case CashRegisterId gives Guid.Empty and the nullable
        /// ids give null. Response is never used as a fallback.
        /// </summary>
        public Guid OperationId => Operation?.Id ?? Request?.OperationId ?? throw new InvalidOperationException("operationId cannot be found");

        public Guid? OrderId => Operation?.OrderId ?? Request?.OrderId;

        public Guid CashRegisterId => Operation?.CashRegisterId ?? Request?.CashRegisterId ?? Guid.Empty;

        public Guid? SessionId => Operation?.SessionId ?? Request?.SessionId;

        public Guid? AgentId => Operation?.AgentId ?? Request?.AgentId;

        public OperationType OperationType => Operation?.OperationType ?? Request?.OperationType ?? throw new InvalidOperationException();
    }
}
