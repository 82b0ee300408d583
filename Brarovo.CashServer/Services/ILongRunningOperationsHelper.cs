/*
 * Two contracts for recording long-running fiscal operations. ILongRunningOperationBuilder is
 * fluent: each Set method returns the builder so calls can be chained, and Save returns void,
 * which ends the chain. ILongRunningOperationsHelper looks up LongRunningOperationSet records by
 * id, by predicate, or by order and operation type. It also creates or reuses builders, keeps
 * custom data for each operation, and reports cash sums before and after an operation. The
 * CashRegisterTask alias selects the FrontAgentMessages type.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.FiscalDocument;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.Data;
using CashRegisterTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CashRegisterTask;

namespace Brarovo.CashServer.Services
{
	public interface ILongRunningOperationBuilder
	{
		ILongRunningOperation Operation { get; }

		IFiscalDocumentRequestData Request { get; }

		IFiscalDocumentResponseData Response { get; }

		ILongRunningOperationBuilder SetStatus(OperationStatus status);

		ILongRunningOperationBuilder SetDefaultVerifierData(IVerifierData verifierData);

		/// <summary>
		/// Request data comes from a CashRegisterTask, and response data from an AgentPostResult.
		/// </summary>
		ILongRunningOperationBuilder SetRequestData(CashRegisterTask task);

		ILongRunningOperationBuilder SetResponseData(AgentPostResult response);

		void Save();
	}

	public interface ILongRunningOperationsHelper
	{
		LongRunningOperationSet Get(Guid operationId);
		LongRunningOperationSet TryGet(Predicate<ILongRunningOperation> predicate);
		IEnumerable<LongRunningOperationSet> GetAll(Predicate<ILongRunningOperation> predicate);
		LongRunningOperationSet TryGetCompleted(Guid orderId, OperationType operationType);
		bool HasAny(Predicate<ILongRunningOperation> predicate);

		IFiscalDocumentCustomData TryGetCustomData(Guid operationId);
		/// <summary>
		/// Uses the same operation id key as TryGetCustomData, but the name says it creates the
		/// data when none exists.
		/// </summary>
		IFiscalDocumentCustomData GetOrCreateCustomData(Guid operationId);

		ILongRunningOperationBuilder CreateBuilder(OperationType operationType, Guid? orderId = null);
		/// <summary>
		/// Full overload: the ids are nullable and default to null, except agentId, which is a
		/// plain Guid defaulting to Guid.Empty, and task defaults to null.
		/// </summary>
		ILongRunningOperationBuilder CreateBuilder(OperationType operationType,
		                                           Guid? sessionId, Guid? orderId = null, Guid? cashRegisterId = null,
		                                           Guid agentId = default, CashRegisterTask task = null);
		/// <summary>
		/// Same parameters as the full CreateBuilder overload, except that sessionId is also
		/// optional here.
		/// </summary>
		ILongRunningOperationBuilder GetOrCreateBuilder(OperationType operationType,
		                                                Guid? sessionId = null, Guid? orderId = null, Guid? cashRegisterId = null,
		                                                Guid agentId = default, CashRegisterTask task = null);
		ILongRunningOperationBuilder TryGetBuilder(Predicate<ILongRunningOperation> predicate);

		void Clean();

		/// <summary>
		/// Both sums are nullable decimals, so a missing sum comes back as null rather than zero.
		/// </summary>
		decimal? GetCashSumBefore(LongRunningOperationSet operation);
		decimal? GetCashSumAfter(LongRunningOperationSet operation);

		bool IsLocalCashRegisterOperation(LongRunningOperationSet operation);
	}
}
