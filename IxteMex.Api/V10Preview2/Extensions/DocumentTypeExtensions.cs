/*
 * Translates server document types into V10 API document types with a static nine-entry dictionary
 * and a single indexer lookup.
 */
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
		/// The names match, except that the server's Inventory maps to INVENTORY. A server document
		/// type not listed here has no API value.
		/// </summary>
		private static readonly IDictionary<DocumentType, DocumentTypeDto> ServerDocumentTypeToApiDocumentType = new Dictionary<DocumentType, DocumentTypeDto>
		{
			{ DocumentType.ORDER_ADDITION, DocumentTypeDto.ORDER_ADDITION},
			{ DocumentType.ORDER_WRITEOFF, DocumentTypeDto.ORDER_WRITEOFF },
			{ DocumentType.MANUAL_WRITEOFF, DocumentTypeDto.MANUAL_WRITEOFF},
			{ DocumentType.MONEY_INTAKE, DocumentTypeDto.MONEY_INTAKE},
			{ DocumentType.CAFE_SETUP_PUTTING, DocumentTypeDto.CAFE_SETUP_PUTTING},
			{ DocumentType.CAFE_SETUP_REMOVAL, DocumentTypeDto.CAFE_SETUP_REMOVAL },
			{ DocumentType.Inventory, DocumentTypeDto.INVENTORY },
			{ DocumentType.INCOMING_INVOICE, DocumentTypeDto.INCOMING_INVOICE},
			{ DocumentType.MONEY_OUTCOME, DocumentTypeDto.MONEY_OUTCOME }
		};

		/// <exception cref="KeyNotFoundException">Value is not defined in <see cref="DocumentType"/> enum.</exception>
		public static DocumentTypeDto ToApiDocumentType(this DocumentType type)
		{
			// Throws KeyNotFoundException for an unlisted type. A new server document type needs
			// an entry in the table before it can be sent through the API.
			return ServerDocumentTypeToApiDocumentType[type];
		}
	}
}
