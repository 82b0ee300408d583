using System;
using Brarovo.CashServer.Services.Data.Documents;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class DocumentExtensions
	{
		/// <summary>
		/// Returns FromList when the document names a source store and FromCookingPlaceType when it
		/// does not; only incoming, internal transfer, outgoing, utilization, inventory and
		/// performer outgoing documents have a source store at all.
		/// </summary>
		public static StoreSelectionMode GetSourceStoreSelectionMode(this IDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}

			switch (document.DocumentType)
			{
				case DocumentType.Incoming:
				case DocumentType.InternalTransfer:
				case DocumentType.Outgoing:
				case DocumentType.Utilization:
				case DocumentType.Inventory:
				case DocumentType.PerformerOutgoings:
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
