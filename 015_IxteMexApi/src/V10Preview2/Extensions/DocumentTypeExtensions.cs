using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Documents;
using DocumentTypeDto = IxteMex.Api.Data.Documents.DocumentType;

namespace IxteMex.Api.V10Preview2.Extensions
{
	internal static class DocumentTypeExtensions
	{
		/// <summary>
		/// Covers nine document types. A server type that is not listed throws KeyNotFoundException
		/// instead of being skipped.
		/// </summary>
		private static readonly IDictionary<DocumentType, DocumentTypeDto> ServerDocumentTypeToApiDocumentType = new Dictionary<DocumentType, DocumentTypeDto>
		{
			{ DocumentType.INVENTORY_ADJUSTMENT, DocumentTypeDto.INVENTORY_ADJUSTMENT},
			{ DocumentType.INTERNAL_INVOICE, DocumentTypeDto.INTERNAL_INVOICE },
			{ DocumentType.PRODUCTION_AND_SEMIFINISHED, DocumentTypeDto.PRODUCTION_AND_SEMIFINISHED},
			{ DocumentType.SALE, DocumentTypeDto.SALE},
			{ DocumentType.WRITE_OFF, DocumentTypeDto.WRITE_OFF},
			{ DocumentType.COST_ITEMS, DocumentTypeDto.COST_ITEMS },
			{ DocumentType.SALE_RETURN, DocumentTypeDto.SALE_RETURN },
			{ DocumentType.INCOMING_INVOICE, DocumentTypeDto.INCOMING_INVOICE},
			{ DocumentType.ADVANCED_INCOMING_INVOICE, DocumentTypeDto.ADVANCED_INCOMING_INVOICE }
		};

		/// <exception cref="KeyNotFoundException">Value is not defined in <see cref="DocumentType"/> enum.</exception>
		public static DocumentTypeDto ToApiDocumentType(this DocumentType type)
		{
			return ServerDocumentTypeToApiDocumentType[type];
		}
	}
}
