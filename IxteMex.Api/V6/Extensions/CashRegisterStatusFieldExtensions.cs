/*
 * Translates a status field value from the host-side Brarovo.Data enum into the V6 API's
 * CashRegisterStatusField enum. The API enum comes from the assembly referenced under the
 * IxteMexApiV6 extern alias, so the two same-named enums can be told apart here. ConvertToApi is
 * an extension method on the host enum and does nothing but read a static read-only dictionary.
 * That dictionary is built once, when the class is first used, and is never changed after that. No
 * state is shared beyond the table, and callers need no particular call order.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Collections.Generic;

using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.V6.Extensions
{
    /// <summary>
    /// Converts host cash-register status fields to the API enum through a fixed table.
    /// </summary>
    internal static class CashRegisterStatusFieldExtensions
    {
        /// <summary>
        /// Throws KeyNotFoundException for any value that has no entry in the table, so each new
        /// host field needs an entry there.
        /// </summary>
        public static CashRegisterStatusField ConvertToApi(this Brarovo.Data.CashRegisterStatusField cashRegisterStatusField)
        {
            // The value is looked up in the table rather than cast, so the two enums' numeric
            // values need not line up; only the pairing by name in the table counts. For example,
            // Brarovo.Data.CashRegisterStatusField.OfdChequeSum returns the API's OfdChequeSum.
            // The table field is declared below this method, but it is still filled in before this
            // line first runs, so the lookup always finds it ready.
            return CashRegisterStatusFieldToApiCashRegisterStatusField[cashRegisterStatusField];
        }

        /// <summary>
        /// Each host field maps to the API value of the same name.
        /// </summary>
        private static readonly Dictionary<Brarovo.Data.CashRegisterStatusField, CashRegisterStatusField> CashRegisterStatusFieldToApiCashRegisterStatusField = new Dictionary<Brarovo.Data.CashRegisterStatusField, CashRegisterStatusField>
        {
            { Brarovo.Data.CashRegisterStatusField.ErrorCode,                    CashRegisterStatusField.ErrorCode },
            { Brarovo.Data.CashRegisterStatusField.RegisterDateTime,             CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.IsOfdConnected,               CashRegisterStatusField.IsOfdConnected },
            { Brarovo.Data.CashRegisterStatusField.SessionStatus,                CashRegisterStatusField.SessionStatus },
            { Brarovo.Data.CashRegisterStatusField.RestaurantMode,               CashRegisterStatusField.RestaurantMode },
            { Brarovo.Data.CashRegisterStatusField.OfflineMode,                  CashRegisterStatusField.OfflineMode },
            { Brarovo.Data.CashRegisterStatusField.FiscalStorage,                CashRegisterStatusField.FiscalStorage },
            { Brarovo.Data.CashRegisterStatusField.ExtendedStatus,               CashRegisterStatusField.ExtendedStatus },
            { Brarovo.Data.CashRegisterStatusField.OfdResponseCode,              CashRegisterStatusField.OfdResponseCode },
            { Brarovo.Data.CashRegisterStatusField.FnResponseCode,               CashRegisterStatusField.FnResponseCode },
            { Brarovo.Data.CashRegisterStatusField.OfdBufferedDocuments,         CashRegisterStatusField.OfdBufferedDocuments },
            { Brarovo.Data.CashRegisterStatusField.OfdDocumentNumber,            CashRegisterStatusField.OfdDocumentNumber },
            { Brarovo.Data.CashRegisterStatusField.OfdUrl,                       CashRegisterStatusField.OfdUrl },
            { Brarovo.Data.CashRegisterStatusField.OfdOrgName,                   CashRegisterStatusField.OfdOrgName },
            { Brarovo.Data.CashRegisterStatusField.OfdSalesAddress,              CashRegisterStatusField.OfdSalesAddress },
            { Brarovo.Data.CashRegisterStatusField.OfdKkmRegistrationNumber,     CashRegisterStatusField.OfdKkmRegistrationNumber },
            { Brarovo.Data.CashRegisterStatusField.OfdChequeDateTime,            CashRegisterStatusField.OfdChequeDateTime },
            { Brarovo.Data.CashRegisterStatusField.OfdChequeSum,                 CashRegisterStatusField.OfdChequeSum },
        };
    }
}
