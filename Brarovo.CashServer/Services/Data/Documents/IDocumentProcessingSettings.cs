/*
 * Six nullable TimeSpan defaults named after document kinds; each may be absent rather than forced
 * to zero.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Documents
{
	public interface IDocumentProcessingSettings
	{
		TimeSpan? IncomingInventoryDefaultTime { get; }
		TimeSpan? InternalTransferDefaultTime { get; }
		TimeSpan? TransformationDefaultTime { get; }
		TimeSpan? ProductionDefaultTime { get; }
		TimeSpan? WriteoffDefaultTime { get; }
		TimeSpan? OutgoingInvoiceDefaultTime { get; }
	}
}
