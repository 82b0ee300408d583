/*
 * Read-only view of a document entity with a Guid id: source and destination stores and users, a
 * type with its settings, author and authorizer, items, a number, a section, a sent flag and a
 * comment.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Documents
{
	public interface IDocument : IEntity, IWithId<Guid>
	{
		IStore DestinationStore { get; }
		IUser DestinationCustomer { get; }
		IStore SourceStore { get; }
		IUser Counteragent { get; }
		DocumentType DocumentType { get; }
		IDocumentTypeSettings Settings { get; }
		IConfigurablePaymentType Type { get; }
		DateTime SavedTime { get; }
		IUser Author { get; }
		IUser AuthorizedBy { get; }
		/// <summary>
		/// IReadOnlyList, so callers can index items but cannot add or remove them through this
		/// view.
		/// </summary>
		IReadOnlyList<IDocumentItem> Items { get; }
		int Number { get; }
		IRestaurantSection RestaurantSection { get; }
		bool IsSentToServer { get; }
		string Comment { get; }
	}
}
