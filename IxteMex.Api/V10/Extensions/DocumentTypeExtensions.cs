/*
 * Maps server document types to the API's DocumentType through a fixed table consulted by a single
 * extension method.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Api.Data.Documents;
using DocumentType = IxteMex.Api.Data.Documents.DocumentType;

namespace IxteMex.Api.V10.Extensions
{
    internal static class DocumentTypeExtensions
    {
        /// <summary>
        /// Direct dictionary lookup, so a server type missing from the table throws
        /// KeyNotFoundException instead of yielding a fallback value.
        /// </summary>
        public static DocumentType ToApiDocumentType(this Brarovo.CashServer.Services.Data.Documents.DocumentType type)
            => ServerDocumentTypeToApiDocumentType[type];

        /// <summary>
        /// Nine pairs, each to the API value of the same name: order addition and write-off, manual
        /// write-off, money intake and outcome, cafe setup putting and removal, inventory and
        /// incoming invoice. The server's Inventory member is written in mixed case but still maps
        /// to INVENTORY.
        /// </summary>
        private static IDictionary<Brarovo.CashServer.Services.Data.Documents.DocumentType, DocumentType> ServerDocumentTypeToApiDocumentType =
            new Dictionary<Brarovo.CashServer.Services.Data.Documents.DocumentType, DocumentType>
            {
                { Brarovo.CashServer.Services.Data.Documents.DocumentType.ORDER_ADDITION, DocumentType.ORDER_ADDITION },
                { Brarovo.CashServer.Services.Data.Documents.DocumentType.ORDER_WRITEOFF, DocumentType.ORDER_WRITEOFF },
                { Brarovo.CashServer.Services.Data.Documents.DocumentType.MANUAL_WRITEOFF, DocumentType.MANUAL_WRITEOFF },
                { Brarovo.CashServer.Services.Data.Documents.DocumentType.MONEY_INTAKE, DocumentType.MONEY_INTAKE },
                { Brarovo.CashServer.Services.Data.Documents.DocumentType.CAFE_SETUP_PUTTING, DocumentType.CAFE_SETUP_PUTTING },
                { Brarovo.CashServer.Services.Data.Documents.DocumentType.CAFE_SETUP_REMOVAL, DocumentType.CAFE_SETUP_REMOVAL },
                { Brarovo.CashServer.Services.Data.Documents.DocumentType.Inventory, DocumentType.INVENTORY },
                { Brarovo.CashServer.Services.Data.Documents.DocumentType.MONEY_OUTCOME, DocumentType.MONEY_OUTCOME },
                { Brarovo.CashServer.Services.Data.Documents.DocumentType.INCOMING_INVOICE, DocumentType.INCOMING_INVOICE }
            };
    }
}
