/*
 * Combines the document view with synchronization, root-entity and lock contracts, and adds
 * CreateBuilder, which returns an IDocumentBuilder.
 */
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Documents
{
	public interface IDocumentEntity : IDocument, ISynchronizedFrontEntity, IRootEntity, LockInfo.ILockable
	{
		IDocumentBuilder CreateBuilder();
	}
}
