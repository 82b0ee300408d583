/*
 * Maps cash-server document types to the API document type enum through a dictionary that is
 * filled once by the static constructor. ToApiDocumentType is a single lookup in that table. Both
 * enums are named DocumentType: the alias picks the server one, so the API one is written fully
 * qualified everywhere.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data.Documents;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;

using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Методы расширения для <see cref="DocumentType"/>
	/// </summary>
	internal static class DocumentTypeExtensions
	{
		/// <summary>
		/// Соответствия типов документов в типы из серверной модели
		/// </summary>
		private static readonly Dictionary<Brarovo.CashServer.Services.Data.Documents.DocumentType, IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType> ServerDocumentTypeToApiDocumentType;

		/// <summary>
		/// Конвертирует тип документа в тип, понятный API
		/// </summary>
		public static IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType ToApiDocumentType(this Brarovo.CashServer.Services.Data.Documents.DocumentType type)
		{
			// The indexer throws KeyNotFoundException for any server type missing from the table,
			// so conversion succeeds for the nine listed types only.
			return ServerDocumentTypeToApiDocumentType[type];
		}

		/// <summary>
		/// Статический конструктор типа <see cref="DocumentTypeExtensions"/>
		/// </summary>
		static DocumentTypeExtensions()
		{
			// The table has nine pairs, and the names match one to one except that the server's
			// Inventory maps to the API's INVENTORY. A new server document type must be added here
			// before it can be converted.
			ServerDocumentTypeToApiDocumentType = new Dictionary<Brarovo.CashServer.Services.Data.Documents.DocumentType, IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType>
			{
				{ DocumentType.ORDER_ADDITION, IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType.ORDER_ADDITION },
				{ DocumentType.ORDER_WRITEOFF, IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType.ORDER_WRITEOFF },
				{ DocumentType.MANUAL_WRITEOFF, IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType.MANUAL_WRITEOFF },
				{ DocumentType.MONEY_INTAKE, IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType.MONEY_INTAKE},
				{ DocumentType.CAFE_SETUP_PUTTING, IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType.CAFE_SETUP_PUTTING },
				{ DocumentType.CAFE_SETUP_REMOVAL, IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType.CAFE_SETUP_REMOVAL },
				{ DocumentType.Inventory, IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType.INVENTORY },
				{ DocumentType.MONEY_OUTCOME, IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType.MONEY_OUTCOME },
				{ DocumentType.INCOMING_INVOICE, IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.DocumentType.INCOMING_INVOICE }
			};
		}
	}
}
