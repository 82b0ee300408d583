using System;
using Brarovo.CashServer.Services.Data.Documents;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class DocumentExtensions
	{
		/// <summary>
		/// Returns FromList when the document names a source store and FromCookingPlaceType when it
		/// does not; only incoming inventory, internal transfer, outgoing invoice, write-off,
		/// inventory and production documents have a source store at all.
		/// </summary>
		public static StoreSelectionMode GetSourceStoreSelectionMode(this IDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}

			switch (document.DocumentType)
			{
				case DocumentType.IncomingInventory:
				case DocumentType.InternalTransfer:
				case DocumentType.OutgoingInvoice:
				case DocumentType.Writeoff:
				case DocumentType.Inventory:
				case DocumentType.Production:
					return document.SourceStore != null
						? StoreSelectionMode.FromList
						: StoreSelectionMode.FromCookingPlaceType;
				default:
					return StoreSelectionMode.NotApplicable;
			}
		}

		/// <summary>
		/// Same rule for the destination side, which only internal transfer, production and
		/// transformation documents have.
		/// </summary>
		public static StoreSelectionMode GetDestinationStoreSelectionMode(this IDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}

			switch (document.DocumentType)
			{
				case DocumentType.InternalTransfer:
				case DocumentType.Production:
				case DocumentType.Transformation:
					return document.DestinationStore != null
						? StoreSelectionMode.FromList
						: StoreSelectionMode.FromCookingPlaceType;
				default:
					return StoreSelectionMode.NotApplicable;
			}
		}
	}
}
