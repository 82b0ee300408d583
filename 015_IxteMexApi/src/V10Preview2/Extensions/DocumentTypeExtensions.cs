extern alias IxteMexApiV10;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Documents;
using DocumentTypeDto = IxteMexApiV10::IxteMex.Api.Data.Documents.DocumentType;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class DocumentTypeExtensions
	{
		/// <summary>
		/// Covers nine document types. A server type that is not listed throws KeyNotFoundException
		/// instead of being skipped.
		/// </summary>
		private static readonly IDictionary<DocumentType, DocumentTypeDto> ServerDocumentTypeToApiDocumentType = new Dictionary<DocumentType, DocumentTypeDto>
		{
			{ DocumentType.INVENTORY_ADJUSTMENT, DocumentTypeDto.ORDER_ADDITION},
			{ DocumentType.INTERNAL_INVOICE, DocumentTypeDto.ORDER_WRITEOFF },
			{ DocumentType.PRODUCTION_AND_SEMIFINISHED, DocumentTypeDto.MANUAL_WRITEOFF},
			{ DocumentType.SALE, DocumentTypeDto.MONEY_INTAKE},
			{ DocumentType.WRITE_OFF, DocumentTypeDto.CAFE_SETUP_PUTTING},
			{ DocumentType.COST_ITEMS, DocumentTypeDto.CAFE_SETUP_REMOVAL },
			{ DocumentType.SALE_RETURN, DocumentTypeDto.INVENTORY },
			{ DocumentType.INCOMING_INVOICE, DocumentTypeDto.INCOMING_INVOICE},
			{ DocumentType.ADVANCED_INCOMING_INVOICE, DocumentTypeDto.MONEY_OUTCOME }
		};

		/// <exception cref="KeyNotFoundException">Value is not defined in <see cref="DocumentType"/> enum.</exception>
		public static DocumentTypeDto ToApiDocumentType(this DocumentType type)
		{
			return ServerDocumentTypeToApiDocumentType[type];
		}
	}
}
