/*
 * Read-only request record, synchronized as a root entity, that ties an operation Guid to a cash
 * register, an operation type and a CashRegisterTask, with optional order, session and agent ids.
 */
using System;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.FiscalDocument
{
	public interface IFiscalDocumentRequestData : ISynchronizedFrontEntity, IRootEntity
	{
		Guid OperationId { get; }
		Guid? OrderId { get; }
		Guid CashRegisterId { get; }
		Guid? SessionId { get; }
		Guid? AgentId { get; }
		OperationType OperationType { get; }
		CashRegisterTask Task { get; }
	}
}
