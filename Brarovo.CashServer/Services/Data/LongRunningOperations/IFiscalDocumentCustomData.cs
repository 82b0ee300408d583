/*
 * Settable pairing of an operation Guid with a free-form custom data string, typed as a root front
 * entity.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.LongRunningOperations
{
	public interface IFiscalDocumentCustomData : IFrontEntity, IRootEntity
	{
		Guid OperationId { get; set; }
		string CustomData { get; set; }
	}
}
