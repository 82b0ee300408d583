/*
 * Mutable record of a long-running operation: optional order, register and session ids, a
 * read-only agent id, a type, a status and default verifier data.
 */
using System;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Data;
using Brarovo.Framework.Data;
using CashRegisterTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CashRegisterTask;

namespace Brarovo.CashServer.Services.Data.LongRunningOperations
{
	public interface ILongRunningOperation : IFrontEntity, IRootEntity
	{
		Guid? OrderId { get; set; }
		Guid? CashRegisterId { get; set; }
		Guid? SessionId { get; set; }
		/// <summary>
		/// Only a getter, unlike the other ids, so it cannot be set through this interface.
		/// </summary>
		Guid? AgentId { get; }
		OperationType OperationType { get; set; }
		OperationStatus Status { get; set; }
		IVerifierData DefaultVerifierData { get; set; }

		#region Deprecated Properties
		/// <summary>
		/// Obsolete members still compile but raise a warning at each use, and implementations must
		/// still provide them.
		/// </summary>
		[Obsolete]
		string CustomData { get; set; }

		[Obsolete]
		CashRegisterTask Task { get; set; }

		[Obsolete]
		AgentPostResult Result { get; set; }
		#endregion


	}
}
