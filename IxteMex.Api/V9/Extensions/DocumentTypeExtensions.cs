extern alias IxteMexApiV9;
using System.Collections.Generic;

using ApiDocumentType = IxteMexApiV9::IxteMex.Api.Data.Documents.DocumentType;
using ServerDocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>
    ///     Методы расширения для конвертации <see cref="ServerDocumentType"/> в соответствующие сущности API.
    /// </summary>
    internal static class DocumentTypeExtensions
    {
        /// <summary>
        /// The names do not match one-to-one: PRINT_CHECK_RECEIPT maps to API CHECK, while CHEQUE
        /// maps to CHEQUE. Any server document type not listed here throws on lookup.
        /// </summary>
        private static readonly IDictionary<ServerDocumentType, ApiDocumentType> ServerDocumentTypeToApiDocumentType =
            new Dictionary<ServerDocumentType, ApiDocumentType>()
            {
                { ServerDocumentType.NONE, ApiDocumentType.NONE },
                { ServerDocumentType.CASH_RECEIPT, ApiDocumentType.CASH_RECEIPT },
                { ServerDocumentType.PRINT_CHECK_RECEIPT, ApiDocumentType.CHECK },
                { ServerDocumentType.WRITEOFF_ACT, ApiDocumentType.WRITEOFF_ACT },
                { ServerDocumentType.CHEQUE, ApiDocumentType.CHEQUE },
                { ServerDocumentType.RETURN_RECEIPT, ApiDocumentType.RETURN_RECEIPT },
                { ServerDocumentType.FISCAL_RETURN_RECEIPT, ApiDocumentType.FISCAL_RETURN_RECEIPT },
                { ServerDocumentType.FISCAL_PREPAYMENT_RECEIPT, ApiDocumentType.FISCAL_PREPAYMENT_RECEIPT },
                { ServerDocumentType.FISCAL_PAYMENT_RECEIPT, ApiDocumentType.FISCAL_PAYMENT_RECEIPT }
            };

        /// <summary>
        ///     Преобразовывает тип документа из сервера <paramref name="type"/> в аналогичную сущность из Api.
        /// </summary>
        /// <param name="type">Тип документа из Server.</param>
        /// <returns>Тип документа из Api, соответствующий <paramref name="type"/>.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">
        ///     <paramref name="type"/> не является допустимым значением <see cref="ServerDocumentType" />.
        /// </exception>
        public static ApiDocumentType ToApiDocumentType(this ServerDocumentType type)
        {
            return ServerDocumentTypeToApiDocumentType[type];
        }
    }
}
