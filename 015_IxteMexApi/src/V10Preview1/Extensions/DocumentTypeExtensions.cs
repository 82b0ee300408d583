using System.Collections.Generic;

using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Api.Data.Documents;

using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;

namespace IxteMex.Api.V10Preview1.Extensions
{
	/// <summary>
	/// Методы расширения для <see cref="DocumentType"/>
	/// </summary>
	internal static class DocumentTypeExtensions
	{
		/// <summary>
		/// Соответствия типов документов в типы из серверной модели
		/// </summary>
		private static readonly Dictionary<CashServer.Services.Data.Documents.DocumentType, IxteMex.Api.Data.Documents.DocumentType> ServerDocumentTypeToApiDocumentType;

		/// <summary>
		/// Конвертирует тип документа в тип, понятный API
		/// </summary>
		public static IxteMex.Api.Data.Documents.DocumentType ToApiDocumentType(this CashServer.Services.Data.Documents.DocumentType type)
		{
			// The indexer throws KeyNotFoundException for a document type that is not listed in
			// the table.
			return ServerDocumentTypeToApiDocumentType[type];
		}

		/// <summary>
		/// Статический конструктор типа <see cref="DocumentTypeExtensions"/>
		/// </summary>
		static DocumentTypeExtensions()
		{
			// The server names differ in places: SALE becomes SalesReceipt and PREPAID becomes
			// PrepaymentReceipt; a server type missing here makes the conversion throw.
			ServerDocumentTypeToApiDocumentType = new Dictionary<CashServer.Services.Data.Documents.DocumentType, IxteMex.Api.Data.Documents.DocumentType>
			{
				{ DocumentType.EXTERNAL_EXPENDITURE, IxteMex.Api.Data.Documents.DocumentType.ExternalExpenditure },
				{ DocumentType.EXTERNAL_INCOME, IxteMex.Api.Data.Documents.DocumentType.ExternalIncome },
				{ DocumentType.INTERNAL_EXPENDITURE, IxteMex.Api.Data.Documents.DocumentType.InternalExpenditure },
				{ DocumentType.INTERNAL_INCOME, IxteMex.Api.Data.Documents.DocumentType.InternalIncome},
				{ DocumentType.INTERNAL_TRANSFER, IxteMex.Api.Data.Documents.DocumentType.InternalTransfer },
				{ DocumentType.BROKEN, IxteMex.Api.Data.Documents.DocumentType.Broken },
				{ DocumentType.SALE, IxteMex.Api.Data.Documents.DocumentType.SalesReceipt },
				{ DocumentType.PREPAID, IxteMex.Api.Data.Documents.DocumentType.PrepaymentReceipt },
				{ DocumentType.INTERNAL_RETURN, IxteMex.Api.Data.Documents.DocumentType.InternalReturn }
			};
		}
	}
}
